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
		try { Directory.Delete(_res, true); Directory.Delete(Application.DataRoot, true); } catch (IOException) { }
	}

	static string Put(string path, byte[] bytes)
	{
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
		return rSoundManager.I.DefaultAudioSource.GetComponents<AudioSource>().Single(a => a.clip == s.Clip);
	}

	[Fact]
	public void BgmPlaysPausesResumesAndStopsWithTheMasterVolume()
	{
		var m = rSoundManager.I;
		var bgm = m.LoadAndPlayBGM(new rFile("Sound/bgm1"), false);
		Assert.True(bgm.IsPlaying);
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
		Assert.False(first.IsPlaying);
		Assert.True(m.IsPlayBGM(second));
		m.Stop(first);
		Assert.True(second.IsPlaying);
		m.MasterVolumeSE = 0.25f;
		var se = m.LoadAndPlaySE(new rFile("Sound/se"), false);
		Assert.True(se.IsPlaying);
		Assert.Equal(0.25f, SourceOf(se).volume);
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
		using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(ms.ToArray(), 0, (int)ms.Length);
		return z.ToArray();
	}

	[Fact]
	public void BindArchiveIsWrittenAndReadBackFromAUrl()
	{
		byte[] a = { 1, 2 }, b = { 3, 4, 5 }, c = { 6 };
		var file = new rBindFile(rFile.ConvertURL(Put(Path.Combine(Application.DataRoot, "arc.bind"), Archive(false, a, b, c))));
		Assert.True(file.ReadAllWait());
		Assert.Equal(3, file.FileNum);
		Assert.Equal(b, file.GetFile(1).bytes);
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
		Assert.Equal(new byte[] { 4, 5 }, rBindFile.GetFile(bytes, 1, 1, 2).bytes);
		Assert.Equal(new byte[] { 4, 5 }, rBindFile.GetFile(new MemoryStream(bytes), 1, 1, 2).bytes);
		Assert.Equal(a, rBindFile.GetFile(new MemoryStream(bytes), 0).bytes);
	}

	[Fact]
	public void PlainDataIsFileZeroToTheEnd()
	{
		var bytes = new byte[] { 1, 2, 3, 4, 5 };
		Assert.Equal(bytes, rBindFile.GetFile(bytes, 0).bytes);
		Assert.Equal(bytes, rBindFile.GetFile(new MemoryStream(bytes), 0).bytes);
		Assert.Equal(new byte[] { 3, 4, 5 }, rBindFile.GetFile(bytes, 0, 2, -1).bytes);
		Assert.Null(rBindFile.GetFile(bytes, 1));
	}

	/// <summary>Names without a scheme load from Resources, URLs through WWW; streaming assets are reached by their URL.</summary>
	[Fact]
	public void FileOpensResourcesAndUrls()
	{
		var res = new rFile("Sound/se");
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
		url.Close();
		Assert.Null(url.Buffer);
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
		Assert.Null(got);
		file.IsReady = true;
		RLib.Frame();
		Assert.Same(file.Buffer, got);
		Assert.False(m.IsReading);
		Assert.False(m.Regist(file, d => got = null));
		Assert.Null(got);
		rFileManager.DestroyInstance();
	}
}
