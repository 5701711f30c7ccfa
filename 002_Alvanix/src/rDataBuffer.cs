/*
 * Describes a slice of a byte array by Start and Length. The bytes property returns Buffer itself
 * when the slice covers all of it; otherwise it makes a copy on first use and caches it, so later
 * changes to Buffer do not show up in that copy.
 */
using System;

public class rDataBuffer : IDisposable {
	byte[] _bytes;

	public rDataBuffer( byte[] buffer, int start, int length ) {
		Buffer = buffer;
		Start = start;
		Length = length;
	}

	public byte[] Buffer { get; protected set; }
	public int Start { get; protected set; }
	public int Length { get; protected set; }

	public byte[] bytes {
		get {
			if( _bytes != null ) {
				return _bytes;
			}
			if ( Start == 0 && Length == Buffer.Length ) {
				_bytes = Buffer;
			} else {
				_bytes = new byte[Length];
				Array.Copy( Buffer, Start, _bytes, 0, Length );
			}
			return _bytes;
		}
	}

	 public void Dispose()
	 {
		Buffer = null;
		Start = 0;
		Length = 0;
		_bytes = null;
	 }

	 public static implicit operator rDataBuffer( byte[] buf )
	 {
		// Wraps a whole array as a slice starting at 0.
		return new rDataBuffer( buf, 0, buf.Length );
	 }
}
