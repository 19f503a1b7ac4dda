/*
 * Plays the selected sound effect, by its enum name, whenever the EventSystem reports a click or
 * tap on this object. With _once set it plays only on the first click, and ticking _reset in the
 * inspector clears the settings.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// コンポーネントを追加したオブジェクトがタップされた時に音を鳴らす。
/// オブジェクトにCollider2DもしくはUnityEngine.UI.Imageが必要。
/// Canvasを移動させる場合はGraphicRaycasterを追加する。
/// </summary>
public class TapSeCall : MonoBehaviour, IPointerClickHandler
{
	#region field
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
	#endregion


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
    public void OnPointerClick(PointerEventData eventData)
    {
		// called is never cleared, so disabling and re-enabling the object does not rearm a _once
		// sound.
		if ( _once && called )
		{
			return;
		}

		// 再生
		SoundManager.PlaySe( _se.ToString() );

		called = true;
	}
}
