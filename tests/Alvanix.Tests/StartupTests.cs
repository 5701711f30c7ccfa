/*
 * Covers the Loading level path: the version check against the server, the append-file download
 * and its cache, the first boot to NameSet or HomeMenu, scene fades with saving, background music
 * from the bundles, and a full start of the host in its own process. Tests use the shared
 * Game.Server, and any test that stops it starts it again in finally with the same port, content
 * folder and settings. WithBodiesThatAreNotJson puts a raw TCP listener on the server's port while
 * an action runs, so every request gets a 200 reply whose body is not JSON.
 */
using System.IO;
using System.Linq;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

public class StartupTests
{
	/// <summary>
	/// A checker can be passed in to test its reuse; otherwise a new one is made. Result is read
	/// only after IsBusy has dropped.
	/// </summary>
	static VersionChecker.eResult Check(Game game, VersionChecker vc = null)
	{
		vc = vc ?? new VersionChecker();
		vc.Check(GameManager.I);
		game.RunUntil(() => !vc.IsBusy);
		return vc.Result;
	}

	/// <summary>Runs the action while every request to the servers gets "not json" for a body.</summary>
	static void WithBodiesThatAreNotJson(System.Action action)
	{
		int port = Game.Server.Port;
		Game.Server.Stop();
		// The listener takes the stopped server's port, so the game needs no other address.
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
		listener.Start();
		// The accept loop runs on a background task. It ends when listener.Stop makes the pending
		// AcceptTcpClientAsync throw, and the catch absorbs that.
		System.Threading.Tasks.Task.Run(async () => {
			try
			{
				while (true)
				{
					using (var client = await listener.AcceptTcpClientAsync())
					{
						var stream = client.GetStream();
						// Reads until the blank line that ends the headers; any request body is
						// not read.
						var request = "";
						var buffer = new byte[4096];
						int n;
						while (!request.Contains("\r\n\r\n") && (n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) request += System.Text.Encoding.ASCII.GetString(buffer, 0, n);
						// Content-Length 8 is the length of "not json". Connection: close makes
						// the client open a new connection for its next request.
						var reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 8\r\nConnection: close\r\n\r\nnot json");
						await stream.WriteAsync(reply, 0, reply.Length);
					}
				}
			}
			catch (System.Exception) { }
		});
		try { action(); }
		finally
		{
			listener.Stop();
			// Doing this in finally brings the normal server back even when the action's
			// assertions fail.
			Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null);
		}
	}

	[Fact]
	public void VersionCheckGivesOkOldOrError()
	{
		using (var game = new Game("Loading"))
		{
			Assert.Equal(VersionChecker.eResult.OK, Check(game));
			// Setting the server's reported version to 1.06 makes the check answer Old. The key is
			// removed afterwards so later checks get the default.
			Game.ServerSettings["GAMESERVER_VERSION"] = "1.06";
			try { Assert.Equal(VersionChecker.eResult.Old, Check(game)); }
			finally { Game.ServerSettings.Remove("GAMESERVER_VERSION"); }
			int port = Game.Server.Port;
			Game.Server.Stop();
			try { Assert.Equal(VersionChecker.eResult.Error, Check(game)); }
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }
		}
	}

	/// <summary>A body that is not JSON ends the version check and the download in an error, and the same
	/// checker gives OK again once the server answers well.</summary>
	[Fact]
	public void ABodyThatIsNotJsonEndsTheCheckAndTheDownloadInError()
	{
		using (var game = new Game("Loading"))
		{
			var vc = new VersionChecker();
			var afm = GameManager.I.AppendFileManager;
			WithBodiesThatAreNotJson(() => {
				// The same checker vc is used both inside and after the action, so the final OK
				// shows that an error does not stay in it.
				Assert.Equal(VersionChecker.eResult.Error, Check(game, vc));
				// Load still reports Download at the start. The error shows only in IsError once
				// afm is ready.
				Assert.Equal(AppendFileManager.LoadResult.Download, afm.Load("0"));
				game.RunUntil(() => afm.IsReady);
				Assert.True(afm.IsError);
			});
			Assert.Equal(VersionChecker.eResult.OK, Check(game, vc));
		}
	}

	[Fact]
	public void DownloadFetchesNewerFilesThenUsesTheCache()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			var afm = GameManager.I.AppendFileManager;
			Assert.Equal(AppendFileManager.LoadResult.Download, afm.Load("0"));
			float last = 0f;
			// Progress must never fall between polls.
			game.RunUntil(() => { Assert.True(afm.Progress >= last); last = afm.Progress; return afm.IsReady; });
			Assert.False(afm.IsError);
			// Progress is set only while a file is still loading, so a last (small) file that ends
			// before its first poll leaves it short of 1 by that file's share.
			Assert.Equal(1f, afm.Progress, 2);
			foreach (var f in MirarixApplication.AppendAssetBundleList.Concat(MirarixApplication.AppendMovieList))
			{
				Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, f)), f);
				// Every bundle and movie in the append lists must be in the temporary cache and
				// recorded at version 1.
				Assert.Equal(1, GameManager.I.GameData.System.GetAppendFileVersion(f));
			}
			string version = GameManager.I.GameData.System.AppendFileVersion;
			// After a download the stored append version is no longer "0".
			Assert.NotEqual("0", version);

			// Loading again with the stored version still answers Download, but SE.unity3d stays
			// at version 1.
			Assert.Equal(AppendFileManager.LoadResult.Download, afm.Load(version));
			game.RunUntil(() => afm.IsReady);
			Assert.Equal(1, GameManager.I.GameData.System.GetAppendFileVersion("SE.unity3d"));

			// With no network and a known version, Load answers UseOldVersion and is ready at
			// once, with no frames run.
			Application.internetReachability = NetworkReachability.NotReachable;
			try { Assert.Equal(AppendFileManager.LoadResult.UseOldVersion, afm.Load(version)); }
			finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
			Assert.True(afm.IsReady);

			// A load stopped on its way starts again at the next Load.
			afm.Load(version);
			afm.StopLoad();
			Assert.Equal(AppendFileManager.LoadResult.Download, afm.Load(version));
			game.RunUntil(() => afm.IsReady);
			Assert.False(afm.IsError);
		}
	}

	/// <summary>The start command, run with System.Console loaded before the game (the startup hook
	/// below), reaches the garage with no script failing (the Database bundle builds the game's Database).</summary>
	[Fact]
	public void TheStartCommandReachesHomeWithSystemConsoleLoadedFirst()
	{
		using (var game = new Game())
		{
			// The host assembly runs as a separate dotnet process. It is driven through stdin
			// commands and read through stdout.
			var psi = new System.Diagnostics.ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			psi.ArgumentList.Add(typeof(Host).Assembly.Location);
			// ALVANIX_DATA points the host at this test's data folder, and http_proxy sends its
			// HTTP through the test server's port.
			psi.Environment["ALVANIX_DATA"] = game.Data;
			psi.Environment["http_proxy"] = "http://127.0.0.1:" + Game.Server.Port;
			// The hook assembly is this test assembly, so .NET calls StartupHook.Initialize before
			// the host's Main.
			psi.Environment["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location;
			using (var host = System.Diagnostics.Process.Start(psi))
			{
				var output = new System.Text.StringBuilder();
				// Output arrives on another thread, so the builder is locked both when writing and
				// when reading.
				host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
				host.BeginOutputReadLine();
				System.Func<string> text = () => { lock (output) return output.ToString(); };
				// Polls up to 300 times; each round sends wait 0.5 and level, then sleeps 100 ms,
				// until the output shows "level" plus the name. On timeout it returns without
				// failing and leaves the final assertions to catch it.
				System.Action<string> until = level => {
					for (int i = 0; i < 300 && !text().Contains("level " + level); i++)
					{
						host.StandardInput.WriteLine("wait 0.5");
						host.StandardInput.WriteLine("level");
						System.Threading.Thread.Sleep(100);
					}
				};
				until("NameSet");
				host.StandardInput.WriteLine("wait 2");
				// The gui, type and press commands enter the name Kestrel on NameSet as a player
				// would.
				host.StandardInput.WriteLine("gui");
				host.StandardInput.WriteLine("type Kestrel");
				host.StandardInput.WriteLine("press a31_ok_btn");
				until("HomeMenu");
				host.StandardInput.WriteLine("wait 1");
				host.StandardInput.WriteLine("quit");
				host.WaitForExit();
				Assert.Contains("level HomeMenu", text());
				// Any "Exception" text anywhere in the host's output fails the test.
				Assert.DoesNotContain("Exception", text());
			}
		}
	}

	[Theory]
	[InlineData("", "NameSet")]
	[InlineData("Rider", "HomeMenu")]
	public void LoadingLevelDownloadsAndGoesToTheNextScreen(string name, string next)
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			// Per the theory data, an empty saved name sends Loading to NameSet and a set name
			// sends it to HomeMenu.
			GameManager.I.GameData.User.Name = name;
			GameManager.I.SaveGameSaveData(0);
			// Engine.Reset and Host.Boot start the game fresh, so Loading reads the name saved
			// just before.
			Engine.Reset();
			Host.Boot(game.Data, "Loading");
			game.RunUntil(() => Application.loadedLevelName == next && !GameManager.I.isChangingScene, 60f);
			Assert.NotNull(GameManager.I.Database);
			// The built Database must hold 30 cars, and car 0 must be available from the start.
			Assert.Equal(30, GameManager.I.Database.Car.Count);
			Assert.True(GameManager.I.GameData.User.IsAvailableCar(0));
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "Database.unity3d")));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void JumpFadeSceneFadesSavesAndLoadsTheLevel()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			var gm = GameManager.I;
			// The append files are loaded, and the test waits until GameManager is no longer busy,
			// before the next steps run.
			gm.AppendFileManager.Load("0");
			game.RunUntil(() => !gm.IsBusy);
			gm.GameData.User.Name = "Saved";
			gm.JumpFadeScene(eScene.Ranking);
			game.Run(0.5f);
			// Half a second in, the change must be under way with the fade running.
			Assert.True(gm.isChangingScene);
			Assert.True(gm.Fade.IsBusy);
			game.RunUntil(() => !gm.isChangingScene);
			Assert.Equal("Ranking", Application.loadedLevelName);
			Assert.False(gm.Fade.IsFadeOut);
			// The jump writes Main0.sav to the persistent data path, and the scene manager's
			// number must match eScene.Ranking.
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Main0.sav")));
			Assert.Equal((int)eScene.Ranking, gm.SceneManager.CurrentSceneNo);
		}
	}

	[Fact]
	public void SoundsPlayFromTheBundlesOneBgmAtATime()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			var gm = GameManager.I;
			gm.AppendFileManager.Load("0");
			game.RunUntil(() => !gm.IsBusy);
			Assert.True(gm.SoundManager.LoadAndPlayBGM("fv2_main"));
			game.RunUntil(() => rSoundManager.I.CurrentBgm != null && rSoundManager.I.CurrentBgm.IsPlaying);
			var first = rSoundManager.I.CurrentBgm;
			// Starting a second track must stop the first, so only one BGM plays at a time.
			Assert.True(gm.SoundManager.LoadAndPlayBGM("fv2_onlinerace"));
			game.RunUntil(() => rSoundManager.I.CurrentBgm != first && rSoundManager.I.CurrentBgm.IsPlaying);
			Assert.False(first.IsPlaying);
			gm.SoundManager.PauseBGM();
			Assert.False(rSoundManager.I.CurrentBgm.IsPlaying);
			gm.SoundManager.ResumeBGM();
			Assert.True(rSoundManager.I.CurrentBgm.IsPlaying);
			var second = rSoundManager.I.CurrentBgm;
			// Stop must silence the track that was current after the resume.
			gm.SoundManager.Stop();
			Assert.False(second.IsPlaying);
			Assert.True(gm.SoundManager.LoadAndPlaySE("Click", false));
		}
	}
}

/// <summary>Run before Main in the host the test above starts: loads System.Console first.</summary>
static class StartupHook
{
	/// <summary>
	/// The runtime calls a startup hook only when Initialize is public, static and takes no
	/// parameters.
	/// </summary>
	public static void Initialize() { System.Console.Out.Flush(); }
}
