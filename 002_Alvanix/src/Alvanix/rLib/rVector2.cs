/*
 * A two-component float vector with lowercase x and y aliases, subtraction and negation, and
 * implicit conversions to and from Unity's Vector2 and to rVector3 with Z set to 0.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// 2Dベクトル
	/// </summary>
	public struct rVector2
	{
		public float X;
		public float Y;

		public rVector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float x { get { return X; } set { X = value; } }
		public float y { get { return Y; } set { Y = value; } }

		public static rVector2 operator -(rVector2 a, rVector2 b) { return new rVector2(a.X - b.X, a.Y - b.Y); }
		public static rVector2 operator -(rVector2 a) { return new rVector2(-a.X, -a.Y); }

		public static implicit operator rVector2(Vector2 v) { return new rVector2(v.x, v.y); }
		public static implicit operator Vector2(rVector2 v) { return new Vector2(v.X, v.Y); }
		public static implicit operator rVector3(rVector2 v) { return new rVector3(v.X, v.Y, 0.0f); }
	}
}
