/*
 * Plays the selected sound effect through SoundManager, by its enum name, each time this object
 * becomes active. With _once set it plays only on the first activation, and ticking _reset in the
 * inspector clears all three settings.
 */
using UnityEngine;

/// <summary>
/// コンポーネントを追加したオブジェクトが非アクティブからアクティブになった時に音を鳴らす
/// </summary>
public class ActiveSeCall : MonoBehaviour
{
	/// <summary>
	/// 再生するSEを識別する番号。インスペクター上で選択可能。
	/// </summary>
	[SerializeField]
	private SoundName.Se _se;


	[SerializeField]
	private bool _reset = false;

	[SerializeField]
	private bool _once = false;


	private bool called = false;


	/// <summary>
	/// コンポーネントの作成
	/// </summary>
	private void OnValidate()
	{
		if ( _reset )
		{
			_reset = false;
			_once = false;
			_se = (SoundName.Se)int.MinValue;
		}
	}

	private void OnEnable()
	{
		// called is not serialized, so it starts false for each new instance and is never cleared
		// afterwards.
		if ( _once && called )
		{
			return;
		}
		SoundManager.PlaySe( _se.ToString() );

		called = true;
	}
}
