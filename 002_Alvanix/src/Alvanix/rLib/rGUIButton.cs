/*
 * Drives a GUITexture-based button that keeps its layout in _rect and _anchor and its images in
 * the inherited _style. Start zeroes the local x/y and scale, optionally sizes _rect to the normal
 * background, and applies the layout. Update reapplies it every frame. SetTool registers the
 * rButtonTool that OnDestroy removes it from.
 */
using UnityEngine;


namespace Alvanix.rLib {
	[RequireComponent( typeof( GUITexture ) )]
	public class rGUIButton : rIButton {

		public Rect		_rect;							//! 配置
		public GUIContent	_content = new GUIContent();
		public TextAnchor	_anchor;						//! アンカー
		public bool		_pixelPerfect = true;			//! ピクセルの大きさで描画するか
		public bool		fixAspect;

		private rButtonTool		_tool;

		private bool		_enable = true;
		

		public rGUIButton() : base() {
		}
		
		
		public void Initialize() {
			Vector3 v = transform.localPosition;
			v.x = v.y = 0.0f;
			transform.localPosition = v;
			// With a zero scale a GUITexture's size comes from its pixel inset alone, so size and
			// place are left to SetGUITexture.
			transform.localScale = Vector3.zero;
		}	

		public override void SetEnable( bool enable ) {
			GUITexture guiTex = GetComponent<GUITexture>();
			Color col = guiTex.color;
			if ( enable ) {
				// Enabled buttons draw at half alpha and disabled ones at quarter alpha; the
				// colour is rewritten on every call.
				col.a = 0.5f;
			} else {
				col.a = 0.25f;
			}
			guiTex.color = col;

			_enable = enable;
		}

		public override bool GetEnable() {
			return _enable;
		}


		public void SetTool( rButtonTool tool ) {
			_tool = tool;
		}		

		public void SetGUITexture() {
			// Without a normal background the layout call is skipped and the previous layout
			// stays.
			if ( _style.normal.background != null ) {
				rGraphicsUtility.SetGUITextureInfo( _rect, _style.normal.background, _anchor, GetComponent<GUITexture>(), fixAspect );
			}
		}

		public void SetGUITexture( Texture2D texture ) {
			GUITexture guiTex = GetComponent<GUITexture>();
			// A null texture hides the GUITexture and keeps the old one assigned, but the layout
			// is still reapplied from the style background.
			bool draw = texture != null;
			if ( draw ) {
				guiTex.texture = texture;
			}
			guiTex.enabled = draw;

			SetGUITexture();
		}

		public bool DrawButton() {
			// This immediate-mode call only works from an OnGUI callback; this class's own OnGUI
			// is empty, so a caller must invoke it there.
			return GUI.Button( _rect, _content, _style );
		}

		public void AdjustSizeForPixelPerfect() {
			Texture tex = _style.normal.background;
			if ( tex != null ) {
				_rect.width = tex.width;
				_rect.height = tex.height;
			}
		}
		
		void Awake() {
			_enable = true;
			release = push = hold = false;
			GUITexture tex = GetComponent<GUITexture>();
			if ( _style.normal.background ) {
				tex.texture = _style.normal.background;
			}
		}

		void Start () {
			Initialize();
			if ( _pixelPerfect ) {
				AdjustSizeForPixelPerfect();
			}
			SetGUITexture();
		}
		
		void OnDestroy() {
			if ( _tool != null ) {
				_tool.RemoveButton( this );
			}
		}

		void Update () {
			SetGUITexture();
		}

		void OnGUI() {
		}
	}
}
