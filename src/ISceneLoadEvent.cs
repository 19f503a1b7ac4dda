using UnityEngine;

/// <summary>
/// シーン読み込み時専用のインターフェース用スクリプトです
/// </summary>
public interface ISceneLoadEvent
{
	/// <summary>
	/// シーンに遷移した時の初回呼び出しを行います
	/// </summary>
	void LoadFirst();

	/// <summary>
	/// シーンに遷移した時の描画開始呼び出しを行います
	/// </summary>
	void LoadStart ();


	/// <summary>
	/// エフェクトを消します
	/// </summary>
	bool LoadEffectOut ();


	/// <summary>
	/// エフェクトをループします
	/// </summary>
	bool LoadEffectIdle ();


	/// <summary>
	/// エフェクトをだします
	/// </summary>
	bool LoadEffectIn ();

	/// <summary>
	/// シーンに遷移した時の描画終了呼び出しを行います
	/// </summary>
	void LoadEnd ();
}
