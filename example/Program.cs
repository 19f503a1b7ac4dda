// The host's part: a Unity player would load the scenes and run frames; this program does that headless,
// taking typed commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EngineHost;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameScenes.RegisterAll();
		Scenes.Load(args.Length > 0 ? args[0] : "Main");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string scene = Scenes.Current;
			try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("host: " + (e.InnerException ?? e).Message); }
			if (Scenes.Current != scene) Console.WriteLine("host: now in scene " + Scenes.Current);
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Runs frames at a device's frame rate, so that the server's replies come in meanwhile.</summary>
	static void Wait(float seconds)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int n = 1; n <= Mathf.CeilToInt(seconds * 60f); n++)
		{
			Loop.Frame();
			int ahead = (int)(n * 1000 / 60f - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static readonly System.Collections.Generic.HashSet<int> fingers = new System.Collections.Generic.HashSet<int>();
	static GameObject touched;

	/// <summary>A finger down, moved or up, then a frame: the first finger down presses the pointer target under it,
	/// the last one up releases it.</summary>
	static void Touch(int id, Vector2 at, string what)
	{
		if (what == "down")
		{
			if (fingers.Count == 0 && (touched = Under(at)) != null) EngineHost.Pointer.Down(touched, at);
			fingers.Add(id);
			InputState.TouchDown(id, at);
		}
		else if (what == "move") InputState.TouchMove(id, at);
		else
		{
			InputState.TouchUp(id);
			if (fingers.Remove(id) && fingers.Count == 0 && touched != null) EngineHost.Pointer.Up(touched, at);
		}
		Loop.Frame();
		Console.WriteLine("host: finger " + id + " " + what + " at " + at.x + "," + at.y + (touched != null ? " on " + Texts.Path(touched.transform) : ""));
	}

	/// <summary>The pointer target under a screen point: the last active object with a press handler whose rect
	/// (centred on the screen, moved by its position) holds the point.</summary>
	static GameObject Under(Vector2 at) => Registry.All<MonoBehaviour>()
		.Where(b => b is UnityEngine.EventSystems.IPointerDownHandler && b.isActiveAndEnabled && b.transform is RectTransform && !Assets.IsAsset(b.gameObject))
		.Select(b => (RectTransform)b.transform).LastOrDefault(r => Mathf.Abs(at.x - Screen.width / 2f - r.position.x) <= r.sizeDelta.x / 2f
			&& Mathf.Abs(at.y - Screen.height / 2f - r.position.y) <= r.sizeDelta.y / 2f)?.gameObject;

	/// <summary>Carries out one command and prints what it did.</summary>
	public static void Run(string[] w)
	{
		switch (w[0])
		{
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Loop.Frame(); break;
			case "mouse":
				InputState.MouseMove(new Vector2(F(w[1]), F(w[2])));
				if (w.Length > 3) InputState.MouseButton(0, w[3] == "down");
				Loop.Frame();
				Console.WriteLine("host: mouse at " + w[1] + "," + w[2] + (w.Length > 3 ? " " + w[3] : ""));
				break;
			case "touch": Touch(int.Parse(w[1]), new Vector2(F(w[2]), F(w[3])), w[4]); break;
			case "camera":
				foreach (Camera c in Registry.All<Camera>().Where(c => c.isActiveAndEnabled && !Assets.IsAsset(c.gameObject)))
					Console.WriteLine("host: camera at " + c.transform.position + " (local " + c.transform.localPosition + "), size " + c.orthographicSize);
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
				InputState.Key(key, true);
				Loop.Frame();
				InputState.Key(key, false);
				Loop.Frame();
				Console.WriteLine("host: pressed " + key);
				break;
			case "texts": foreach (var t in Texts.All()) Console.WriteLine("host: " + t.Key + " = " + t.Value.Replace("\n", " / ")); break;
			case "wait": Wait(F(w[1])); break;
			case "call": Console.WriteLine("host: " + Call(w[1], w.Skip(2).ToArray())); break;
			case "scene": Console.WriteLine("host: scene " + Scenes.Current); break;
			case "prefs": foreach (var p in Host.Prefs) Console.WriteLine("host: " + p.Key + " = " + p.Value); break;
			case "pause": Host.Pause(true); break;
			case "resume": Host.Pause(false); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("host: unknown command " + w[0]); break;
		}
	}

	static MethodInfo Find(Type t, string name, int count) => t.GetMethods(BindingFlags.Instance | BindingFlags.Public)
		.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);

	/// <summary>Presses a button: calls the public Type.Method on the scene's instance (an active one first).</summary>
	public static string Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string type = target.Substring(0, dot), method = target.Substring(dot + 1);
		var all = Registry.All<MonoBehaviour>().Where(b => b.GetType().Name == type && !Assets.IsAsset(b.gameObject)).ToList();
		MonoBehaviour mb = all.FirstOrDefault(b => b.isActiveAndEnabled) ?? all.FirstOrDefault();
		if (mb == null) return "no " + type + " in scene " + Scenes.Current;
		// a button may also call its object's own methods (SetActive true opens a dialog)
		object on = mb;
		MethodInfo m = Find(mb.GetType(), method, args.Length);
		if (m == null && (m = Find(typeof(GameObject), method, args.Length)) != null) on = mb.gameObject;
		if (m == null) throw new ArgumentException("no public method " + target + " with " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
			: Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object r = m.Invoke(on, values);
		if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
		return "called " + target + (r == null || r is System.Collections.IEnumerator ? "" : " -> " + r);
	}
}
