/*
 * Routes scene loads either straight to SceneManager or, when an ISceneLoadEvent effect is given,
 * to a single SceneLoaderThread component on a persistent GameObject. That component is created
 * lazily on first access and cached in a static field. ChangeScene and ChangeSceneAsync drop any
 * request made while it reports a transition in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader {

	/// <summary>
	/// キャッシュ用
	/// </summary>
	private static SceneLoaderThread sceneLoaderThread;

	/// <summary>
	/// SceneLoaderThreadをキャッシュして使う。
	/// </summary>
	/// <value>The scene loader thread.</value>
	private static SceneLoaderThread SceneLoaderThread
	{
		get
		{
			// Unity's overloaded null check is also true for a destroyed component, so the host is
			// recreated in that case too. DontDestroyOnLoad keeps it alive across the loads it
			// drives.
			if (sceneLoaderThread == null)
			{
				var o = new GameObject("SceneLoaderThread");
				GameObject.DontDestroyOnLoad(o);
				sceneLoaderThread = o.AddComponent<SceneLoaderThread>();
			}
			return sceneLoaderThread;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="SceneLoader"/> is active.
	/// </summary>
	/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
	public static bool IsActive
	{
		get
		{
			// Reading this creates the host object if it does not exist yet.
			return SceneLoaderThread.IsActive;
		}
	}

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
	{
		// Without an effect the scene loads directly. FirstScene does not check IsActive, unlike
		// the change methods.
		if (iSceneLoadEvent == null)
		{
			SceneManager.LoadScene(sceneBuildIndex);
		}
		else
		{
			SceneLoaderThread.FirstScene(sceneBuildIndex, iSceneLoadEvent);
		}
	}

	/// <summary>
	/// 1番最初に起動する場合の処理。
	/// </summary>
	public static void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
	{
		if (iSceneLoadEvent == null)
		{
			SceneManager.LoadScene(sceneName);
		}
		else
		{
			SceneLoaderThread.FirstScene(sceneName, iSceneLoadEvent);
		}
	}

	/// <summary>
	/// エフェクトをかけて、シーンを
	/// シーンが読み込まれている間、ゲームが止まります。
	/// シーンの読み込みには、普通に非同期でシーンを読むより、
	/// 時間がかかります。
	/// </summary>
	public static void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
	{
		// A request made during an active transition is ignored, not queued, and the caller gets
		// no indication of this.
		if (SceneLoaderThread.IsActive)
		{
			return;
		}

		if (iSceneLoadEvent == null)
		{
			SceneManager.LoadScene(sceneBuildIndex);
		}
		else
		{
			SceneLoaderThread.ChangeScene(sceneBuildIndex, iSceneLoadEvent);
		}
	}

	/// <summary>
	/// エフェクトをかけて、シーンを
	/// シーンが読み込まれている間、ゲームが止まります。
	/// シーンの読み込みには、普通に非同期でシーンを読むより、
	/// 時間がかかります。
	/// </summary>
	public static void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
	{
		if (SceneLoaderThread.IsActive)
		{
			return;
		}

		if (iSceneLoadEvent == null)
		{
			SceneManager.LoadScene(sceneName);
		}
		else
		{
			SceneLoaderThread.ChangeScene(sceneName, iSceneLoadEvent);
		}
	}

	/// <summary>
	/// エフェクトをかけて、シーンを非同期でシーンを読み、
	/// シーン遷移を行います。
	/// </summary>
	public static void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
	{
		if (SceneLoaderThread.IsActive)
		{
			return;
		}

		if (iSceneLoadEvent == null)
		{
			// A plain async load with no effect; the returned AsyncOperation is discarded.
			SceneManager.LoadSceneAsync(sceneBuildIndex);
		}
		else
		{
			SceneLoaderThread.ChangeSceneAsync(sceneBuildIndex, iSceneLoadEvent);
		}
	}

	/// <summary>
	/// エフェクトをかけて、シーンを非同期でシーンを読み、
	/// シーン遷移を行います。
	/// </summary>
	public static void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
	{
		if (SceneLoaderThread.IsActive)
		{
			return;
		}

		if (iSceneLoadEvent == null)
		{
			SceneManager.LoadSceneAsync(sceneName);
		}
		else
		{
			SceneLoaderThread.ChangeSceneAsync(sceneName, iSceneLoadEvent);
		}
	}

}
