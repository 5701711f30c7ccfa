/*
 * Places GUITexture insets and GUIText offsets on the real screen from positions given in
 * target-screen pixels. Sizes are scaled and the letterbox margin is added using
 * rGraphics.GetScreenFitRate. AnchorX and AnchorY turn a TextAnchor into the fraction of the size
 * to shift left or down.
 */
using UnityEngine;

namespace Alvanix.rLib {
	/// <summary>
	/// GUITexture / GUIText の配置。矩形と位置は想定画面 (左下原点) のピクセルで、
	/// 実画面へは rGraphics のフィット (余白と拡大率) で移す。呼び出し側は transform を 0 にしておく。
	/// テクスチャは大きさを測るだけで、貼り替えは呼び出し側が行う。
	/// </summary>
	public static class rGraphicsUtility {

		public static void SetGUITextureInfo( Rect rect, Texture2D texture, TextAnchor anchor, GUITexture guiTexture, bool fixAspect ) {
			rRect fit = rGraphics.I.GetScreenFitRate();
			float w = rect.width * fit.width;
			float h = rect.height * fit.height;
			// With fixAspect the scaled height is kept and the width follows the texture's
			// proportions; a null texture or a zero height keeps the rect's own scaled width.
			if ( fixAspect && texture != null && 0 < texture.height ) {
				w = h * texture.width / texture.height;
			}
			Vector2 p = ToScreen( new Vector2( rect.x, rect.y ) );
			// Example: MiddleCenter with width 200 at screen x 188 gives an inset starting at x
			// 88, so the anchor point lands on the position.
			guiTexture.pixelInset = new Rect( p.x - w * AnchorX( anchor ), p.y - h * AnchorY( anchor ), w, h );
		}

		public static void SetGUITextInfo( Vector2 pos, TextAnchor anchor, GUIText guiText ) {
			guiText.anchor = anchor;
			guiText.pixelOffset = ToScreen( pos );
		}

		static Vector2 ToScreen( Vector2 pos ) {
			// fit.x times the target width gives back the margin in real pixels, so with the
			// 960x640 on 1136x640 fit, (100, 50) maps to (188, 50).
			rRect fit = rGraphics.I.GetScreenFitRate();
			return new Vector2( fit.x * rGraphics.I.TargetScreenSize.x + pos.x * fit.width, fit.y * rGraphics.I.TargetScreenSize.y + pos.y * fit.height );
		}

		static float AnchorX( TextAnchor a ) {
			switch ( a ) {
			case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter: return 0.5f;
			case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: return 1.0f;
			default: return 0.0f;
			}
		}

		static float AnchorY( TextAnchor a ) {
			// The origin is bottom left, so upper anchors shift down by the full height and lower
			// anchors do not shift at all.
			switch ( a ) {
			case TextAnchor.MiddleLeft: case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight: return 0.5f;
			case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight: return 1.0f;
			default: return 0.0f;
			}
		}
	}
}
