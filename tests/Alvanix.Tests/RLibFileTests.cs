/*
 * Tests rLib's file, sound, archive, serializer, encryption and save/load parts against real
 * files. Each instance boots, points Resources at a fresh GUID-named temporary folder and writes
 * three one-byte sound files there. Dispose resets the engine and deletes that folder and the data
 * root. FakeFile lets a test choose when a file turns ready, so loading that finishes at once and
 * loading that finishes on a later frame are both covered. The save tests go through the main file
 * and its .bak.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

public class RLibFileTests : IDisposable
{
	readonly string _res = Path.Combine(Path.GetTempPath(), "rlib-res-" + Guid.NewGuid().ToString("N"));

	public RLibFileTests()
	{
		RLib.Boot();
		Application.ResourcesPath = _res;
		foreach (var f in new[] { "Sound/bgm1.wav", "Sound/bgm2.wav", "Sound/se.wav" }) Put(Path.Combine(_res, f), new byte[] { 1 });
	}

	public void Dispose()
	{
		Engine.Reset();
		// A folder that is missing throws DirectoryNotFoundException, which is an IOException, so
		// cleanup can't fail the test.
		try { Directory.Delete(_res, true); Directory.Delete(Application.DataRoot, true); } catch (IOException) { }
	}

	static string Put(string path, byte[] bytes)
	{
		// Returns the path so it can be passed straight on to ConvertURL or the file APIs.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
		return path;
	}

	/// <summary>A file the caller supplies through rIFile, ready when it says so.</summary>
	class FakeFile : rIFile
	{
		public bool IsReady { get; set; }
		public bool IsReading { get { return !IsReady; } }
		public bool Error { get { return false; } }
		public rDataBuffer Buffer { get; set; }
		public AudioClip AudioClip { get; set; }
		public bool ReadAll() { return true; }
	}

	static AudioSource SourceOf(rISound s)
	{
		// Single also checks that exactly one source on the default object plays this clip.
		return rSoundManager.I.DefaultAudioSource.GetComponents<AudioSource>().Single(a => a.clip == s.Clip);
	}

	[Fact]
	public void BgmPlaysPausesResumesAndStopsWithTheMasterVolume()
	{
		var m = rSoundManager.I;
		var bgm = m.LoadAndPlayBGM(new rFile("Sound/bgm1"), false);
		Assert.True(bgm.IsPlaying);
		// Changing the master volume while the BGM plays reaches its source at once.
		m.MasterVolumeBgm = 0.5f;
		Assert.Equal(0.5f, SourceOf(bgm).volume);
		m.Pause(bgm);
		Assert.False(bgm.IsPlaying);
		m.Resume(bgm);
		Assert.True(bgm.IsPlaying);
		m.Stop(bgm);
		Assert.False(bgm.IsPlaying);
		Assert.Null(m.CurrentBgm);
	}

	[Fact]
	public void OneBgmAtATimeAndSeTakesTheSeMasterVolume()
	{
		var m = rSoundManager.I;
		var first = m.LoadAndPlayBGM(new rFile("Sound/bgm1"), false);
		var second = m.LoadAndPlayBGM(new rFile("Sound/bgm2"), false);
		// Starting the second BGM stops the first. Stopping the first afterwards leaves the second
		// playing.
		Assert.False(first.IsPlaying);
		Assert.True(m.IsPlayBGM(second));
		m.Stop(first);
		Assert.True(second.IsPlaying);
		m.MasterVolumeSE = 0.25f;
		var se = m.LoadAndPlaySE(new rFile("Sound/se"), false);
		Assert.True(se.IsPlaying);
		Assert.Equal(0.25f, SourceOf(se).volume);
		// A name with no resource yields no sound instead of throwing.
		Assert.Null(m.LoadAndPlaySE(new rFile("Sound/none"), false));
	}

	/// <summary>Load and LoadAndPlay take a file that is ready at once or later (finished by the manager's Update); the play flag is kept.</summary>
	[Theory]
	[InlineData(false, true, true)]
	[InlineData(false, true, false)]
	[InlineData(true, false, false)]
	public void SoundLoadsFromAFileReadyNowOrLater(bool bgm, bool play, bool readyAtOnce)
	{
		var m = rSoundManager.I;
		var file = new FakeFile { IsReady = readyAtOnce, AudioClip = new AudioClip() };
		rISound s = bgm ? (rISound)m.LoadBGM(file, play) : m.LoadSE(file, play);
		// The first frame sees the file still loading in the "later" cases; the second frame,
		// after it turns ready, lets the manager's Update finish the sound.
		RLib.Frame();
		file.IsReady = true;
		RLib.Frame();
		Assert.True(s.IsReady);
		Assert.Same(file.AudioClip, s.Clip);
		Assert.Equal(play, s.IsPlaying);
	}

	/// <summary>Samples are little-endian floats read from the buffer's slice only; the caller's bytes stay as they were.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SoundLoadsSamplesFromADataBufferSlice(bool bgm)
	{
		// Four filler bytes, 0.5f, −0.25f, then four more filler bytes. The slice (offset 4,
		// length 8) covers only the two floats.
		var bytes = new byte[] { 9, 9, 9, 9 }.Concat(BitConverter.GetBytes(0.5f)).Concat(BitConverter.GetBytes(-0.25f)).Concat(new byte[] { 9, 9, 9, 9 }).ToArray();
		var copy = (byte[])bytes.Clone();
		var slice = new rDataBuffer(bytes, 4, 8);
		rISound s = bgm ? (rISound)new rBgmSound(slice) : new rSeSound(slice);
		var data = new float[2];
		s.Clip.GetData(data, 0);
		Assert.Equal(new[] { 0.5f, -0.25f }, data);
		Assert.Equal(copy, bytes);
	}

	static byte[] Archive(bool comz, params byte[][] files)
	{
		var ms = new MemoryStream();
		rBindFile.WriteHeader(ms, files);
		foreach (var f in files) ms.Write(f, 0, f.Length);
		if (!comz) return ms.ToArray();
		var z = new MemoryStream();
		z.Write(Encoding.ASCII.GetBytes(rBindFile.ZIP_SIGNATURE), 0, 4);
		// Disposing the DeflateStream writes its final block. leaveOpen keeps z usable for
		// ToArray.
		using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(ms.ToArray(), 0, (int)ms.Length);
		return z.ToArray();
	}

	/// <summary>BIND and COMZ archives read alike from a URL, from bytes and from a stream; entries can be cut by offset and size.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BindAndComzEntriesReadFromUrlBytesAndStream(bool comz)
	{
		byte[] a = { 1, 2 }, b = { 3, 4, 5, 6 }, c = { 7 };
		var bytes = Archive(comz, a, b, c);
		var file = new rBindFile(rFile.ConvertURL(Put(Path.Combine(Application.DataRoot, "arc.bin"), bytes)));
		Assert.True(file.ReadAllWait());
		Assert.Equal(3, file.FileNum);
		Assert.Equal(c, file.GetFile(2).bytes);
		// Entry 1 is {3, 4, 5, 6}: offset 1 and size 2 give {4, 5}, and size −1 reads to the end
		// of the entry.
		Assert.Equal(new byte[] { 4, 5 }, rBindFile.GetFile(bytes, 1, 1, 2).bytes);
		Assert.Equal(new byte[] { 4, 5 }, rBindFile.GetFile(new MemoryStream(bytes), 1, 1, 2).bytes);
		Assert.Equal(new byte[] { 4, 5, 6 }, rBindFile.GetFile(bytes, 1, 1, -1).bytes);
		Assert.Equal(new byte[] { 4, 5, 6 }, rBindFile.GetFile(new MemoryStream(bytes), 1, 1, -1).bytes);
		Assert.Equal(a, rBindFile.GetFile(new MemoryStream(bytes), 0).bytes);
	}

	[Fact]
	public void PlainDataIsFileZeroToTheEnd()
	{
		var bytes = new byte[] { 1, 2, 3, 4, 5 };
		Assert.Equal(bytes, rBindFile.GetFile(bytes, 0).bytes);
		Assert.Equal(bytes, rBindFile.GetFile(new MemoryStream(bytes), 0).bytes);
		// Data without an archive header counts as one entry, so offset 2 to the end is {3, 4, 5}
		// and entry 1 does not exist.
		Assert.Equal(new byte[] { 3, 4, 5 }, rBindFile.GetFile(bytes, 0, 2, -1).bytes);
		Assert.Null(rBindFile.GetFile(bytes, 1));
	}

	/// <summary>Names without a scheme load from Resources, URLs through WWW; streaming assets are reached by their URL.</summary>
	[Fact]
	public void FileOpensResourcesAndUrls()
	{
		var res = new rFile("Sound/se");
		// A resource name loads at once; a missing one is an error that is neither ready nor still
		// reading.
		Assert.True(res.IsReady && !res.Error && !res.IsReading);
		Assert.NotNull(res.AudioClip);
		var missing = new rFile("Sound/none");
		Assert.True(missing.Error);
		Assert.False(missing.IsReady || missing.IsReading);
		Put(Path.Combine(Application.streamingAssetsPath, "d.txt"), Encoding.UTF8.GetBytes("abc"));
		var url = new rFile(rFile.GetStreamingFileURL("d.txt"), true);
		Assert.True(url.ReadAllWait());
		Assert.Equal("abc", url.Text);
		Assert.Equal(Encoding.UTF8.GetBytes("abc"), url.Buffer.bytes);
		// Close releases the buffer.
		url.Close();
		Assert.Null(url.Buffer);
		var streamed = new rFile();
		Assert.True(streamed.OpenStreamingAsset("d.txt") && streamed.ReadAllWait());
		Assert.Equal("abc", streamed.Text);
	}

	[Fact]
	public void ReadWaitFromAPositionStopsAtTheEndOfTheData()
	{
		var file = new rFile(rFile.ConvertURL(Put(Path.Combine(Application.DataRoot, "r.bin"), new byte[] { 1, 2, 3, 4, 5 })));
		var buf = new byte[5];
		// Asking for 5 bytes from position 2 of a 5-byte file gets 3 bytes, and the rest of buf
		// stays zero.
		Assert.Equal(3, file.ReadWait(buf, 2, 5));
		Assert.Equal(new byte[] { 3, 4, 5, 0, 0 }, buf);
	}

	[Fact]
	public void FileManagerCallsBackOnceTheFileIsRead()
	{
		rFileManager.CreateInstance();
		var m = rFileManager.I;
		var file = new FakeFile { Buffer = new byte[] { 1 } };
		rDataBuffer got = null;
		Assert.True(m.Regist(file, d => got = d));
		Assert.True(m.IsReadingFile(file));
		Assert.False(m.IsReadingFile(new FakeFile()));
		RLib.Frame();
		// The callback waits while the file is not ready.
		Assert.Null(got);
		file.IsReady = true;
		RLib.Frame();
		Assert.Same(file.Buffer, got);
		Assert.False(m.IsReading);
		// A file whose callback already ran is not taken again, and the new callback never fires.
		Assert.False(m.Regist(file, d => got = null));
		Assert.Null(got);
		rFileManager.DestroyInstance();
	}
	/// <summary>Save data written field by field as GameData does.</summary>
	public class Profile : rISerializable
	{
		public short Version { get; set; }
		public string Name;
		public int Score;
		public long Time;
		public int[] Scores;
		public bool[] Flags;
		public byte[] Token;
		public string[] Tags;
		public void Serialize(Stream dst)
		{
			rSerializer.Serialize(dst, this);
			rSerializer.Serialize(dst, Name);
			rSerializer.Serialize(dst, Score);
			rSerializer.Serialize(dst, Time);
			rSerializer.Serialize(dst, Scores);
			rSerializer.Serialize(dst, Flags);
			rSerializer.Serialize(dst, Token);
			rSerializer.Serialize(dst, Tags);
		}
		public void Deserialize(Stream src)
		{
			rSerializer.Deserialize(src, this);
			Name = rSerializer.DeserializeString(src);
			Score = rSerializer.DeserializeInt32(src);
			Time = rSerializer.DeserializeLong(src);
			Scores = rSerializer.Deserialize(src, Scores);
			Flags = rSerializer.Deserialize(src, Flags);
			Token = rSerializer.Deserialize(src, Token);
			Tags = rSerializer.Deserialize(src, Tags);
		}
	}

	static byte[] Store(rISerializable p) { var ms = new MemoryStream(); p.Serialize(ms); return ms.ToArray(); }

	[Fact]
	public void SaveIsSerializedEncryptedFramedAndReadBack()
	{
		// The values cover a time beyond 32 bits, non-ASCII text, a bool array longer than eight
		// and a string array holding a null.
		var p = new Profile { Version = 3, Name = "アルヴァ", Score = 12345, Time = 1L << 40, Scores = new[] { 1, -2 }, Flags = new[] { true, false, true, true, false, false, false, false, true }, Token = new byte[] { 7, 8 }, Tags = new[] { "a", null, "c" } };
		Assert.True(rSaveLoad.Save("Main0.sav", rEncryption.Encrypt(Store(p), "psd")));
		byte[] back;
		Assert.Equal(rSaveLoad.LoadState.Success, rSaveLoad.Load("Main0.sav", out back, true));
		// Arrays preset to other lengths show that the stored length decides what comes back.
		var q = new Profile { Scores = new int[5], Token = new byte[4] };
		// Decrypting from offset 0 reads the whole loaded buffer.
		q.Deserialize(new MemoryStream(rEncryption.Decrypt(back, 0, "psd")));
		Assert.Equal(new object[] { p.Version, p.Name, p.Score, p.Time }, new object[] { q.Version, q.Name, q.Score, q.Time });
		Assert.Equal(p.Scores, q.Scores);
		Assert.Equal(p.Flags, q.Flags);
		Assert.Equal(p.Token, q.Token);
		Assert.Equal(p.Tags, q.Tags);
	}

	/// <summary>Null strings stay null; null arrays come back empty, bool[] included; a list keeps its null items.</summary>
	[Fact]
	public void SerializerTakesNullsAndLists()
	{
		var q = new Profile();
		q.Deserialize(new MemoryStream(Store(new Profile())));
		Assert.Null(q.Name);
		Assert.Empty(q.Flags);
		Assert.Empty(q.Tags);
		var ms = new MemoryStream();
		// A Profile array with a null item.
		rSerializer.Serialize(ms, new[] { new Profile { Name = "x" }, null });
		ms.Position = 0;
		var list = rSerializer.Deserialize<Profile>(ms).ToList();
		Assert.Equal("x", list[0].Name);
		Assert.Null(list[1]);
	}

	/// <summary>A string cut off by the end of the stream ends there instead of hanging the load.</summary>
	[Theory]
	[InlineData("ToUTF8", "ab")]
	[InlineData("ToUTF8ByPos", "ab\0")]
	[InlineData("DeserializeString", null)]
	public void TruncatedStringEndsAtTheEndOfTheStream(string read, string expected)
	{
		var s = new MemoryStream();
		if (read == "ToUTF8ByPos") s.Write(new byte[16], 0, 16);
		if (read != "DeserializeString") s.Write(new byte[] { (byte)'a', (byte)'b' }, 0, 2);
		s.Position = 0;
		string got = "unread";
		// Runs on a task with a 2 s limit, so a read that never ends fails the test instead of
		// blocking the run.
		var task = System.Threading.Tasks.Task.Run(() => got = read == "ToUTF8" ? rBytesConverter.ToUTF8(s) : read == "ToUTF8ByPos" ? rBytesConverter.ToUTF8ByPos(s) : rSerializer.DeserializeString(s));
		Assert.True(task.Wait(2000), "the read hangs");
		Assert.Equal(expected, got);
	}

	[Fact]
	public void EncryptionNeedsTheSamePasswordAndTakesAnOffset()
	{
		var enc = rEncryption.Encrypt(Encoding.UTF8.GetBytes("save data"), "device-1");
		// Offset 2 skips the two prefix bytes.
		Assert.Equal("save data", Encoding.UTF8.GetString(rEncryption.Decrypt(new byte[] { 0, 0 }.Concat(enc).ToArray(), 2, "device-1")));
		// The wrong password throws a CryptographicException or one of its subclasses.
		Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => rEncryption.Decrypt(enc, "device-2"));
	}

	/// <summary>The previous save is kept as .bak and read when the save is missing, empty, cut short or (hash checked) tampered; a discarded save is gone with its .bak.</summary>
	[Theory]
	[InlineData("none", true, rSaveLoad.LoadState.Success, 2)]
	[InlineData("deleted", true, rSaveLoad.LoadState.LoadBackup, 1)]
	[InlineData("emptied", true, rSaveLoad.LoadState.LoadBackup, 1)]
	[InlineData("truncated", false, rSaveLoad.LoadState.LoadBackup, 1)]
	[InlineData("tampered", true, rSaveLoad.LoadState.LoadBackup, 1)]
	[InlineData("tampered", false, rSaveLoad.LoadState.Success, 99)]
	[InlineData("all", true, rSaveLoad.LoadState.Fail, 0)]
	[InlineData("discarded", true, rSaveLoad.LoadState.Fail, 0)]
	public void SaveFallsBackToTheBackup(string damage, bool checkHash, rSaveLoad.LoadState state, byte data)
	{
		string path = rFile.GetDocumentFilePath() + "Main0.sav";
		rSaveLoad.Save("Main0.sav", new byte[] { 1, 1 });
		// The first save {1, 1} is kept as .bak and {2, 2} becomes the main file.
		rSaveLoad.Save("Main0.sav", new byte[] { 2, 2 });
		if (damage == "deleted" || damage == "all") File.Delete(path);
		if (damage == "all") File.Delete(path + ".bak");
		if (damage == "emptied") File.WriteAllBytes(path, new byte[0]);
		// The tampered row without a hash check reads 99 back, so byte 16 of the file holds the
		// first data byte.
		if (damage == "tampered") { var b = File.ReadAllBytes(path); b[16] = 99; File.WriteAllBytes(path, b); }
		// A file cut to 10 bytes falls back to the backup even with the hash check off.
		if (damage == "truncated") File.WriteAllBytes(path, File.ReadAllBytes(path).Take(10).ToArray());
		if (damage == "discarded") Assert.True(new rSaveLoad().Discard("Main0.sav"));
		byte[] back;
		Assert.Equal(state, rSaveLoad.Load("Main0.sav", out back, checkHash));
		// A failed load returns no data, and that is counted as 0.
		Assert.Equal(data, back == null ? (byte)0 : back[0]);
	}

	public class Settings : rISaveData { public int Volume; public string Name; }

	[Fact]
	public void XmlSaveKeepsABackupForAMissingOrEmptyFile()
	{
		var io = new rSaveLoadXml<Settings>();
		Assert.True(io.Save("opt.xml", new Settings { Volume = 1, Name = "one" }));
		Assert.True(io.Save("opt.xml", new Settings { Volume = 2, Name = "two" }));
		Assert.Equal("two", io.Load("opt.xml").Name);
		string path = rFile.GetDocumentFilePath() + "opt.xml";
		File.WriteAllBytes(path, new byte[0]);
		// An empty main file gives the first save, kept as backup.
		Assert.Equal(1, io.Load("opt.xml").Volume);
		File.Delete(path);
		Assert.Equal("one", io.Load("opt.xml").Name);
		// A file never saved loads as null.
		Assert.Null(io.Load("none.xml"));
	}

	/// <summary>A discarded file loads as nothing; a corrupt file gives the backup and can be saved over.</summary>
	[Fact]
	public void XmlLoadReadsNoneAfterDiscardAndTheBackupOfACorruptFile()
	{
		var io = new rSaveLoadXml<Settings>();
		for (int i = 0; i < 2; i++)
		{
			io.Save("opt.xml", new Settings { Name = "one" });
			io.Save("opt.xml", new Settings { Name = "two" });
			// After the discard nothing loads. The second pass shows that saving works again
			// afterwards.
			if (i == 0) { Assert.True(io.Discard("opt.xml")); Assert.Null(io.Load("opt.xml")); }
		}
		// Cut-off XML that can't be parsed.
		File.WriteAllText(rFile.GetDocumentFilePath() + "opt.xml", "<Settings><Na");
		Assert.Equal("one", io.Load("opt.xml").Name);
		Assert.True(io.Save("opt.xml", new Settings { Name = "three" }));
		Assert.Equal("three", io.Load("opt.xml").Name);
	}
}
