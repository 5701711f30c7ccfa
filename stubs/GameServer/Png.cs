// Stand-in for the game's web service: player icons, as 1x1 PNG images.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// Builds a 1x1 truecolour PNG from rgb's low 24 bits; Chunk writes each chunk as length, type,
	/// data, then a CRC-32 over type and data.
	/// </summary>
	static class Png
	{
		public static byte[] OnePixel(int rgb)
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			// 1x1, 8 bits, truecolour, no interlace
			Chunk(ms, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
			var raw = new byte[] { 0, (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb };
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			head[0] = (byte)(data.Length >> 24); head[1] = (byte)(data.Length >> 16); head[2] = (byte)(data.Length >> 8); head[3] = (byte)data.Length;
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; ++i)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; ++k) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}
}
