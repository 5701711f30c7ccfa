/*
 * Drives hover, push, hold and release on rGUIButton objects shown through GUITextures, and keeps
 * a projection matrix fitted to the target resolution. Each frame Update refreshes that matrix,
 * then walks the cameras that have a GUILayer, hit-tests the touch point on each, and sets the
 * flags and textures of the button under it. Per-camera arrays hold last frame's texture and
 * button, so their state can be reset and a release detected one frame later.
 */
using Alvanix.rLib;
using UnityEngine;

namespace Alvanix.rLib
{
	public class rGUI : MonoBehaviour
	{
		private const int CAMERA_MAX = (3);		// カメラの最大数


		private rGUI()
		{
		}


		//--------------------------------
		public Vector2 _targetScreenSize;	// ターゲット解像度サイズ(0で自動指定)

		/// <summary>
		/// カメラ毎の前回選択テクスチャ
		/// </summary>
		private GUITexture[] _prevGuiTexture = new GUITexture[CAMERA_MAX];

		/// <summary>
		/// カメラ毎の前回選択ボタン
		/// </summary>
		private rGUIButton[] _prevButton = new rGUIButton[CAMERA_MAX];

	
		/// <summary>
		/// 射影行列
		/// </summary>
		public Matrix4x4 matrix { get; private set; }



		//--------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			rRect r = rResolutionFit.CalcResolutionFittingRect();
			// The fitted rect becomes a translate-and-scale matrix: a rect at (80, 0) sized 1.5 by
			// 1.5 maps point (10, 10) to (95, 15).
			matrix = Matrix4x4.TRS(new Vector2(r.x, r.y),
									Quaternion.identity,
									new Vector3(r.width, r.height, 1.0f));
		}

		private void Awake()
		{
			// A zero component means automatic and is filled from rGraphics' target size.
			if (_targetScreenSize.x == 0f)
			{
				_targetScreenSize.x = rGraphics.I.TargetScreenSize.x;
			}

			if (_targetScreenSize.y == 0f)
			{
				_targetScreenSize.y = rGraphics.I.TargetScreenSize.y;
			}

		}


		// Use this for initialization
		void Start()
		{
			Initialize();
		}

		// Update is called once per frame
		void Update()
		{
			// ゲーム画面のリサイズなどを行ってきたときに設定の更新
			Initialize();

			int index = 0;
			foreach (Camera cam in Camera.allCameras)
			{
				// カメラに設定してあるGUILayerを取得（なければ対象外）
				GUILayer guiLayer = cam.GetComponent<GUILayer>();
				if (!guiLayer)
					continue;

				// Slots are counted only over cameras that have a GUILayer, and only the first
				// CAMERA_MAX of those are handled.
				if (CAMERA_MAX <= index)
					break;

				// 前回のテクスチャを通常状態に戻す
				if (_prevGuiTexture[index])
				{
					_prevGuiTexture[index].texture = _prevGuiTexture[index].GetComponent<rGUIButton>()._style.normal.background;
				}
				_prevGuiTexture[index] = null;

				// 前回ステータスがONなら初期化
				rGUIButton prevButton = _prevButton[index];
				bool releaseNow = false;
				if (_prevButton[index] != null)
				{
					// Remembers whether last frame's button was still unreleased, then clears its
					// flags so each flag lasts one frame unless set again below.
					releaseNow = !_prevButton[index].release;
					_prevButton[index].push = false;
					_prevButton[index].hold = false;
					_prevButton[index].release = false;
					_prevButton[index] = null;
				}

				if (rTouchController.I.InputTouch.IsCursor)
				{
					// タッチ座標からGUIコンポーネントを検索
					GUIElement hitTest = guiLayer.HitTest((Vector3)(rVector3)rTouchController.I.InputTouch.GetPoint());
					if (hitTest)
					{
						rGUIButton button = hitTest.GetComponent<rGUIButton>();
						GUITexture guiTexture = hitTest.GetComponent<GUITexture>();
						if (button && guiTexture)
						{
							GUIStyle style = button._style;
							_prevGuiTexture[index] = guiTexture;
							// A touch in progress needs an enabled button and sets push and hold.
							// A cursor resting without touching sets hold, and the hover texture
							// if the style has one, even on a disabled button.
							if (rTouchController.I.InputTouch.IsTouchNow)
							{
								if (button.GetEnable())
								{
									if (style.hover.background)
									{
										guiTexture.texture = style.hover.background;
									}
									button.push = true;
									button.hold = true;
									_prevButton[index] = button;
								}
							} else
							{
								if (style.hover.background)
								{
									guiTexture.texture = style.hover.background;
								}
								button.hold = true;
								_prevButton[index] = button;
							}
						}
					}
				}
				// Trace: in frame 1 a touch lands on an enabled button, which becomes the previous
				// button. In frame 2 the finger lifts, so releaseNow is true and release is set.
				// In frame 3 release is already true, so releaseNow is false and release is
				// cleared.
				releaseNow &= rTouchController.I.InputTouch.IsRelease;

				// 前回押していたボタンを離した
				if (releaseNow && prevButton && prevButton.GetEnable())
				{
					GUITexture prevTexture = prevButton.GetComponent<GUITexture>();
					if (prevTexture)
					{
						GUIStyle style = prevButton._style;
						if (style.active.background)
						{
							prevTexture.texture = style.active.background;
						}
						_prevGuiTexture[index] = prevTexture;
					}
					prevButton.release = true;
					_prevButton[index] = prevButton;
				}

				index++;
			}
		}

		private void OnGUI()
		{
		}
	}
}
