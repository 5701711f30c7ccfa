/*
 * Reads and writes a bind archive. It holds a "BIND" signature, an int32 entry count, one 8-byte
 * (start, size) record per entry, and then the entry bytes. A "COMZ" signature instead marks
 * everything after those four bytes as a deflate-compressed BIND image. An instance reads the
 * archive through rFile, unpacks it once under a lock and serves entries from the loaded bytes,
 * while the static GetFile overloads pull one entry from a byte array or a stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

using UnityEngine;


namespace Alvanix.rLib
{
	public class rBindFile : rFile
	{
		public const string BIND_SIGNATURE = "BIND";
		public const string ZIP_SIGNATURE  = "COMZ";
		public const int HEADER_SIZE = 8;
		public const int FILED_DATA_SIZE = 8;

		/// <summary>
		/// _decompress records that Decompress ran before any buffer existed, so ReadAll then hands
		/// the file to rFileManager; _decompressed limits unpacking to a single pass.
		/// </summary>
		bool _decompress;
		bool _decompressed;
		object _lock = new object();

		public byte[] Signature { get; private set; }
		public int FileNum { get; private set; }

		public rBindFile(){}
		public rBindFile(string name) : base(name){}
		public rBindFile(string name, bool async) : base(name, async){}


		public override bool ReadAll()
		{
			bool res = base.ReadAll();
			if(_decompress)
			{
				rFileManager.I.Regist(this);
			}
			return res;
		}

		public override bool ReadAllWait()
		{
			bool res = false;
			try{
				res = base.ReadAllWait();
				// A COMZ file is unpacked first; the file count sits right after the 4-byte BIND
				// signature.
				Decompress();
				FileNum = BitConverter.ToInt32(Buffer.Buffer, Buffer.Start + 4);
			}
			catch(Exception)
			{
				//何もしない
			}
			// Exceptions from unpacking or from reading the count are swallowed, so the result
			// reflects only the wait itself.
			return res;
		}

		public bool Decompress()
		{
			if(this.Buffer == null)
			{
				_decompress = true;
				return true;
			}

			lock(_lock)
			{
				if(!_decompressed)
				{
					byte[] sig = new byte[4];
					// The signature is checked on the raw downloaded bytes, while the compressed
					// slice comes from _fileBuffer, which the Buffer getter above has filled from
					// those same bytes.
					Array.Copy(Bytes, sig, 4);
					string signature_str = Encoding.ASCII.GetString(sig);
					if(signature_str.Equals(ZIP_SIGNATURE))
					{
						_fileBuffer = Decompress(_fileBuffer.Buffer, _fileBuffer.Start + 4, _fileBuffer.Length - 4);
					}
					_decompressed = true;
				}
			}
			return true;
		}

		/// <summary>
		/// Inflates a raw deflate stream from the slice starting at pos with length size, copying 1
		/// KB chunks into a growing output until Read returns 0.
		/// </summary>
		public static byte[] Decompress(byte[] source, int pos, int size)
		{
			MemoryStream     compressed = new MemoryStream (source, pos, size);
			DeflateStream    inflater   = new DeflateStream(compressed, System.IO.Compression.CompressionMode.Decompress);
			MemoryStream     output     = new MemoryStream();
			byte[] buffer  = new byte[1024];
			int    length  = 0;
			while (0 < (length = inflater.Read (buffer, 0, buffer.Length)))
			{
				output.Write (buffer, 0, length);
			}
			return output.ToArray();
		}

		public rDataBuffer GetFile(int no)
		{
			if(this.Bytes != null)
			{
				return GetFile(Bytes, no);
			}
			return null;
		}

		public static rDataBuffer GetFile(byte[] source, int no)
		{
			return GetFile(source, no, 0, -1);
		}

		public static rDataBuffer GetFile(byte[] source, int no, int offset, int getsize)
		{
			byte[] sig = new byte[4];
			Array.Copy(source, sig, 4);
			string signature_str = Encoding.ASCII.GetString(sig);
			if(signature_str.Equals(ZIP_SIGNATURE))
			{
				// After inflating, the signature is read again, so a COMZ wrapper around a BIND
				// image falls through to the BIND branch.
				source = Decompress(source, 4, source.Length-4);
				Array.Copy(source, sig, 4);
				signature_str = Encoding.ASCII.GetString(sig);
			}

			if(signature_str.Equals(BIND_SIGNATURE))
			{
				// Example: entry 2 has its record at 8 + 8*2 = 24. If that record holds start 100
				// and size 50 and offset is 10, the slice begins at 110 and is 40 bytes long.
				int fileblock_pos = HEADER_SIZE + FILED_DATA_SIZE * no;
				int start         = BitConverter.ToInt32(source, fileblock_pos+0);
				int size          = BitConverter.ToInt32(source, fileblock_pos+4) - offset;

				// A getsize of 0 or more shortens the entry; -1 (the default) keeps the rest of it
				// after offset.
				if(0 <= getsize && getsize < size)
				{
					size = getsize;
				}
				return new rDataBuffer(source, start+offset, size);

			}
			else if(no == 0)
			{
				// A plain file is file 0; a getsize of -1 takes it to the end.
				return new rDataBuffer(source, offset, (0 <= getsize) ? getsize : source.Length - offset);
			}
			return null;
		}

		public static rDataBuffer GetFile(Stream source, int no)
		{
			return GetFile(source, no, 0, -1);
		}

		public static rDataBuffer GetFile(Stream source, int no, int offset, int getsize)
		{
			byte[] buf = new byte[HEADER_SIZE];

			// Locking the stream keeps the seek-then-read pairs of concurrent callers from
			// interleaving.
			lock(source)
			{
				source.Seek(0, SeekOrigin.Begin);
				source.Read(buf, 0, rBindFile.HEADER_SIZE);

				string signature_str = Encoding.ASCII.GetString(buf, 0, 4);
				if(signature_str.Equals(ZIP_SIGNATURE))
				{
					// The compressed body is the whole stream minus the four signature bytes.
					buf = new byte[source.Length-4];
					source.Seek(4, SeekOrigin.Begin);
					source.Read(buf, 0, buf.Length);
					return GetFile(Decompress(buf, 0, buf.Length), no, offset, getsize);
				}
				if(signature_str.Equals(BIND_SIGNATURE))
				{
					int fileblock_pos = HEADER_SIZE + FILED_DATA_SIZE * no;
					source.Seek(fileblock_pos, SeekOrigin.Begin);
					source.Read(buf, 0, FILED_DATA_SIZE);
					int start = BitConverter.ToInt32(buf, 0);
					int size  = BitConverter.ToInt32(buf, 4) - offset;
					if(0 <= getsize && getsize < size)
					{
						size = getsize;
					}

					byte[] entry = new byte[size];
					source.Seek(start + offset, SeekOrigin.Begin);
					source.Read(entry, 0, size);
					return entry;
				}
				else if(no == 0)
				{
					if(getsize < 0)
					{
						getsize = (int)source.Length - offset;
					}
					buf = new byte[getsize];
					source.Seek(offset, SeekOrigin.Begin);
					source.Read(buf, 0, getsize);
					return buf;
				}
			}
			return null;
		}

		/// <summary>
		/// ヘッダファイルの書き込み
		/// </summary>
		public static int WriteHeader(Stream s, byte[][] files)
		{
			s.Write(Encoding.ASCII.GetBytes(BIND_SIGNATURE), 0, 4);
			s.Write(BitConverter.GetBytes(files.Length), 0, 4);
			// Entry data begins right after the header and records. For example, files of 10 and
			// 20 bytes get starts 24 and 34, so the caller must write the file bodies after the
			// header in the same order.
			int start = HEADER_SIZE + files.Length * FILED_DATA_SIZE;
			foreach(byte[] file in files)
			{
				s.Write(BitConverter.GetBytes(start), 0, 4);
				s.Write(BitConverter.GetBytes(file.Length), 0, 4);
				start += file.Length;
			}
			// The returned header length equals the first entry's start.
			return HEADER_SIZE + files.Length * FILED_DATA_SIZE;
		}


	}
}
