using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game in the host with a fresh data folder.</summary>
public class Game : IDisposable
{
	/// <summary>Settings of the stand-in servers, shared by all tests; a test that changes one puts it back.</summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> ServerSettings = new System.Collections.Generic.Dictionary<string, string>();
	public static GameServer.Server Server;
	static Game() { Server = Host.StartServers(ServerSettings); }

	public readonly string Data = Path.Combine(Path.GetTempPath(), "alvanix-test-" + Guid.NewGuid().ToString("N"));

	public Game(string firstLevel = null)
	{
		Host.Boot(Data, firstLevel ?? "Empty");
	}

	public void Run(float seconds) { Host.Run(seconds); }

	/// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
	public void RunUntil(Func<bool> done, float seconds = 30f)
	{
		for (float t = 0; t < seconds; t += Engine.FrameTime)
		{
			if (done()) return;
			Engine.Step();
		}
		Assert.True(done(), "condition not met in " + seconds + " s");
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
