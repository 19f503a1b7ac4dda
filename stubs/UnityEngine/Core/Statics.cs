// Stand-in for the Unity engine's statics: Time, Debug, PlayerPrefs, Application, SystemInfo, Screen,
// Resources, JsonUtility, ScriptableObject, TextAsset, SceneManager and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EngineHost;
using UnityEngine;
using Newtonsoft.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This stub moves only by the steps given to Advance; Unity's realtimeSinceStartup follows
		/// the wall clock.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		/// <summary>
		/// This stub never resets on a scene load, so the value equals time; Unity counts from the
		/// last level load.
		/// </summary>
		public static float timeSinceLevelLoad => time;
		public static float fixedDeltaTime { get; set; } = 1f / 60f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
					data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return data;
			}
		}
		public static void SetInt(string key, int value) => Data[key] = (long)value;
		public static void SetFloat(string key, float value) => Data[key] = (double)value;
		public static void SetString(string key, string value) => Data[key] = value;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) => Data.Remove(key);
		public static void DeleteAll() => Data.Clear();
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}
		internal static void Forget() => data = null;
		internal static IEnumerable<KeyValuePair<string, object>> All => Data.OrderBy(p => p.Key);
	}

	public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 42 }
	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

	public static class Application
	{
		static string dataDir;
		public static string persistentDataPath
		{
			get { return dataDir ?? (dataDir = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? ".save")); }
			internal set { dataDir = value; }
		}
		public static string dataPath => Path.GetFullPath(Path.Combine(persistentDataPath, "Assets"));
		public static string version { get; internal set; } = "1.0.0";
		public static string productName { get; internal set; } = "Game";
		public static bool isPlaying => true;
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.Japanese;
		/// <summary>
		/// This stub always reports the Linux player; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName => Scenes.Current;
		public static int loadedLevel => Scenes.IndexOf(Scenes.Current);
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// This stub records the address and prints it instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}
		/// <summary>
		/// This stub only sets QuitRequested, sends OnApplicationQuit and saves the prefs; Unity
		/// ends the player.
		/// </summary>
		public static void Quit()
		{
			if (Host.QuitRequested) return;
			Host.QuitRequested = true;
			foreach (MonoBehaviour b in Registry.behaviours.ToArray()) if (!b.destroyed) Messages.Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string deviceModel => "Headless host";
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// This stub gives a fixed 720 by 1280 size; Unity reports the real screen resolution.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;
		readonly byte[] data;
		public TextAsset() : this("", new byte[0]) { }
		public TextAsset(string text) : this(text, System.Text.Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(string text, byte[] bytes) { content = text; data = bytes; }
		public string text => content;
		public byte[] bytes => data;
		public override string ToString() => content;
	}

	public static class Resources
	{
		public static Object Load(string path) => Assets.Load(path, null);
		public static Object Load(string path, Type type) => Assets.Load(path, type);
		public static T Load<T>(string path) where T : Object => (T)Assets.Load(path, typeof(T));
		/// <summary>
		/// This stub does nothing here; Unity frees assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnityContract.Settings);
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonConvert.DeserializeObject(json, type, UnityContract.Settings);
		}
		public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, UnityContract.Settings);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string sceneName;
		readonly int index, sceneHandle;
		internal Scene(string name, int index, int handle) { sceneName = name; this.index = index; sceneHandle = handle; }
		public string name => sceneName;
		public int buildIndex => index;
		public string path => "Assets/Scenes/" + sceneName + ".unity";
		public int handle => sceneHandle;
		public bool isLoaded => sceneName != null;
		public bool IsValid() => sceneName != null;
		public GameObject[] GetRootGameObjects()
		{
			int h = sceneHandle;
			return Registry.objects.Where(o => !o.destroyed && o.tr.parent == null && !Assets.IsAsset(o) && (o.dontDestroy ? -1 : Scenes.Active.handle) == h).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) => a.sceneHandle == b.sceneHandle;
		public static bool operator !=(Scene a, Scene b) => a.sceneHandle != b.sceneHandle;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => sceneHandle;
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;
		public static int sceneCount => Scenes.Current == null ? 0 : 1;
		public static int sceneCountInBuildSettings => Scenes.Count;
		public static Scene GetActiveScene() => Scenes.Active;
		/// <summary>
		/// This stub ignores the index and returns the active scene. Unity returns the loaded scene
		/// at that position and rejects an index out of range.
		/// </summary>
		public static Scene GetSceneAt(int index) => Scenes.Active;
		public static void LoadScene(string name) => Scenes.Request(name, -1);
		public static void LoadScene(int index) => Scenes.Request(null, index);
		/// <summary>
		/// This stub ignores the mode, so an additive load replaces the scene as a single load
		/// would, unlike Unity.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode) => Scenes.Request(name, -1);
		public static void LoadScene(int index, LoadSceneMode mode) => Scenes.Request(null, index);
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) => Scenes.Request(null, index);
		public static AsyncOperation LoadSceneAsync(string name) => Scenes.Request(name, -1);
		public static AsyncOperation LoadSceneAsync(int index) => Scenes.Request(null, index);
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => Scenes.Request(name, -1);
		internal static void RaiseUnloaded(Scene old) => sceneUnloaded?.Invoke(old);
		internal static void RaiseLoaded(Scene old, Scene now)
		{
			activeSceneChanged?.Invoke(old, now);
			sceneLoaded?.Invoke(now, LoadSceneMode.Single);
		}
	}
}

namespace EngineHost
{
	/// <summary>What the host sets and reads of the application.</summary>
	public static class Host
	{
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static string Version { get { return Application.version; } set { Application.version = value; } }
		public static SystemLanguage Language { get { return Application.systemLanguage; } set { Application.systemLanguage = value; } }
		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; PlayerPrefs.Forget(); } }
		public static IEnumerable<KeyValuePair<string, object>> Prefs => PlayerPrefs.All;

		/// <summary>Sends OnApplicationPause(paused) to every behaviour, as a device does.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Registry.behaviours.ToArray())
				if (!b.destroyed && b.owner.activeInHierarchy) { Messages.Call(b, "OnApplicationPause", paused); Messages.Call(b, "OnApplicationPause"); }
		}
	}
}
