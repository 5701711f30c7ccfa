/*
 * A four-component float vector holding X, Y, Z and W, with only a constructor.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// 4Dベクトル
	/// </summary>
	public struct rVector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public rVector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}
}
