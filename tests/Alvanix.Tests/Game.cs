using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game in the host with a fresh data folder.</summary>
public class Game : IDisposable
{
	/// <summary>Settings of the stand-in servers, shared by all tests; a test that changes one puts it back.
	/// The web service keeps its state in a data folder of this test run.</summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> ServerSettings = new System.Collections.Generic.Dictionary<string, string> {
		{ "GAMESERVER_DATA", Path.Combine(Path.GetTempPath(), "alvanix-test-server-" + Guid.NewGuid().ToString("N")) } };
	public static GameServer.Server Server;
	static Game()
	{
		Server = Host.StartServers(ServerSettings);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(ServerSettings["GAMESERVER_DATA"], true); } catch (IOException) { } };
	}

	public readonly string Data = Path.Combine(Path.GetTempPath(), "alvanix-test-" + Guid.NewGuid().ToString("N"));

	public Game(string firstLevel = null)
	{
		Host.Boot(Data, firstLevel ?? "Empty");
	}

	public void Run(float seconds) { Host.Run(seconds); }

	/// <summary>Posts the form to the stand-in web service and reads its JSON answer.</summary>
	public System.Collections.Generic.Dictionary<string, object> Post(string url, string form)
	{
		var www = new WWW(url, System.Text.Encoding.ASCII.GetBytes(form));
		RunUntil(() => www.isDone);
		return UniShare.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(www.text);
	}

	/// <summary>Boots with no name, so Loading routes to NameSet, which waits for input.</summary>
	public static Game AtNameSet()
	{
		var game = new Game("Loading");
		game.RunUntil(() => Application.loadedLevelName == "NameSet" && !GameManager.I.isChangingScene, 60f);
		return game;
	}

	/// <summary>Types the name into NameSet's field and presses OK.</summary>
	public void Register(string name)
	{
		Host.Command("gui");
		TouchScreenKeyboard.Type(name);
		Run(0.1f);
		Assert.True(pumpkin.SwfHost.Press("a31_ok_btn"));
	}

	/// <summary>Boots, registers the player through NameSet and waits for the HomeMenu level.</summary>
	public static Game AtHome(string name)
	{
		var game = AtNameSet();
		game.Register(name);
		game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene, 60f);
		return game;
	}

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
