/*
 * Moves positions between the nine anchor points of a box. Each anchor value packs one horizontal
 * bit and one vertical bit, the is* tests read single bits, and AnchorPos shifts a rect or point
 * by the difference between two anchors.
 */
using UnityEngine;

namespace Alvanix.rLib {
	/// <summary>
	/// アンカー.
	/// </summary>
	public class rAnchor {
		/// <summary>
		/// Bits 0x01, 0x02 and 0x04 are left, centre and right; 0x10, 0x20 and 0x40 are upper,
		/// middle and lower, so UpperLeft is 0x11 = 17.
		/// </summary>
		public enum At {
			UpperLeft = 17,
			UpperCenter = 18,
			UpperRight = 20,
			MiddleLeft = 33,
			MiddleCenter = 34,
			MiddleRight = 36,
			LowerLeft = 65,
			LowerCenter = 66,
			LowerRight = 68,
		};

		public static bool isLeft( At a ) {
			return ( ( int )a & 0x01 ) != 0;
		}

		public static bool isCenter( At a ) {
			return ( ( int )a & 0x02 ) != 0;
		}

		public static bool isRight( At a ) {
			return ( ( int )a & 0x04 ) != 0;
		}

		public static bool isUpper( At a ) {
			return ( ( int )a & 0x10 ) != 0;
		}

		public static bool isMiddle( At a ) {
			return ( ( int )a & 0x20 ) != 0;
		}
		public static bool isLower( At a ) {
			return ( ( int )a & 0x40 ) != 0;
		}

		/// <summary>
		/// Masks each axis and maps the difference to a step: end to end (48 vertically, 3
		/// horizontally) moves a full height or width, end to middle (16 or 32, 1 or 2) moves half,
		/// negatives move back, and 0 leaves the axis alone. From UpperLeft to MiddleCenter gives
		/// vertical 16 and horizontal 1, so (10, 20, 100, 40) becomes (60, 40, 100, 40); y grows
		/// toward Lower.
		/// </summary>
		public static rRect AnchorPos( rRect rect, At fromA, At toA ) {
			int vertical = ( ( int )toA & 0x70 ) - ( ( int )fromA & 0x70 );
			int horizontal = ( ( int )toA & 0x07 ) - ( ( int )fromA & 0x07 );

			if( vertical == ( At.LowerLeft - At.UpperLeft ) ) {
				rect.y += rect.height;
			} else if( vertical == ( At.LowerLeft - At.MiddleLeft ) || vertical == ( At.MiddleLeft - At.UpperLeft ) ) {
				rect.y += rect.height / 2;
			} else if( vertical == ( At.UpperLeft - At.LowerLeft ) ) {
				rect.y -= rect.height;
			} else if( vertical == ( At.MiddleLeft - At.LowerLeft ) || vertical == ( At.UpperLeft - At.MiddleLeft ) ) {
				rect.y -= rect.height / 2;
			}

			if( horizontal == ( At.UpperRight - At.UpperLeft ) ) {
				rect.x += rect.width;
			} else if( horizontal == ( At.UpperRight - At.UpperCenter ) || horizontal == ( At.UpperCenter - At.UpperLeft ) ) {
				rect.x += rect.width / 2;
			} else if( horizontal == ( At.UpperLeft - At.UpperRight ) ) {
				rect.x -= rect.width;
			} else if( horizontal == ( At.UpperCenter - At.UpperRight ) || horizontal == ( At.UpperLeft - At.UpperCenter ) ) {
				rect.x -= rect.width / 2;
			}

			return rect;
		}

		/// <summary>
		/// Same mapping as the rect overload, with the box size passed separately.
		/// </summary>
		public static rVector2 AnchorPos( rVector2 pos, float width, float height, At fromA, At toA ) {
			int vertical = ( ( int )toA & 0x70 ) - ( ( int )fromA & 0x70 );
			int horizontal = ( ( int )toA & 0x07 ) - ( ( int )fromA & 0x07 );

			if( vertical == ( At.LowerLeft - At.UpperLeft ) ) {
				pos.y += height;
			} else if( vertical == ( At.LowerLeft - At.MiddleLeft ) || vertical == ( At.MiddleLeft - At.UpperLeft ) ) {
				pos.y += height / 2;
			} else if( vertical == ( At.UpperLeft - At.LowerLeft ) ) {
				pos.y -= height;
			} else if( vertical == ( At.MiddleLeft - At.LowerLeft ) || vertical == ( At.UpperLeft - At.MiddleLeft ) ) {
				pos.y -= height / 2;
			}

			if( horizontal == ( At.UpperRight - At.UpperLeft ) ) {
				pos.x += width;
			} else if( horizontal == ( At.UpperRight - At.UpperCenter ) || horizontal == ( At.UpperCenter - At.UpperLeft ) ) {
				pos.x += width / 2;
			} else if( horizontal == ( At.UpperLeft - At.UpperRight ) ) {
				pos.x -= width;
			} else if( horizontal == ( At.UpperCenter - At.UpperRight ) || horizontal == ( At.UpperLeft - At.UpperCenter ) ) {
				pos.x -= width / 2;
			}

			return pos;
		}
	}
}
