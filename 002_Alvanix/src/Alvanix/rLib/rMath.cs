/*
 * Generic clamp, maximum and minimum over IComparable values, comparing only through CompareTo.
 */
using System;
using UnityEngine;
namespace Alvanix.rLib {
	// 数学系の関数
	// iOS上でTは限定できない
	public static class rMath {
		public static T Clamp<T>( T v, T min, T max ) where T : IComparable {
			return v.CompareTo( min ) < 0 ? min : max.CompareTo( v ) < 0 ? max : v;
		}
		/// <summary>
		/// An empty argument list throws at v[0], here and in Min; on ties the earliest value is
		/// kept.
		/// </summary>
		public static T Max<T>( params T[] v ) where T : IComparable {
			T max = v[0];
			for( int i = 1; i < v.Length; i++ ) {
				if( max.CompareTo( v[i] ) < 0 ) {
					max = v[i];
				}
			}
			return max;
		}
		public static T Min<T>( params T[] v ) where T : IComparable {
			T min = v[0];
			for( int i = 1; i < v.Length; i++ ) {
				if( 0 < min.CompareTo( v[i] ) ) {
					min = v[i];
				}
			}
			return min;
		}
	}
}
