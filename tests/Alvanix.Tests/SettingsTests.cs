/*
 * Exercises the HomeMenu Setting menu through its Flash UI. Each test registers a player named
 * Rider, opens the menu with ToSetting, presses clips by name and reads the outcome from three
 * places: the clip dump, the saved user and the test server. Shows and Text parse
 * pumpkin.SwfHost.Dump line by line; a line is a clip path, optionally followed by ": text" or "
 * (...)". The constructor and Dispose set and then remove GAMESERVER_ENTRY_OPEN for each test,
 * because Game.ServerSettings is shared by all tests. Tests that stop the server start it again in
 * finally with the same port and folders.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using State = Mirarix.UserData.eNotificationState;

/// <summary>The "Setting" menu (SetMenu_4) of the HomeMenu level.</summary>
public class SettingsTests : IDisposable
{
	/// <summary>The event's entry is left unscheduled so its join alert stays shut.</summary>
	public SettingsTests() { Game.ServerSettings["GAMESERVER_ENTRY_OPEN"] = "off"; }

	/// <summary>
	/// Removing the key gives later tests the server's default again.
	/// </summary>
	public void Dispose() { Game.ServerSettings.Remove("GAMESERVER_ENTRY_OPEN"); }

	/// <summary>Registers a player through NameSet, reaches HomeMenu and opens the Setting menu
	/// as Garage's a41_set_btn does.</summary>
	static Game ToSetting(Action<Game> beforeMenu = null)
	{
		// Every test's player is named Rider, and later checks on the shown and saved name rely on
		// that.
		var game = Game.AtHome("Rider");
		game.Run(1f);
		// The hook runs before the menu opens, so it can change server or save state that the menu
		// reads when it starts.
		if (beforeMenu != null) beforeMenu(game);
		OpenSetting(game);
		return game;
	}

	static void OpenSetting(Game game)
	{
		GameObject.Find("MenuManager").GetComponent<HomeMenuManager>().ChangeMenu("Setting");
		// The cancel button showing marks the menu as open. The extra 1.5 seconds lets what the
		// menu starts on opening finish before tests press or read anything.
		game.RunUntil(() => Shows("S_1_2/s12_cancel_btn"), 5f);
		game.Run(1.5f);
	}

	static bool Shows(string clip)
	{
		// A clip counts as shown if a line equals its path, or if its path is followed by ": " or
		// " (". Requiring those separators keeps longer names from matching, so
		// S_1_2/s12_check_mark does not match a line for S_1_2/s12_check_mark2.
		return pumpkin.SwfHost.Dump().Split('\n').Any(l => l == clip || l.StartsWith(clip + ":") || l.StartsWith(clip + " ("));
	}

	static string Text(string clip)
	{
		// Only lines that carry text are used, and null is returned when the clip has none. For
		// "S_4/s4_passcode_dtext: 123-4567" it returns "123-4567".
		var line = pumpkin.SwfHost.Dump().Split('\n').FirstOrDefault(l => l.StartsWith(clip + ": "));
		return line == null ? null : line.Substring(clip.Length + 2);
	}

	static void Press(Game game, string clip)
	{
		// Fails with the clip name when the clip is not shown, then gives the UI half a second to
		// react.
		Assert.True(pumpkin.SwfHost.Press(clip), clip + " not shown");
		game.Run(0.5f);
	}

	/// <summary>No exception thrown on the settings' own path (other menus' faults aside).</summary>
	static void NoFaults()
	{
		Assert.DoesNotContain(Debug.Exceptions, e => new[] { "SetMenu_4", "FV2.", "UniShare", "QRCode" }.Any(s => e.ToString().Contains(s)));
	}

	/// <summary>Presses the name field (an OnGUI button labelled with the text so far) and types.</summary>
	static void TypeName(Game game, string text)
	{
		// Exactly one bracketed OnGUI label must be shown, since Single throws on none or several.
		// The brackets are stripped to name the button, so "[Rider]" becomes "Rider" and an empty
		// field "[]" becomes "".
		var field = GUI.Shown.Single(t => t.StartsWith("[") && t.EndsWith("]"));
		Host.Command("gui " + field.Substring(1, field.Length - 2));
		Host.Command("type " + text);
		game.Run(0.1f);
	}

	static Mirarix.UserData User { get { return GameManager.I.GameData.User; } }

	static System.Collections.Generic.Dictionary<string, object> Profile(Game game)
	{
		var www = new WWW(UniShare.OpenPlatformBase.USER_PROFILE_GET + "?uuid=" + User.GUID);
		game.RunUntil(() => www.isDone);
		return UniShare.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(www.text);
	}

	static void Post(Game game, string url, string form)
	{
		// The player's GUID goes first in the form. The reply must contain the quoted OK, or the
		// setup step fails.
		var www = new WWW(url, System.Text.Encoding.ASCII.GetBytes("uuid=" + User.GUID + "&" + form));
		game.RunUntil(() => www.isDone);
		Assert.Contains("\"OK\"", www.text);
	}

	static GameObject Avatar()
	{
		// Returns the first child of Setting whose name starts with icon, or null. The avatar
		// checks read that child's texture.
		var t = GameObject.Find("Setting").transform;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).name.StartsWith("icon")) return t.GetChild(i).gameObject;
		return null;
	}

	static void Restart(Game game)
	{
		// Booting the same data folder from the Loading level runs the whole start path again,
		// including the requests made at start.
		Host.Boot(game.Data, "Loading");
		game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene, 60f);
		game.Run(2f);
	}

	[Fact]
	public void NotificationTickIsSavedAndSentOrWithdrawn()
	{
		using (var game = ToSetting())
		{
			Assert.True(Shows("S_1_2/s12_check_mark"));
			Press(game, "s12_check_frame");
			Assert.False(Shows("S_1_2/s12_check_mark"));
			// Clearing the tick leaves only RegisterPermitted set. Ticking again later adds Use
			// back, so the tick controls Use.
			Assert.Equal(State.RegisterPermitted, User.NotificationState);
			Press(game, "s12_cancel_btn");
			game.Run(2f);

			// The save keeps it, and SendDeviceToken (at the garage, at the next start) withdraws the token.
			Restart(game);
			Assert.Equal(State.None, User.NotificationState);
			Assert.Null(User.DeviceToken);

			OpenSetting(game);
			Assert.False(Shows("S_1_2/s12_check_mark"));
			Press(game, "s12_check_frame");
			Assert.True(Shows("S_1_2/s12_check_mark"));
			Assert.Equal(State.Use | State.RegisterPermitted, User.NotificationState);
			Press(game, "s12_cancel_btn");
			game.Run(2f);

			Restart(game);
			// After the next start only Use remains, and the stored token bytes are the ASCII text
			// of the ECPNManager device token.
			Assert.Equal(State.Use, User.NotificationState);
			Assert.NotNull(User.DeviceToken);
			Assert.Equal(UnityEngine.Object.FindObjectOfType<ECPNManager>().GetDevToken(), System.Text.Encoding.ASCII.GetString(User.DeviceToken));
			NoFaults();
		}
	}

	[Fact]
	public void RenameSendsTheNameAndKeepsItAfterTheAnswer()
	{
		using (var game = ToSetting())
		{
			Press(game, "s12_name_change_btn");
			Assert.True(Shows("S_2_1/s21_ok_btn"));
			TypeName(game, "Racer");
			Press(game, "s21_ok_btn");
			// The S_2_2 OK button marks the server's answer. By then the name must be in both the
			// saved user and the server profile.
			game.RunUntil(() => Shows("S_2_2/s22_ok_btn"), 5f);
			Assert.Equal("Racer", User.Name);
			Assert.Equal("Racer", Profile(game)["nickname"]);
			Press(game, "s22_ok_btn");
			// Once the dialog closes, the menu's name text shows the new name.
			Assert.Equal("Racer", Text("S_1_2/s12_name_dtext"));
			NoFaults();
		}
	}

	[Fact]
	public void RenameRejectsEmptyLongOrFailedNames()
	{
		using (var game = ToSetting())
		{
			Press(game, "s12_name_change_btn");
			var errors = new[] { "S_2_1/s21_jp_error_text", "S_2_1/s21_jp_error_text2" };
			foreach (var bad in new[] { "", "ThirteenChars" })
			{
				TypeName(game, bad);
				Press(game, "s21_ok_btn");
				// The empty name shows s21_jp_error_text2 and the long name shows
				// s21_jp_error_text. Single also shows that only one of the two is visible at a
				// time.
				Assert.Equal(bad == "" ? errors[1] : errors[0], errors.Single(Shows));
			}
			Assert.Equal("Rider", User.Name);

			// The service can't be reached: the error text shows and OK is offered again.
			int port = Game.Server.Port;
			Game.Server.Stop();
			try
			{
				TypeName(game, "Racer");
				Press(game, "s21_ok_btn");
				game.Run(1f);
				Assert.Equal(errors[1], errors.Single(Shows));
				Assert.True(Shows("S_2_1/s21_ok_btn"));
				Assert.Equal("Rider", User.Name);
			}
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }

			// Once it answers again, its refusal (of a player it doesn't know) shows the same text;
			// nothing is kept.
			User.GUID = "unknown";
			Press(game, "s21_ok_btn");
			game.Run(1f);
			Assert.Equal(errors[1], errors.Single(Shows));
			Assert.Equal("Rider", User.Name);
			NoFaults();
		}
	}

	[Fact]
	public void LinkingFacebookOrTwitterSetsTheFlagAvatarAndCar()
	{
		using (var game = ToSetting())
		{
			Assert.False(User.IsAvailableCar(1));
			Press(game, "s12_facebook_act_btn");
			// In these tests flag 1 follows the Facebook link and flag 2 the Twitter link. Linking
			// Facebook also makes car 1 available.
			game.RunUntil(() => User.SNSSetFlag == 1, 5f);
			game.Run(1f);
			Assert.True(User.IsAvailableCar(1));
			Assert.Contains("/fv2/icon/facebook/", User.IconUrl);
			Assert.NotNull(Profile(game)["fb_id"]);
			Assert.True(Shows("S_1_2/s12_facebook_no_act_btn"));
			Assert.False(Shows("S_1_2/s12_facebook_act_btn"));
			// The icon is fetched at size 184 and compared byte for byte with the avatar texture's
			// encoded bytes, so the menu must have loaded exactly that image.
			var icon = new WWW(User.IconUrl + "?size=184");
			game.RunUntil(() => icon.isDone);
			Assert.Equal(icon.bytes, (Avatar().renderer.material.mainTexture as Texture2D).EncodedBytes);

			Press(game, "s12_twitter_act_btn");
			game.RunUntil(() => User.SNSSetFlag == 2, 5f);
			game.Run(1f);
			Assert.Contains("/fv2/icon/twitter/", User.IconUrl);
			Assert.NotNull(Profile(game)["tw_id"]);
			Assert.True(Shows("S_1_2/s12_twitter_no_act_btn"));
			// After Twitter is linked, the Facebook button returns to its act state.
			Assert.True(Shows("S_1_2/s12_facebook_act_btn"));
			NoFaults();
		}
	}

	[Fact]
	public void ARefusedLinkShowsTheErrorDialog()
	{
		using (var game = ToSetting())
		{
			// A service that doesn't know the player refuses the link.
			User.GUID = "unknown";
			Press(game, "s12_twitter_act_btn");
			game.Run(1f);
			Assert.True(Shows("E_1/e1_ok_btn"));
			// The refusal leaves the flag, the car and the button state as they were.
			Assert.Equal(0, User.SNSSetFlag);
			Assert.False(User.IsAvailableCar(1));
			Press(game, "e1_ok_btn");
			Assert.True(Shows("S_1_2/s12_twitter_act_btn"));
			NoFaults();
		}
	}

	[Fact]
	public void ProfileFillsIdAndAvatarAtTheMenusStart()
	{
		// The account gets another avatar on the service (linked elsewhere) and the save has
		// no avatar URL: the next start's profile brings the URL, and the avatar is loaded from it.
		using (var game = ToSetting(g => {
			Post(g, UniShare.OpenPlatformBase.FACEBOOK_SET, "token=elsewhere");
			Post(g, UniShare.OpenPlatformBase.SET_ICON, "kind=facebook");
			User.IconUrl = null;
			// Saving slot 0 before Restart makes the cleared URL part of what the next start
			// loads.
			GameManager.I.SaveGameSaveData(0);
			Restart(g);
		}))
		{
			// The URL ends in the user id with .png, which ties the fetched profile to this
			// player.
			Assert.Contains("/fv2/icon/facebook/" + User.UserID + ".png", User.IconUrl);
			Assert.Equal(Convert.ToInt32(Profile(game)["id"]), User.UserID);
			Assert.Equal("Rider", Text("S_1_2/s12_name_dtext"));
			var icon = new WWW(User.IconUrl + "?size=184");
			game.RunUntil(() => icon.isDone);
			Assert.Equal(icon.bytes, (Avatar().renderer.material.mainTexture as Texture2D).EncodedBytes);
			NoFaults();
		}
	}

	[Fact]
	public void PassCodeAndQrCodeCarryTheUser()
	{
		using (var game = ToSetting())
		{
			var barcode = GameObject.Find("Barcode").renderer;
			Assert.False(barcode.enabled);
			Press(game, "s12_experience_btn");
			var code = Text("S_4/s4_passcode_dtext");
			// The pass code is the user id written as three digits, a hyphen and four digits, so
			// 123-4567 stands for id 1234567.
			Assert.Matches(@"^\d{3}-\d{4}$", code);
			Assert.Equal(User.UserID, int.Parse(code.Replace("-", "")));
			Assert.True(barcode.enabled);
			var shown = (Texture2D)barcode.material.mainTexture;
			// The shown QR image must match, pixel for pixel, a fresh encoding of JSON holding the
			// name Rider and the user id.
			var expected = new QRCode.Codec.QRCodeEncoder().Encode("{\"name\":\"Rider\",\"id\":" + User.UserID + "}");
			Assert.Equal(expected.GetPixels(), shown.GetPixels());
			Press(game, "s4_cancel_btn");
			Assert.False(barcode.enabled);
			NoFaults();
		}
	}

	[Fact]
	public void EnoughTapsOrShakesGrantTheBonusCars()
	{
		using (var game = ToSetting())
		{
			// Taps grant car 27 and shakes grant car 29. Both must be locked at the start.
			Assert.False(User.IsAvailableCar(27) || User.IsAvailableCar(29));
			// The check before each tap means the car may appear only after the thirtieth tap,
			// never earlier.
			for (int i = 0; i < 30; i++)
			{
				Assert.False(User.IsAvailableCar(27));
				Host.Command("tap 100 100");
				Host.Command("wait 0.15");
			}
			Assert.True(User.IsAvailableCar(27));

			// The 108 tilts alternate between two y values, 54 of each. The car must still be
			// locked before each tilt and appear only after the last one plus a further step of
			// game time.
			for (int i = 0; i < 108; i++)
			{
				Assert.False(User.IsAvailableCar(29));
				Host.Command(i % 2 == 0 ? "tilt 0 -1.5 -0.8" : "tilt 0 -0.5 -0.8");
				Host.Command("wait 0.15");
			}
			game.Run(0.15f);
			Assert.True(User.IsAvailableCar(29));
			NoFaults();
		}
	}
}
