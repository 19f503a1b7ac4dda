// Test base: a fresh engine, save folder and game server stand-in for each test; scenes built by the host's code.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly GameServer.Server Server;

	protected GameTest()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Loop.Reset();
		Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
		GameScenes.RegisterAll();
	}

	/// <summary>Builds a scene as the host does and runs its first frames.</summary>
	protected static void Open(string scene, int frames = 2)
	{
		Scenes.Load(scene);
		Frames(frames);
	}

	protected static void Frames(int n) { for (; n > 0; n--) Loop.Frame(); }
	protected static bool RunUntil(Func<bool> condition, float seconds = 10f) => Loop.RunUntil(condition, seconds);
	protected static T Find<T>() where T : Component => Registry.All<T>().FirstOrDefault(c => !Assets.IsAsset(c.gameObject));
	protected static string Call(string target, params string[] args) => Program.Call(target, args);
	protected static GameObject Obj(string path) => Registry.Objects.First(o => Texts.Path(o.transform) == path && !Assets.IsAsset(o));

	/// <summary>A shot as a finger makes it: down at that screen point on the shooting area, up once aimed.</summary>
	protected static void Fire(Vector2 finger, Action aimed = null)
	{
		InputState.MouseMove(finger);
		InputState.MouseButton(0, true);
		Frames(1);
		Call("GameController.InjectionButton");
		Frames(2);
		aimed?.Invoke();
		InputState.MouseButton(0, false);
		Frames(1);
	}

	public void Dispose()
	{
		Server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Loop.Reset();
		if (Directory.Exists(Host.PersistentDataPath)) Directory.Delete(Host.PersistentDataPath, true);
	}
}
