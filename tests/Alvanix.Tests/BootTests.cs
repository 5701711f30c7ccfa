/*
 * Boots the game from the Loading level and checks that GameManager has built its parts, then
 * tests the slot-0 save file. A saved file is a body framed by 16 bytes at each end: the first
 * half of the body's SHA-256 hash in front, and the second half reversed at the back. The player
 * name must not appear in the bytes read as Latin-1. A second save leaves a .bak copy. Loading
 * restores the saved values, or reads the backup when the main file has been deleted.
 */
using System.IO;
using System.Linq;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void StartBuildsEachPartAndRunsFrames()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(1f);
			var gm = GameManager.I;
			Assert.Equal("GameManager", gm.gameObject.name);
			Assert.NotNull(gm.GameData);
			Assert.NotNull(gm.AppendFileManager);
			Assert.NotNull(gm.SoundManager);
			Assert.NotNull(gm.Fade);
			Assert.NotNull(gm.MissionManager);
			Assert.NotNull(gm.Font);
			Assert.NotNull(gm.MirarixInput);
			Assert.NotNull(rSoundManager.I);
			Assert.Equal(2, gm.GetComponentsInChildren<UILoaderSwf>(true).Length);
			Assert.Equal(1136f, rGraphics.I.TargetScreenSize.x);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void SaveWritesFramedEncryptedFileAndLoadReadsItBack()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			var gm = GameManager.I;
			string file = Path.Combine(Application.persistentDataPath, "Main0.sav");
			// Slot 0 is expected to hold no save yet in this run, so loading it returns false.
			Assert.False(gm.LoadGameSaveData(0));

			gm.GameData.User.Name = "Rider";
			gm.GameData.User.TotalScore = 1234;
			gm.GameData.User.GetCar(3);
			gm.GameData.Option.Bgm = false;
			gm.GameData.System.AppendFileVersion = "7";
			Assert.True(gm.SaveGameSaveData(0));
			byte[] first = File.ReadAllBytes(file);
			// The body is everything between the 16-byte head and the 16-byte tail; for example, a
			// 100-byte file gives 68 body bytes starting at offset 16.
			byte[] body = first.Skip(16).Take(first.Length - 32).ToArray();
			byte[] hash = System.Security.Cryptography.SHA256.HashData(body);
			Assert.Equal(hash.Take(16), first.Take(16));
			// The tail holds the hash's last 16 bytes in reverse order, so they are reversed here
			// before comparing.
			Assert.Equal(hash.Skip(16).Reverse(), first.Skip(first.Length - 16));
			Assert.DoesNotContain("Rider", System.Text.Encoding.Latin1.GetString(first));
			// Saving over an existing Main0.sav is what the .bak check follows.
			Assert.True(gm.SaveGameSaveData(0));
			Assert.True(File.Exists(file + ".bak"));

			gm.GameData.User.Name = "Other";
			gm.GameData.User.TotalScore = 0;
			gm.GameData.Option.Bgm = true;
			gm.GameData.System.AppendFileVersion = "0";
			Assert.True(gm.LoadGameSaveData(0));
			Assert.Equal("Rider", gm.GameData.User.Name);
			Assert.Equal(1234, gm.GameData.User.TotalScore);
			Assert.True(gm.GameData.User.IsAvailableCar(3));
			Assert.False(gm.GameData.Option.Bgm);
			Assert.Equal("7", gm.GameData.System.AppendFileVersion);
		}
	}

	[Fact]
	public void LoadFallsBackToBackupWhenTheFileIsGone()
	{
		using (var game = new Game("Loading"))
		{
			game.Run(0.1f);
			var gm = GameManager.I;
			gm.GameData.User.Name = "Kept";
			gm.SaveGameSaveData(0);
			// Two saves, so that a .bak exists before the main file is deleted below.
			gm.SaveGameSaveData(0);
			File.Delete(Path.Combine(Application.persistentDataPath, "Main0.sav"));
			gm.GameData.User.Name = "";
			Assert.True(gm.LoadGameSaveData(0));
			Assert.Equal("Kept", gm.GameData.User.Name);
		}
	}
}
