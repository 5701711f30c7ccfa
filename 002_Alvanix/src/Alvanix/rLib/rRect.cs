/*
 * A float rectangle with origin X, Y and size Width, Height. Implicit casts convert it to and from
 * Unity's Rect, its point tests include the edges, and operators shift or scale it by a 2D vector.
 */
using UnityEngine;


namespace Alvanix.rLib
{
  public struct rRect
  {
    public float X, Y, Width, Height;
    
    public rRect( float x, float y, float width, float height )
    {
      X = x; Y = y;
      Width = width; Height = height;
    }
    
    /// <summary>
    /// Reads the vector as (X, Y, Width, Height); ToVector4 packs it back the same way.
    /// </summary>
    public rRect( rVector4 v )
    {
      X = v.X; Y = v.Y;
      Width = v.Z; Height = v.W;
    }
    
    public static readonly rRect Zero = new rRect( 0, 0, 0, 0 );
    
    
    public float x { get { return X; } set { X = value; } }
    public float y { get { return Y; } set { Y = value; } }
    
    public float width { get { return Width; } set { Width = value; } }
    public float height { get { return Height; } set { Height = value; } }
    
    
    public rVector4 ToVector4()
    {
      return new rVector4( X, Y, Width, Height );
    }
    
    public bool IsInside( rVector2 pos )
    {
      // Both edges count as inside, so (0,0,0,0) still contains (0,0), and a negative size
      // contains nothing.
      return (X <= pos.X && pos.X <= X + Width &&
              Y <= pos.Y && pos.Y <= Y + Height);
    }
    public bool Contains( rVector2 pos ) { return IsInside( pos ); }
    
    public override string ToString()
    {
      return string.Format( "({0}, {1}, {2}, {3})", x, y, width, height );
    }
    
    public static rRect operator + ( rRect r, rVector2 p )
    {
      rRect result = r;
      result.x += p.x;
      result.y += p.y;
      return result;
    }
    
    /// <summary>
    /// Scales position and size per axis: (1,2,3,4) * (2,0.5) gives (2,1,6,2).
    /// </summary>
    public static rRect operator * ( rRect r, rVector2 p )
    {
      rRect result = r;
      result.x *= p.x;
      result.y *= p.y;
      result.width *= p.x;
      result.height *= p.y;
      return result;
    }
    
    public static implicit operator rRect( Rect r )
    {
      return new rRect( r.x, r.y, r.width, r.height );
    }
    
    public static implicit operator Rect( rRect r )
    {
      return new Rect( r.x, r.y, r.width, r.height );
    }
      
    
  }
}
