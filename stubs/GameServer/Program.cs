// Stand-in of the game's server (the real one can't be had): answers on 127.0.0.1 only.
// dotnet run --project stubs/GameServer -- --port N   (no port: a free one; Ctrl+C stops it)
using System;
using System.Threading;

namespace GameServer
{
public static class Program
{
	public static int Main(string[] args)
	{
		int port = 0;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
		}
		using (GameServer.Server server = GameServer.Server.Start(port))
		{
			Console.WriteLine("game server stand-in listening on " + server.Url);
			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
		}
		return 0;
	}
}
}
