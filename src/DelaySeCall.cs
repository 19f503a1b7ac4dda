using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DelaySeCall : MonoBehaviour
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


	[SerializeField]
	private float delayTime = 1;
	[SerializeField]
	private bool loop = false;
	[SerializeField]
	private float loopTime = 2;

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
		if ( _once && called )
		{
			return;
		}

		// Each enable starts a new coroutine. Deactivating the GameObject stops it, but disabling
		// only this component does not, so the one left from an earlier enable is stopped here.
		StopAllCoroutines();
		StartCoroutine(DelaySEPlay());

		called = true;
	}

	private IEnumerator DelaySEPlay()
	{
        yield return new WaitForSeconds(delayTime);
		SoundManager.PlaySe( _se );

		while(true)
		{
			// loop is checked each round, so clearing it during a wait still allows one more play.
			// Example: delay 1 and loopTime 2 play at 1, 3, 5 s.
			if( loop == true )
			{
				yield return new WaitForSeconds(loopTime);
				SoundManager.PlaySe(_se);
			}
			else
			{
				break;
			}
		}
        yield return null;
	}
}
