/*
 * Offers one-call scene transitions with a fade. Each method instantiates a fresh effect object
 * from a Resources prefab and hands it to SceneLoader, which runs it through the ISceneLoadEvent
 * steps while the scene loads. FadeIn and FadeInAsync go through SceneLoader.FirstScene. FadeInOut
 * and FadeCanvasGroup go through ChangeScene, and their Async variants through ChangeSceneAsync.
 * The two effect kinds differ only in whether they fade an Image colour or a CanvasGroup alpha.
 */
using UnityEngine;

public class SceneChange {

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FadeIn(int sceneBuildIndex)
	{
		SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FadeIn(string sceneName)
	{
		SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FadeInAsync(int sceneBuildIndex)
	{
		// Takes the same SceneLoader.FirstScene path as FadeIn(int).
		SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FadeInAsync(string sceneName)
	{
		// Takes the same SceneLoader.FirstScene path as FadeIn(string).
		SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期処理ではなくて、シーンが読み込まれる間、ゲームが止まる。
	/// シーンの遷移先が、ビルトイン上でたくさんのシーンを入れたことがある場合は、
	/// 非同期処理を使ったほうが良いかも。
	/// フェードアウト中は、カメラ切り替えによるちらつきが気になるため、
	/// カメラをOFFにするなども、場合によって必要かも。
	/// </summary>
	public static void FadeInOut(int sceneBuildIndex)
	{
		SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期処理ではなくて、シーンが読み込まれる間、ゲームが止まる。
	/// シーンの遷移先が、ビルトイン上でたくさんのシーンを入れたことがある場合は、
	/// 非同期処理を使ったほうが良いかも。
	/// フェードアウト中は、カメラ切り替えによるちらつきが気になるため、
	/// カメラをOFFにするなども、場合によって必要かも。
	/// </summary>
	public static void FadeInOut(string sceneName)
	{
		SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期でシーン遷移を行いたい場合に使用します。
	/// </summary>
	public static void FadeInOutAsync(int sceneBuildIndex)
	{
		SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期でシーン遷移を行いたい場合に使用します。
	/// </summary>
	public static void FadeInOutAsync(string sceneName)
	{
		SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeInOut());
	}

	/// <summary>
	/// フェードイン/フェードアウトのGameObjectを生成。
	/// Resourcesファイル下にあるPrefabからインスタンスを生成。
	/// </summary>
	static SceneChangeEffect.FadeInOut CreateSceneChangeFadeInOut()
	{
		// Resources.Load returns null if no prefab exists at SceneChangeEffect/FadeInOut under a
		// Resources folder. The instance must also carry a FadeInOut component, or GetComponent
		// returns null.
		var loadObj = Resources.Load("SceneChangeEffect/FadeInOut");
		var changeEffectObj = Object.Instantiate(loadObj) as GameObject;
		// Created inactive so its scripts do not run until LoadFirst or LoadStart activates it.
		changeEffectObj.SetActive(false);
		return changeEffectObj.GetComponent<SceneChangeEffect.FadeInOut>();
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期処理ではなくて、シーンが読み込まれる間、ゲームが止まる。
	/// シーンの遷移先が、ビルトイン上でたくさんのシーンを入れたことがある場合は、
	/// 非同期処理を使ったほうが良いかも。
	/// フェードアウト中は、カメラ切り替えによるちらつきが気になるため、
	/// カメラをOFFにするなども、場合によって必要かも。
	/// </summary>
	public static void FadeCanvasGroup(int sceneBuildIndex)
	{
		// Same flow as FadeInOut, but the overlay comes from the FadeCanvasGroup prefab and fades
		// a CanvasGroup instead of an Image.
		SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期処理ではなくて、シーンが読み込まれる間、ゲームが止まる。
	/// シーンの遷移先が、ビルトイン上でたくさんのシーンを入れたことがある場合は、
	/// 非同期処理を使ったほうが良いかも。
	/// フェードアウト中は、カメラ切り替えによるちらつきが気になるため、
	/// カメラをOFFにするなども、場合によって必要かも。
	/// </summary>
	public static void FadeCanvasGroup(string sceneName)
	{
		SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeCanvasGroup());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期でシーン遷移を行いたい場合に使用します。
	/// </summary>
	public static void FadeCanvasGroupAsync(int sceneBuildIndex)
	{
		SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
	}

	/// <summary>
	/// フェードアウト→フェードインをして、シーン遷移を行う。
	/// 非同期でシーン遷移を行いたい場合に使用します。
	/// </summary>
	public static void FadeCanvasGroupAsync(string sceneName)
	{
		SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeCanvasGroup());
	}

	/// <summary>
	/// フェードイン/フェードアウトのGameObjectを生成。
	/// Resourcesファイル下にあるPrefabからインスタンスを生成。
	/// </summary>
	static SceneChangeEffect.FadeCanvasGroup CreateSceneChangeFadeCanvasGroup()
	{
		// Same rules as the FadeInOut loader: the prefab must exist at this Resources path and
		// carry a FadeCanvasGroup component.
		var loadObj = Resources.Load("SceneChangeEffect/FadeCanvasGroup");
		var changeEffectObj = Object.Instantiate(loadObj) as GameObject;
		// Kept inactive until the loader's first ISceneLoadEvent call switches it on.
		changeEffectObj.SetActive(false);
		return changeEffectObj.GetComponent<SceneChangeEffect.FadeCanvasGroup>();
	}


}
