/*
 * Small integer vector structs. rVector2s and rVector3s hold two and three shorts with only a
 * constructor, while rVector2i adds properties, value equality, a hash, a string form, and add,
 * divide and comparison operators. All are value types, so each copy is independent.
 */
namespace Alvanix.rLib
{
    /// <summary>
    /// short2 相当
    /// </summary>
    public struct rVector2s
    {
        public short    x;
        public short    y;

        public rVector2s(short x, short y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Vector3 相当
    /// </summary>
    public struct rVector3s
    {
        public short    x;
        public short    y;
        public short    z;

        public rVector3s(short x, short y, short z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct rVector2i
    {
        public int x;
        public int y;

        public rVector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Reading Zero or One yields a copy of the struct, so changing that copy leaves the shared
        /// value as it is.
        /// </summary>
        static public rVector2i Zero    = new rVector2i(0, 0);
        static public rVector2i One     = new rVector2i(1, 1);

        public int X
        {
            get { return x; }
            set { x = value; }
        }
        
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// 等しいかどうか判定する.
        /// </summary>
        /// <param name="v">判定対象(パラメータ)</param>
        /// <returns>指定されたパラメータと等しい場合には true </returns>
        public bool Equals(rVector2i v)
        {
            return (X == v.X && Y == v.Y);
        }
        
        /// <summary>
        /// 等しいかどうか判定する.
        /// </summary>
        /// <param name="o">判定対象(ObjectFormat)</param>
        /// <returns>指定されたパラメータと等しい場合にはtrue</returns>
        public override bool Equals(object o)
        {
            // Boxed values that are not rVector2i, including null, compare unequal.
            return (o is rVector2i) && Equals((rVector2i)o);
        }

        /// <summary>
        /// ハッシュ生成.
        /// </summary>
        /// <returns>このオブジェクトのハッシュ</returns>
        public override int GetHashCode()
        {
            // XOR of the two hashes; int.GetHashCode returns the value itself, so (3,5) hashes to
            // 3^5 = 6, and (x,y) and (y,x) always share a hash.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public override string ToString()
        {
            // (3,5) prints as "(3,5)" with no space.
            return string.Format("({0},{1})", x, y);
        }

        public static rVector2i operator+(rVector2i v1, rVector2i v2)
        {
            return new rVector2i(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static rVector2i operator/(rVector2i v1, int n)
        {
            // Integer division truncates each component toward zero, so (7,-7)/2 gives (3,-3); n
            // of 0 throws DivideByZeroException.
            return new rVector2i(v1.X / n, v1.Y / n);
        }

        /// <summary>
        /// Compares the same fields as Equals, so == and Equals agree.
        /// </summary>
        public static bool operator==(rVector2i v1, rVector2i v2)
        {
            return v1.X == v2.X && v1.Y == v2.Y;
        }

        public static bool operator!=(rVector2i v1, rVector2i v2)
        {
            return v1.X != v2.X || v1.Y != v2.Y;
        }

    }
}
