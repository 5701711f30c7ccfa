/*
 * Writes and reads a compact binary format on streams: fixed-width numbers in BitConverter's
 * machine byte order, zero-terminated UTF-8 strings, arrays prefixed by a 2-byte count, and lists
 * of items each preceded by a 1-byte presence flag. Each Serialize overload has a matching reader
 * built on rBytesConverter's stream methods. The reader must be called in the same order and with
 * the same types, since nothing in the stream names a field. The rISerializable overloads carry
 * only the object's 2-byte Version, and the object's own Serialize and Deserialize write the rest.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Alvanix.rLib {
	public class rSerializer  {
		public rSerializer() {}

		public static void Serialize( Stream dest, rISerializable s ) {
			dest.Write( BitConverter.GetBytes( s.Version ), 0, 2 );
		}

		public static void Serialize( Stream dest, string s ) {
			// A null string is written as just the terminator, the same bytes as an empty string;
			// DeserializeString turns both back into null.
			if( s == null ) {
				dest.WriteByte( (byte)0 );
				return;
			}
			byte[] bstr = System.Text.Encoding.UTF8.GetBytes( s );
			// The reader stops at the first zero byte, so a string that contains a zero character
			// comes back cut short.
			dest.Write( bstr, 0, bstr.Length );
			dest.WriteByte( (byte)0 );
		}

		public static void Serialize( Stream dest, int v ) {
			dest.Write( BitConverter.GetBytes( v ), 0, 4 );
		}

		public static void Serialize( Stream dest, long v ) {
			dest.Write( BitConverter.GetBytes( v ), 0, 8 );
		}

		public static void Serialize( Stream dest, short v ) {
			dest.Write( BitConverter.GetBytes( v ), 0, 2 );
		}

		public static void Serialize( Stream dest, byte v ) {
			dest.WriteByte( v );
		}

		public static void Serialize( Stream dest, uint v ) {
			dest.Write( BitConverter.GetBytes( v ), 0, 4 );
		}

		public static void Serialize( Stream dest, ushort v ) {
			dest.Write( BitConverter.GetBytes( v ), 0, 2 );
		}

		public static void Serialize( Stream dest, sbyte v ) {
			dest.WriteByte( (byte)v );
		}

		public static void Serialize( Stream dest, bool v ) {
			dest.WriteByte( (byte)(v ? 1 : 0) );
		}

		public static void Serialize<T>( Stream dest, IEnumerable<T> list ) where T : rISerializable {
			short length = 0;
			if( list != null ) {
				// Counts are stored in 2 bytes, so a list must stay within short's range for the
				// reader to get the right count.
				length = (short)list.Count();
			}

			dest.Write( BitConverter.GetBytes( length ), 0, 2 );

			if( list != null ) {
				foreach( rISerializable s in list ) {
					if ( s != null ) {
						// Each item is preceded by 1 if present or 0 if null; the list readers
						// yield default(T) for a 0 and read nothing more for that item.
						dest.WriteByte( (byte)1 );
						s.Serialize( dest );
					} else {
						dest.WriteByte( (byte)0 );
					}
				}
			}
		}

		public static void Serialize( Stream dest, int[] list ) {
			Serialize( dest, list, ( list != null ) ? list.Length : 0 );
		}
		/// <summary>
		/// length lets a caller write only the first elements of the array. Only the first 2 bytes
		/// of the int are written, which on a little-endian machine is the short that the reader's
		/// ToInt16 expects.
		/// </summary>
		public static void Serialize( Stream dest, int[] list, int length ) {
			dest.Write( BitConverter.GetBytes( length ), 0, 2 );
			if( list != null ) {
				for(int i=0; i<length; i++) {
					dest.Write( BitConverter.GetBytes( list[i] ), 0, 4 );
				}
			}
		}

		public static void Serialize( Stream dest, short[] list ) {
			dest.Write( BitConverter.GetBytes( ( list != null ) ? list.Length : 0 ), 0, 2 );
			if( list != null ) {
				foreach( short v in list ) {
					dest.Write( BitConverter.GetBytes( v ), 0, 2 );
				}
			}
		}

		public static void Serialize( Stream dest, sbyte[] list ) {
			dest.Write( BitConverter.GetBytes( ( list != null ) ? list.Length : 0 ), 0, 2 );
			if( list != null ) {
				// Each element is widened to short and only its first byte is written, so each
				// value takes exactly one byte.
				foreach( short v in list ) {
					dest.Write( BitConverter.GetBytes( v ), 0, 1 );
				}
			}
		}
		
		public static void Serialize( Stream dest, byte[] list ) {
			dest.Write( BitConverter.GetBytes( ( list != null ) ? list.Length : 0 ), 0, 2 );
			if( list != null ) {
				foreach( short v in list ) {
					dest.Write( BitConverter.GetBytes( v ), 0, 1 );
				}
			}
		}

		public static void Serialize( Stream dest, bool[] list ) {
			dest.Write( BitConverter.GetBytes( ( list != null ) ? list.Length : 0 ), 0, 2 );
			if( list == null ) {
				list = new bool[0];
			}

			var bitArray = new BitArray( list );
			// Bools are packed eight per byte, lowest bit first, so 10 values need (10-1)/8+1 = 2
			// bytes. An empty array still writes one byte, because integer division gives
			// (0-1)/8+1 = 1, and the reader uses the same formula.
			var bytes = new byte[((list.Length - 1) / 8) + 1];
			bitArray.CopyTo( bytes, 0 );
			dest.Write( bytes, 0, bytes.Length );
		}
		
		public static void Serialize( Stream dest, string[] list ) {
			dest.Write( BitConverter.GetBytes( ( list != null ) ? list.Length : 0 ), 0, 2 );
			if( list != null ) {
				foreach( string s in list ) {
					Serialize( dest, s );
				}
			}
		}

		
		
		
		public static void Deserialize( Stream src, rISerializable s ) {
			byte[] data = new byte[2];
			src.Read( data, 0, 2 );
			// Reads the 2 bytes written by Serialize(Stream, rISerializable) straight from the
			// stream, without going through rBytesConverter.
			s.Version = BitConverter.ToInt16( data, 0 );
		}

		public static int DeserializeInt32( Stream src ) {
			return rBytesConverter.ToInt32( src );
		}
		public static short DeserializeInt16( Stream src ) {
			return rBytesConverter.ToInt16( src );
		}
		public static sbyte DeserializeInt8( Stream src ) {
			return rBytesConverter.ToInt8( src );
		}
		public static long DeserializeLong( Stream src ) {
			return rBytesConverter.ToInt64( src );
		}
		public static uint DeserializeUInt32( Stream src ) {
			return rBytesConverter.ToUInt32( src );
		}
		public static ushort DeserializeUInt16( Stream src ) {
			return rBytesConverter.ToUInt16( src );
		}
		public static byte DeserializeUInt8( Stream src ) {
			return rBytesConverter.ToUInt8( src );
		}

		public static bool DeserializeBool( Stream src ) {
			// Any nonzero byte reads as true; Serialize writes only 1 or 0.
			return rBytesConverter.ToInt8( src ) != 0;
		}
		
		public static string DeserializeString( Stream src ) {
			string s = rBytesConverter.ToUTF8( src );
			if( s.Length <= 0 ) {
				return null;
			}
			return s;
		}
		
		
		public static int[] Deserialize( Stream src, int[] list ) {
			var length = rBytesConverter.ToInt16( src );

			// The array passed in is reused when its length matches the stored count and is
			// replaced otherwise, so callers must keep the returned array.
			if( list == null || list.Length != length ) {
				list = new int[length];
			} else {
				Array.Clear( list, 0, length );
			}

			for( int i = 0;i < length; i ++ ) {
				list[i] = rBytesConverter.ToInt32( src );
			}
			
			return list;
		}
		
		public static short[] Deserialize( Stream src, short[] list ) {
			var length = rBytesConverter.ToInt16( src );

			if( list == null || list.Length != length ) {
				list = new short[length];
			} else {
				Array.Clear( list, 0, length );
			}
			
			for( int i = 0;i < length; i ++ ) {
				list[i] = rBytesConverter.ToInt16( src );
			}
			
			return list;
		}
		public static sbyte[] Deserialize( Stream src, sbyte[] list ) {
			var length = rBytesConverter.ToInt16( src );

			if( list == null || list.Length != length ) {
				list = new sbyte[length];
			} else {
				Array.Clear( list, 0, length );
			}
			
			for( int i = 0;i < length; i ++ ) {
				list[i] = rBytesConverter.ToInt8( src );
			}
			
			return list;
		}
		public static byte[] Deserialize( Stream src, byte[] list ) {
			var length = rBytesConverter.ToInt16( src );

			if( list == null || list.Length != length ) {
				list = new byte[length];
			} else {
				Array.Clear( list, 0, length );
			}
			
			for( int i = 0;i < length; i ++ ) {
				list[i] = rBytesConverter.ToUInt8( src );
			}
			
			return list;
		}
		
		public static bool[] Deserialize( Stream src, bool[] list ) {
			var length = rBytesConverter.ToInt16( src );

			if( list == null || list.Length != length ) {
				list = new bool[length];
			} else {
				Array.Clear( list, 0, length );
			}

			// Reads the same number of packed bytes that Serialize(Stream, bool[]) wrote; BitArray
			// unpacks them lowest bit first, and any extra bits in the last byte are ignored.
			var data = new byte[((length - 1) / 8) + 1];
			for( int i = 0; i < data.Length; i ++ ) {
				data[i] = rBytesConverter.ToUInt8( src );
			}

			var bitArray = new BitArray(data);
			for( int i = 0; i < length; i ++ ) {
				list[i] = bitArray[i];
			}
			
			return list;
		}
		
		public static string[] Deserialize( Stream src, string[] list )
		{
			var length = rBytesConverter.ToInt16( src );

			if( list == null || list.Length != length ) {
				list = new string[length];
			} else {
				Array.Clear( list, 0, length );
			}
			
			for( int i = 0;i < length; i ++ ) {
				list[i] = DeserializeString( src );
			}
			
			return list;
		}
		
		public static IEnumerable<T> Deserialize<T>( Stream src ) where T : rISerializable, new() {
			var count = rBytesConverter.ToInt16( src );
			for( int i = 0; i < count; i ++ ) {
				// The sequence is lazy, so items are read from src only as it is enumerated. It
				// must be enumerated fully and in order before the next field is read from the
				// same stream.
				if( rBytesConverter.ToBoolean( src ) ) {
					var s = new T();
					s.Deserialize( src );
					yield return s;
				} else {
					yield return default(T);
				}
			}
		}
		
		public static T Deserialize<T>( Stream src, Func<Stream, T> deserialize ) {
			return deserialize( src );
		}

		/// <summary>
		/// Uses the same layout as Deserialize&lt;T&gt;, but each present item is read by the
		/// supplied function, so items need not implement rISerializable.
		/// </summary>
		public static IEnumerable<T> DeserializeList<T>( Stream src, Func<Stream, T> deserialize ) {
			var count = rBytesConverter.ToInt16( src );
			for( int i = 0; i < count; i ++ ) {
				if( rBytesConverter.ToBoolean( src ) ) {
					yield return deserialize( src );
				} else {
					yield return default( T );
				}
			}
		}
	}
}
