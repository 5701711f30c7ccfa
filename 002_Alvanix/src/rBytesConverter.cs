/*
 * Reads primitive values and strings from binary data. Instance methods read from a byte array at
 * the cursor _index, and each call moves the cursor past the value it read. Static methods read
 * the same types from a Stream. Numbers go through BitConverter, so byte order is the machine's.
 * All static readers share the one 8-byte sBuffer, so their calls must not overlap across threads.
 */
using System;
using System.IO;
public class rBytesConverter
{
	private byte[] _bytes;
	private int _index;
	private int _start;

	public rBytesConverter( byte[] bytes, int start )
	{
		_bytes = bytes;
		_index = start;
		_start = start;
	}
	public rBytesConverter( rDataBuffer buffer )
	{
		_bytes = buffer.Buffer;
		_index = buffer.Start;
		_start = buffer.Start;
	}

	/// <summary>
	/// Each static reader fills this buffer from index 0 and converts it before returning.
	/// </summary>
	static byte[] sBuffer = new byte[8];

	public void Initialize( byte[] bytes, int start)
	{
		_bytes = bytes;
		_index = start;
		_start = start;
	}

	public void Seek( int n )
	{
		// The position is set relative to _start, but n is checked against the whole array length;
		// an n at or beyond that length leaves the position unchanged.
		if( n < _bytes.Length )
		{
			_index = _start + n;
		}
	}

	public void SeekAdd( int n )
	{
		int next = _index + n;
		// A move that would reach or pass the end of the array is ignored.
		if( next < _bytes.Length )
		{
			_index = next;
		}
	}

	public int ToInt32()
	{
		_index += 4;
		return BitConverter.ToInt32(_bytes, _index - 4);
	}
	public short ToInt16()
	{
		_index += 2;
		return BitConverter.ToInt16( _bytes, _index - 2 );
	}
	public sbyte ToInt8()
	{
		return (sbyte)_bytes[_index ++];
	}
	public sbyte ToSByte()
	{
		return (sbyte)_bytes[_index ++];
	}
	public UInt32 ToUInt32()
	{
		_index += 4;
		return BitConverter.ToUInt32( _bytes, _index - 4 );
	}
	public UInt16 ToUInt16()
	{
		_index += 2;
		return BitConverter.ToUInt16( _bytes, _index - 2 );
	}
	public byte ToUInt8()
	{
		return _bytes[_index ++];
	}
	public byte ToByte()
	{
		return _bytes[_index++];
	}
	public string ToUTF8ByPos()
	{
		// The 32-bit value stored at the cursor is an offset counted from array index 16, not from
		// _start. The string there is decoded up to its first zero byte, and the cursor moves only
		// past the 4-byte offset.
		int next = 16 + BitConverter.ToInt32(_bytes, _index );
		_index += 4;

		string decoded = System.Text.Encoding.UTF8.GetString( _bytes, next, _bytes.Length - next );
		return decoded.Substring( 0, decoded.IndexOf('\0') );
	}
	public string ToUTF8()
	{
		int length = 0;
		// Counts bytes up to the terminating zero, stopping at the last byte of the array. length
		// then also counts the terminator so that the cursor skips it. For example, bytes
		// 'A','B',0 give length 3 and return "AB".
		for( ; _index + length < _bytes.Length - 1 && _bytes[_index + length] != 0; length ++ );
		length ++;
		_index += length;

		try
		{
			return System.Text.Encoding.UTF8.GetString( _bytes, _index - length, length-1 );
		}
		catch( Exception )
		{
		}
		return null;
	}
	public string ToUTF8ByFix( int length )
	{
		_index += length;
		
		return System.Text.Encoding.UTF8.GetString( _bytes, _index - length, length );
	}
	public string ToSJisByFix( int length )
	{
		_index += length;
		
		// Unlike ToUTF8ByFix, the last of the length bytes is left out of the decoded text,
		// although the cursor still moves past it.
		return System.Text.Encoding.GetEncoding("Shift_JIS").GetString( _bytes, _index - length, length - 1 );
	}
	public float ToSingle()
	{
		_index += 4;
		return BitConverter.ToSingle( _bytes, _index - 4 );
	}
	public double ToDouble()
	{
		_index += 8;
		return BitConverter.ToDouble( _bytes, _index - 8 );
	}
	public bool ToBoolean()
	{
		_index ++;
		return BitConverter.ToBoolean( _bytes, _index - 1 );
	}

	public static Int32 ToInt32(Stream s) {
		s.Read( sBuffer, 0, 4 );
		return BitConverter.ToInt32( sBuffer, 0 );
	}
	public static Int16 ToInt16(Stream s) {
		s.Read( sBuffer, 0, 2 );
		return BitConverter.ToInt16( sBuffer, 0 );
	}
	public static SByte ToInt8(Stream s) {
		s.Read( sBuffer, 0, 1 );
		return (sbyte)(sBuffer[0]);
	}
	public static Int64 ToInt64(Stream s) {
		s.Read( sBuffer, 0, 8 );
		return BitConverter.ToInt64( sBuffer, 0 );
	}
	public static SByte ToSByte(Stream s) {
		s.Read( sBuffer, 0, 1 );
		return (SByte)(sBuffer[0]);
	}
	public static UInt32 ToUInt32(Stream s) {
		s.Read( sBuffer, 0, 4 );
		return BitConverter.ToUInt32( sBuffer, 0 );
	}
	public static UInt16 ToUInt16(Stream s) {
		s.Read( sBuffer, 0, 2 );
		return BitConverter.ToUInt16( sBuffer, 0 );
	}
	public static Byte ToUInt8(Stream s) {
		s.Read( sBuffer, 0, 1 );
		return sBuffer[0];
	}
	public static Byte ToByte(Stream s) {
		s.Read( sBuffer, 0, 1 );
		return sBuffer[0];
	}
	public static string ToUTF8ByPos(Stream s) {
		s.Read( sBuffer, 0, 4 );
		// Treats the offset, plus 16, as counted from the start of the stream. It counts bytes
		// through the first zero or the end of the stream, then reads them, so the zero stays in
		// the decoded text. Afterwards it restores the position to just after the 4-byte offset.
		// The stream must support seeking.
		int next = 16 + BitConverter.ToInt32(sBuffer, 0);
		long crPos = s.Position;
		s.Seek(next, System.IO.SeekOrigin.Begin);
		int length=0;
		while(s.CanRead) {
			length++;
			if(s.ReadByte()<=0) {
				break;
			}
		}
		s.Seek(next, System.IO.SeekOrigin.Begin);
		byte[] buffer = new byte[length];
		s.Read( buffer, 0, length );
		string decoded = System.Text.Encoding.UTF8.GetString( buffer, 0, length );
		s.Seek(crPos, System.IO.SeekOrigin.Begin);
	
		return decoded;
	}
	public static string ToUTF8(Stream s) {
		int length=0;
		long crPos = s.Position;
		// Counts bytes up to and including the terminator, then seeks back to read them again, so
		// the stream must support seeking. A zero at the start gives length 1, and an empty string
		// is returned with the stream left just past that zero.
		while(s.CanRead) {
			length++;
			if(s.ReadByte()<=0) {
				break;
			}
		}
		if( length <= 1 )
		{
			return string.Empty;
		}

		try
		{
			byte[] buffer = new byte[length];
			s.Seek(crPos, System.IO.SeekOrigin.Begin);
			s.Read( buffer, 0, length );
			return System.Text.Encoding.UTF8.GetString( buffer, 0, length - 1 );
		}
		catch( Exception )
		{
		}
		return null;
	}
	public static string ToUTF8ByFix(Stream s, int length ) {
		byte[] buffer = new byte[length];
		s.Read( buffer, 0, length );
		try
		{
			// Decodes all length bytes with no terminator; the caller must know the field width.
			return System.Text.Encoding.UTF8.GetString( buffer, 0, length );
		}
		catch( Exception )
		{
		}
		return null;
	}
	public static Single ToSingle(Stream s) {
		s.Read( sBuffer, 0, 4 );
		return BitConverter.ToSingle( sBuffer, 0 );
	}
	public static Double ToDouble(Stream s) {
		s.Read( sBuffer, 0, 8 );
		return BitConverter.ToDouble( sBuffer, 0 );
	}
	public static Boolean ToBoolean(Stream s)
	{
		s.Read( sBuffer, 0, 1 );
		// Any nonzero byte reads as true.
		return BitConverter.ToBoolean( sBuffer, 0 );
	}
}
