// Stand-in for the game's servers: the console program. Settings come from the environment:
// GAMESERVER_PORT (default 8090), GAMESERVER_CONTENT (default: 002_Alvanix/Bundles, looked for
// upward from the program and the current directory), and the GAMESERVER_* of the services.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var settings = new Settings(null);
			int port = settings.GetInt("GAMESERVER_PORT", 8090);
			string content = settings.Get("GAMESERVER_CONTENT", null) ?? Server.FindContentDir();
			var stop = new ManualResetEventSlim();
			using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
			using (var server = Server.Start(port, content, null, Console.Out))
			{
				Console.WriteLine("GameServer listening on http://127.0.0.1:{0} (use it as http_proxy); content: {1}", server.Port, server.ContentDir);
				stop.Wait();
			}
			return 0;
		}
	}
}
