/*
 * A mutable struct holding three int coordinates, set by its constructor; it defines no operators.
 */
namespace Alvanix.rLib
{
    /// <summary>
    /// Vector3 相当
    /// </summary>
    public struct rVector3i
    {
        public int    x;
        public int    y;
        public int    z;

        public rVector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

}
