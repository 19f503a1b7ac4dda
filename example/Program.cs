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
		GameScenes.RegisterAll();
		Scenes.Load(args.Length > 0 ? args[0] : "Main");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("host: " + (e.InnerException ?? e).Message); }
		}
		PlayerPrefs.Save();
		return 0;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Carries out one command and prints what it did.</summary>
	public static void Run(string[] w)
	{
		switch (w[0])
		{
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Loop.Frame(); break;
			case "wait": Loop.RunUntil(() => false, F(w[1])); break;
			case "call": Console.WriteLine("host: " + Call(w[1], w.Skip(2).ToArray())); break;
			case "scene": Console.WriteLine("host: scene " + Scenes.Current); break;
			case "prefs": foreach (var p in Host.Prefs) Console.WriteLine("host: " + p.Key + " = " + p.Value); break;
			case "pause": Host.Pause(true); break;
			case "resume": Host.Pause(false); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("host: unknown command " + w[0]); break;
		}
	}

	/// <summary>Presses a button: calls Type.Method on the scene's instance (an active one first).</summary>
	public static string Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string type = target.Substring(0, dot), method = target.Substring(dot + 1);
		var all = Registry.All<MonoBehaviour>().Where(b => b.GetType().Name == type && !Assets.IsAsset(b.gameObject)).ToList();
		MonoBehaviour mb = all.FirstOrDefault(b => b.isActiveAndEnabled) ?? all.FirstOrDefault();
		if (mb == null) return "no " + type + " in scene " + Scenes.Current;
		MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
			?? throw new ArgumentException("no " + target + " with " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
			: Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object r = m.Invoke(mb, values);
		if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
		return "called " + target + (r == null || r is System.Collections.IEnumerator ? "" : " -> " + r);
	}
}
