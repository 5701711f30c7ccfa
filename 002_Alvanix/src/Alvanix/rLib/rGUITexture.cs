/*
 * Shows a Texture2D through a GUITexture, laid out by _rect and _anchor. Awake assigns the texture
 * and zeroes the local x/y and scale; Start optionally sizes _rect to the texture and applies the
 * layout once. Shake converts pixel offsets to screen fractions before handing them to iTween.
 */
using UnityEngine;

namespace Alvanix.rLib {
	[RequireComponent( typeof( GUITexture ) )]
	public class rGUITexture : MonoBehaviour {

		public Texture2D	_texture;						//! テクスチャ
		public Rect			_rect;							//! 配置
		public TextAnchor	_anchor;						//! アンカー
		public int			_depth;							//! 深度
		public bool			fixAspect;

		public bool			_pixelPerfect = true;			//! ピクセルの大きさで描画するか

		public void Initialize() {
			Vector3 v = transform.localPosition;
			v.x = v.y = 0.0f;
			transform.localPosition = v;
			transform.localScale = Vector3.zero;
		}

		public void Shake( float time, float x, float y) {
			// GUITexture positions are screen fractions, so pixels are divided by the screen size:
			// 8 px on an 800-wide screen becomes 0.01.
			x /= rGraphics.I.ScreenSize.x;
			y /= rGraphics.I.ScreenSize.y;
			iTween.ShakePosition( gameObject, iTween.Hash("x", x, "y", y, "time", time ));
		}


		public void AdjustSizeForPixelPerfect() {
			Texture tex = _texture;
			if ( tex != null ) {
				_rect.width = tex.width;
				_rect.height = tex.height;
			}
		}		

		public void SetGUITexture() {
			GUITexture guiTex = GetComponent<GUITexture>();

			// With no texture the component is disabled instead of laid out; assigning _texture
			// later takes effect only on another call.
			if ( _texture ) {
				rGraphicsUtility.SetGUITextureInfo( _rect, _texture, _anchor, guiTexture, fixAspect );
				guiTex.enabled = true; 
			} 
			else {		
				guiTex.enabled = false;		
			}
		}
		
		void Awake() {
			GUITexture guiTex = GetComponent<GUITexture>();
			guiTex.texture = _texture;
			Initialize();

		}

		void Start () {
			if ( _pixelPerfect ) {
				AdjustSizeForPixelPerfect();
			}
			SetGUITexture();
		}
		
		void OnDestroy() {
		}

		void Update () {
		}

		void OnGUI() {
		}
	}
}
