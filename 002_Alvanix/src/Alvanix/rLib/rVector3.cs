/*
 * A three-component float vector with lowercase aliases and a Euclidean length; it converts
 * implicitly to and from Unity's Vector3, and to rVector2 by dropping Z.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// 3Dベクトル
	/// </summary>
	public struct rVector3
	{
		public float X;
		public float Y;
		public float Z;

		public rVector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float x { get { return X; } set { X = value; } }
		public float y { get { return Y; } set { Y = value; } }
		public float z { get { return Z; } set { Z = value; } }

		public float Length()
		{
			// Example: (3, 4, 0) gives 5.
			return Mathf.Sqrt(X * X + Y * Y + Z * Z);
		}

		public static implicit operator rVector3(Vector3 v) { return new rVector3(v.x, v.y, v.z); }
		public static implicit operator Vector3(rVector3 v) { return new Vector3(v.X, v.Y, v.Z); }
		public static implicit operator rVector2(rVector3 v) { return new rVector2(v.X, v.Y); }
	}
}
