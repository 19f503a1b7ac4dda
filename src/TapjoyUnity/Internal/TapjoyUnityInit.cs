/*
 * Connects the Tapjoy Unity layer to the engine once. The first Awake installs the Android
 * binding, forwards scene change, load and unload events, and hands over scene-query and JSON
 * delegates, with scenes passed as SceneCompat snapshots from Wrap.
 */
using System.Runtime.CompilerServices;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneCompat = TapjoyUnity.Internal.UnityCompat.SceneCompat;

namespace TapjoyUnity.Internal
{
	/// <summary>
	/// このコンポーネントは、TapjoyUnity を初期化します。
	/// </summary>
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
		private static bool initialized = false;

		void Awake()
		{
			// The static flag means only the first instance's Awake does any work, so events are
			// not subscribed twice.
			if (!initialized)
			{
				initialized = true;
				#region Android

				ApiBindingAndroid.Install();

				SceneManager.activeSceneChanged += (oldScene, newScene) =>
				{
					UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
				};
				SceneManager.sceneLoaded += (scene, mode) =>
				{
					UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
				};
				SceneManager.sceneUnloaded += scene =>
				{
					UnityDependency.OnSceneUnloaded(Wrap(scene));
				};

				// Lambdas read SceneManager on every call, so the values stay current.
				UnityDependency.sceneCount = () => SceneManager.sceneCount;
				UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
				UnityDependency.GetSceneAt = index => Wrap(SceneManager.GetSceneAt(index));
				UnityDependency.ToJson = JsonUtility.ToJson;
				#endregion
			}
		}



		/// <summary>
		/// Copies validity, build index, name and path into a SceneCompat.
		/// </summary>
		static SceneCompat Wrap(Scene scene)
		{
			return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
		}
	}
}
