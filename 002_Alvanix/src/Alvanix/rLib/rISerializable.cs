/*
 * Data that writes itself to a stream and reads itself back, carrying a version number.
 */
using System.IO;

namespace Alvanix.rLib
{
	/// <summary>
	/// rSerializer で読み書きできるデータ
	/// </summary>
	public interface rISerializable
	{
		short Version { get; set; }
		void Serialize(Stream dst);
		void Deserialize(Stream src);
	}
}
