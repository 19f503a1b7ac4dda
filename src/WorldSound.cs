/*
 * Ties a sound effect to this object's lifetime. OnEnable sets the loop flag on the matching
 * SoundManager source and plays it at once only when looping. With _rand set, Update replays it at
 * randomized intervals. OnDisable stops it.
 */
using UnityEngine;

public class WorldSound : MonoBehaviour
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
	private bool _loop = false;

	[SerializeField]
	private bool _rand = false;

	[SerializeField]
	private float _randTimeMax = 1f;

	[SerializeField]
	private float _randIntervalTime = 1;
	private float randTime = 0;
	private float randTimer = 0;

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
		// Se value n maps to SeSources[n - 1].
		SoundManager.SeSources[ (int)_se-1].loop = _loop;
		if (_loop == true)
		{
			SoundManager.PlaySe( _se.ToString() );
		}

		called = true;

		randTime = Random.Range(0, _randTimeMax);

	}

	private void OnDisable()
	{
		SoundManager.StopSe( _se.ToString() );
	}

	private void Update()
	{
		if( _rand == true )
		{
			randTimer += Time.deltaTime;
			// The wait is the fixed interval plus a random extra from 0 to _randTimeMax. With 1
			// and a drawn 0.4, the sound plays after 1.4 s, then a new extra is drawn.
			if(randTimer >= _randIntervalTime + randTime )
			{
				randTimer = 0;
				SoundManager.PlaySe(_se.ToString());
				randTime = Random.Range(0, _randTimeMax);
			}

		}

	}
}
