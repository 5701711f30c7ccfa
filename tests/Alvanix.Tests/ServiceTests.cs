/*
 * Drives player registration and the online service calls end to end against the local test
 * server, both through the NameSet screen and through direct FV2 calls. Each test checks the
 * result in the game's own data and also asks the server over HTTP. Every test builds a Game with
 * Game.AtNameSet and disposes it at the end. Game time is advanced with Run or RunUntil so that
 * each asynchronous request gets frames in which to finish. Tests that stop the shared Game.Server
 * start it again in finally, on the same port, content folder and settings, because later tests
 * use it too.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Registers the name the way the screen does, then runs half a second of game time so the
	/// request can start before the caller checks anything.
	/// </summary>
	static void Enter(Game game, string name)
	{
		game.Register(name);
		game.Run(0.5f);
	}

	[Fact]
	public void NameSetRegistersThePlayerAndGoesHome()
	{
		using (var game = Game.AtNameSet())
		{
			// The name holds an ampersand, a space and non-ASCII characters, so the test checks
			// that it survives form encoding into the save and onto the server.
			Enter(game, "Kai&Co ケイ");
			// The test waits for the scene change to finish as well as for the level name, so
			// GameData is settled when the user is read.
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene);
			var user = GameManager.I.GameData.User;
			Assert.Equal("Kai&Co ケイ", user.Name);
			// The server is asked directly by GUID, so the nickname check does not depend on what
			// the game holds in memory.
			var www = new WWW(UniShare.OpenPlatformBase.USER_PROFILE_GET + "?uuid=" + user.GUID);
			game.RunUntil(() => www.isDone);
			Assert.Equal("Kai&Co ケイ", UniShare.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(www.text)["nickname"]);
			Assert.False(string.IsNullOrEmpty(user.GUID));
			Assert.NotEqual(0, user.UserID);
			// Only the Change bit is checked: it must be clear after a fresh registration.
			Assert.Equal(Mirarix.UserData.eNotificationState.None, user.NotificationState & Mirarix.UserData.eNotificationState.Change);
			// Reloading save slot 0 shows that the name was written to disk and not only held in
			// memory.
			Assert.True(GameManager.I.LoadGameSaveData(0));
			Assert.Equal("Kai&Co ケイ", GameManager.I.GameData.User.Name);
		}
	}

	/// <summary>
	/// Each bad name shows its own A_3_1 error clip. A null GUID and the level staying at NameSet
	/// show that no registration happened.
	/// </summary>
	[Theory]
	[InlineData("", "a31_jp_error_text2")]
	[InlineData("ThirteenChars", "a31_jp_error_text")]
	public void NameSetRejectsEmptyOrLongNames(string name, string error)
	{
		using (var game = Game.AtNameSet())
		{
			Enter(game, name);
			game.Run(1f);
			Assert.Contains("A_3_1/" + error, pumpkin.SwfHost.Dump());
			Assert.Null(GameManager.I.GameData.User.GUID);
			Assert.Equal("NameSet", Application.loadedLevelName);
		}
	}

	[Fact]
	public void NameSetShowsTheErrorDialogWhenTheServiceIsUnreachable()
	{
		using (var game = Game.AtNameSet())
		{
			// The port is read before Stop so the server can be started again on the same address
			// the game already uses.
			int port = Game.Server.Port;
			Game.Server.Stop();
			try
			{
				Enter(game, "Rider");
				game.Run(1f);
				Assert.Contains("E_1/e1_ok_btn", pumpkin.SwfHost.Dump());
				Assert.Null(GameManager.I.GameData.User.GUID);
			}
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }
		}
	}

	[Fact]
	public void AReturningPlayerIsKnownAfterTheServiceRestartsOnItsDataFolder()
	{
		using (var game = Game.AtNameSet())
		{
			// FV2 is called directly here, without the screen. GetAccessEnd is polled to know when
			// each request has finished.
			var fv2 = Object.FindObjectOfType<FV2>();
			fv2.Register("Kestrel");
			game.RunUntil(fv2.GetAccessEnd);
			var user = GameManager.I.GameData.User;
			int port = Game.Server.Port;
			Game.Server.Stop();
			// Restarting on the same content folder tests what is stored on disk: the rename by
			// the old GUID must still reach the player.
			Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null);

			fv2.ChangeNickname("Kaze");
			game.RunUntil(fv2.GetAccessEnd);
			Assert.Equal("Kaze", game.Post(UniShare.OpenPlatformBase.USER_PROFILE_GET, "uuid=" + user.GUID)["nickname"]);
			// The next registration gets an id one above this player's, which shows the id counter
			// also continued from the stored data.
			Assert.Equal(user.UserID + 1, System.Convert.ToInt32(game.Post(UniShare.OpenPlatformBase.REGISTER_PLAYER, "nickname=Hayate")["id"]));
		}
	}

	/// <summary>A refused registration and a rename that fails end their wait, so later requests run.</summary>
	[Fact]
	public void ARefusedRegistrationOrAFailedRenameEndsTheWait()
	{
		using (var game = Game.AtNameSet())
		{
			var fv2 = Object.FindObjectOfType<FV2>();
			fv2.Register("ThirteenChars");
			game.RunUntil(fv2.GetAccessEnd, 5f);
			// The refusal must both end the wait and set IsError. The Register that follows
			// succeeding shows the wait was cleared.
			Assert.True(fv2.IsError);
			fv2.Register("Kestrel");
			game.RunUntil(fv2.GetAccessEnd);
			Assert.False(string.IsNullOrEmpty(GameManager.I.GameData.User.GUID));
			int port = Game.Server.Port;
			Game.Server.Stop();
			try
			{
				fv2.ChangeNickname("Kaze");
				game.RunUntil(fv2.GetAccessEnd, 5f);
				Assert.True(fv2.IsError);
			}
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }
		}
	}

	[Fact]
	public void ServiceCallsLandWhereTheGameReadsThem()
	{
		using (var game = Game.AtNameSet())
		{
			var fv2 = Object.FindObjectOfType<FV2>();
			fv2.Register("Ranker");
			game.RunUntil(fv2.GetAccessEnd);
			var user = GameManager.I.GameData.User;

			// Cars 5 and 9 are unlocked locally around the illumination calls. The test then
			// expects the server to hold nonzero entries at 5, 7 and 9, and zero at 4.
			user.GetCar(5);
			fv2.GetIlluminations();
			game.RunUntil(fv2.GetAccessEnd);
			game.Run(0.5f);
			fv2.UnlockIllumination(7);
			game.RunUntil(fv2.GetAccessEnd);
			user.GetCar(9);
			fv2.GetIlluminations();
			game.RunUntil(fv2.GetAccessEnd);
			game.Run(0.5f);
			var www = new WWW(UniShare.OpenPlatformBase.GET_ILLUMINATIONS, System.Text.Encoding.ASCII.GetBytes("uuid=" + user.GUID));
			game.RunUntil(() => www.isDone);
			// The illuminations field is read as an int array indexed by illumination number.
			var onServer = UniShare.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(www.text)["illuminations"] as int[];
			Assert.True(onServer[5] != 0 && onServer[7] != 0 && onServer[9] != 0);
			Assert.Equal(0, onServer[4]);

			fv2.SetIllumination(4);
			// The set request marks no access end: a frame lets it land before the profile is read.
			game.Run(0.1f);
			fv2.GetUserData();
			game.Run(0.2f);
			game.RunUntil(fv2.GetAccessEnd);
			Assert.Equal(4, fv2.GetIllumination());

			// The record 61000 must be accepted, and the player must then appear somewhere among
			// ranks 1 to 100.
			Assert.True(fv2.sendOnlineRecord(61000));
			fv2.GetTotalRanking();
			game.Run(0.2f);
			var top = fv2.GetTotalRankData(1);
			Assert.NotNull(top);
			Assert.Equal(1, top.rank);
			// Ranks 1 to 100 are read one at a time and nulls are skipped, because the player's
			// position among them is not fixed.
			Assert.Contains(Enumerable.Range(1, 100).Select(fv2.GetTotalRankData).Where(r => r != null), r => r.nickname == "Ranker");

			// The shake send must return a positive value and GetFinishType must return 1 to 3.
			// The empty Debug.Exceptions check covers the whole test.
			Assert.True(fv2.sendShakeData(20) > 0);
			Assert.InRange(fv2.GetFinishType(), 1, 3);
			Assert.Empty(Debug.Exceptions);
		}
	}
}
