#region Summary
/*
 * The Drill Engine : rResolutionFit
 */
#endregion

#region Namespases

using UnityEngine;
using Alvanix.rLib;
#endregion

namespace Alvanix.rLib
{
	/// <summary>
	/// rResolutionFit
	/// </summary>
	public class rResolutionFit : MonoBehaviour
	{
		#region Constructors
		#endregion
		
		#region Members
		/// <summary>
		/// When true, Start skips fitting; FitResolution sets it on the backdrop camera it creates,
		/// so that camera keeps the full screen.
		/// </summary>
		public bool _exclusion = false;
		#endregion
		
		#region Properties
		/// <summary>
		/// 描画矩形情報
		/// </summary>
		public rRect Rect {
			get {
				// Rect scales each component of RectRate by the current ScreenSize on every read.
				return new rRect(RectRate.x * rGraphics.I.ScreenSize.x
					, RectRate.y * rGraphics.I.ScreenSize.y
					, RectRate.width * rGraphics.I.ScreenSize.x
					, RectRate.height * rGraphics.I.ScreenSize.y);
			}
		}

		/// <summary>
		/// 描画矩形情報(比率)
		/// </summary>
		public rRect RectRate {
			// RectRate is assigned only in Start, and only when _exclusion is false.
			get;
			protected set;
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// ビューポートに矩形情報を設定する
		/// </summary>
		public void SetViewport() {}

		/// <summary>
		/// カメラにビューポートを設定する
		/// </summary>
		/// <param name="camera"></param>
		public void SetViewport(rCamera camera) {
			// The viewport passed to the camera is the current value of Rect.
			camera.SetViewPort(Rect);
		}


		/// <summary>
		/// ターゲット解像度の座標系の値を実解像度の座標系に換算した値を得る
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public rVector2 ConvertTargetToReal(rVector2 pos) {
			// The position is scaled by RectRate's width and height, then offset by Rect's origin.
			rRect cr = this.Rect;
			return new rVector2(cr.x + pos.x * RectRate.width, cr.y + pos.y * RectRate.height);
		}
		/// <summary>
		/// The rectangle version applies the same offset to its position and scales its size by
		/// RectRate.
		/// </summary>
		public rRect ConvertTargetToReal(rRect rect) {
			rRect cr = this.Rect;
			return new rRect(cr.x + rect.x * RectRate.width, cr.y + rect.y * RectRate.height, rect.width * RectRate.width, rect.height * RectRate.height);
		}
		#endregion

        #region Statics

		/// <summary>
		/// 解像度調整矩形計算
		/// </summary>
		/// 
		/// <returns>解像度調整矩形</returns>
		public static rRect CalcResolutionFittingRect() {
			// This overload uses the target and real sizes currently held by rGraphics.
			return CalcResolutionFittingRect(rGraphics.I.TargetScreenSize, rGraphics.I.ScreenSize);
		}
		
		/// <summary>
		/// 解像度調整矩形計算
		/// </summary>
		/// 
		/// <returns>解像度調整矩形</returns>
		public static rRect CalcResolutionFittingRect(rVector2 targetScreenSize, rVector2 realScreenSize) {
			// Each rate is real size over target size per axis; the smaller rate is the uniform
			// scale that fits the target, and the other axis gets bars. Example: target 640x960 on
			// a real 768x1024 gives xrate 1.2 and yrate about 1.067, so the horizontal branch
			// runs. There cr_x is about 682.7, dx about 85.3 and rdx about 0.111, giving the
			// normalised rect (0.056, 0, 0.889, 1).
			float xrate = realScreenSize.X / targetScreenSize.x;
			float yrate = realScreenSize.Y / targetScreenSize.y;
			
			rRect rect;
			
			if (xrate < yrate) {//縦余り
				// Example: target 640x960 on a real 640x1280 gives xrate 1 and yrate 1.333. Then
				// cr_y = 960, dy = 320 and rdy = 0.25, so the result is (0, 0.125, 1, 0.75),
				// centred vertically.
				float cr_y = targetScreenSize.Y * xrate;
				float dy = realScreenSize.Y- cr_y;
				float rdy = dy / realScreenSize.y;
				rect = new rRect(0.0f, rdy/2, 1.0f, 1.0f - rdy);
			} else if (yrate < xrate) {//横余り
				float cr_x = targetScreenSize.X * yrate;
				float dx = realScreenSize.X- cr_x;
				float rdx = dx / realScreenSize.x;
				rect = new rRect(rdx/2, 0.0f, 1.0f - rdx, 1.0f);
			} else {
				//画面全体
				rect = new rRect(0.0f, 0.0f, 1.0f, 1.0f);
			}
			
			
			
			return rect;
		}
		
		/// <summary>
		/// カメラリストを参照して解像度調整矩形に枠を設定する
		/// </summary>
		/// <param name="cameras">カメラリスト</param>
		public static void FitResolution(rCamera[] cameras, GameObject parent, Color color) {
			// Every listed camera gets an rResolutionFit unless it already has one; that
			// component's Start then applies the fitted viewport. A parent without a Camera gets a
			// backdrop camera that only clears to the given colour, which fills the bars. A parent
			// that already has a camera is only logged.
			print("Fit camera:" + cameras.Length);
			foreach (rCamera camera in cameras) {
				if (camera.Camera.GetComponent<rResolutionFit>()==null) {
					camera.Camera.gameObject.AddComponent<rResolutionFit>();
				}
			}
			if (parent) {
				if (!parent.GetComponent<Camera>()) {
					print("FitBlack");
					var cam = parent.AddComponent<Camera>();
					cam.clearFlags = CameraClearFlags.SolidColor;
					cam.backgroundColor = color;
					// A culling mask of 0 renders no objects, so this camera only clears the
					// screen.
					cam.cullingMask = 0;
					// Depth -100 makes this camera render before cameras with higher depth, so the
					// letterboxed views draw over its colour.
					cam.depth = -100;
					cam.orthographic=false;
					// The exclusion flag keeps the backdrop's own Start from shrinking it to the
					// fitted rectangle.
					parent.AddComponent<rResolutionFit>()._exclusion = true;
				} else {
					print("FitReverse");
				}
			}
		}
        #endregion

        #region Standard
        /// <summary>
		/// 初期化（Amake）
		/// </summary>
		void Awake() {
		}
		/// <summary>
		/// (Amake)
		/// </summary>
		void Start() {
			// The fit is computed once, at Start; a later change in screen size is not refitted
			// here.
			if (!_exclusion) {
				rRect r = CalcResolutionFittingRect(rGraphics.I.TargetScreenSize, rGraphics.I.ScreenSize);
				RectRate = r;
				//set viewport
				if (camera) {
					// Camera.rect takes normalised values; the camera's own viewport (the whole
					// screen unless set, as for a clip camera) is placed inside r. Objects without a
					// Camera component skip this step.
					var cr = camera.rect;
					camera.rect = new UnityEngine.Rect(r.x + cr.x * r.width, r.y + cr.y * r.height, cr.width * r.width, cr.height * r.height);
				}
			}
		}
		
		/// <summary>
		/// 終了処理（Adetail）
		/// </summary>
		void OnDestroy() {
		}
		/// <summary>
		/// Update（Aframe）
		/// </summary>
		void Update() {
		}
        #endregion
    }
}
