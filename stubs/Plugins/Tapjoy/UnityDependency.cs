// Stand-in for the Tapjoy SDK's hooks into the engine (TapjoyUnity.Internal.UnityDependency):
// keeps the delegates it is given and prints the scene events it is told about.
using System;
using UnityEngine;
using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
	public static class UnityDependency
	{
		public static Func<int> sceneCount;
		public static Func<SceneCompat> GetActiveScene;
		public static Func<int, SceneCompat> GetSceneAt;
		public static Func<object, string> ToJson;

		public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
		{
			Debug.Log("Tapjoy: active scene changed " + oldScene + " -> " + newScene);
		}

		public static void OnSceneLoaded(SceneCompat scene, int mode)
		{
			Debug.Log("Tapjoy: scene loaded " + scene + " mode " + mode);
		}

		public static void OnSceneUnloaded(SceneCompat scene)
		{
			Debug.Log("Tapjoy: scene unloaded " + scene);
		}
	}
}
