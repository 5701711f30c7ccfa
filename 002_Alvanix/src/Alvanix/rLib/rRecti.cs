/*
 * An integer rectangle whose point tests are half-open: a point is inside when X <= x < X + Width
 * and Y <= y < Y + Height. The right and bottom values lie just outside it.
 */
namespace Alvanix.rLib
{
  public struct rRecti
  {
    public int X, Y, Width, Height;
    
    public rRecti( int x, int y, int width, int height )
    {
      X = x; Y = y;
      Width = width; Height = height;
    }
    
    
    public int x { get { return X; } set { X = value; } }
    public int y { get { return Y; } set { Y = value; } }
    
    public int width { get { return Width; } set { Width = value; } }
    public int height { get { return Height; } set { Height = value; } }
    
    public int left { get { return x; } }
    public int right { get { return x + width; } }
    public int top { get { return y; } }
    public int bottom { get { return y + height; } }
    
    
    public bool Contains( rVector2i pos )
    {
      return IsInside( pos );
    }
    
    public bool IsInside( rVector2i pos )
    {
      // Example: (0,0,4,3) contains (3,2) but not (4,2); a zero or negative size contains no
      // point.
      return ( X <= pos.X && pos.X < X + Width &&
              Y <= pos.Y && pos.Y < Y + Height );
    }
    
    public bool IsInside( int x, int y )
    {
      return ( X <= x && x < X + Width &&
              Y <= y && y < Y + Height );
    }
    
    public override string ToString()
    {
      return string.Format( "({0}, {1}, {2}, {3})", x, y, width, height );
    }
  }
}
