/*
 * Routes pointer and touch input to scene objects through raycasts. While any object is registered
 * and input is valid, each Update sorts all cameras by depth. It then casts a ray from the cursor
 * and from each active touch through the first camera whose viewport contains the point and whose
 * ray hits something. The cursor path tracks one hovered object and raises in, on and out events
 * as it changes. Each touch slot grabs the object hit on Began and keeps sending it slide and up
 * events, re-raycasting through the camera recorded then. Initialize must run before Update once
 * anything is registered, since Update reads the input source Initialize stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Alvanix.rLib {
	// タッチ操作コントローラー
	public class rTouchController {
		/// <summary>
		/// Shared instance; the grab, camera and cursor state below belongs to each instance.
		/// </summary>
		public static readonly rTouchController I = new rTouchController();
		/// <summary>
		/// True while touch slot 0 holds a grabbed object; the cursor path never fills this slot.
		/// </summary>
		public bool isTouchObject => _dragObject[0] != null;
		public rInputTouch InputTouch => _input;
		public rITouchObject touchObject => _dragObject[0];
		/// <summary>
		/// One slot per touch up to rInputTouch.TOUCH_MAX; slot i tracks the object grabbed by
		/// touch i.
		/// </summary>
		private rITouchObject[] _dragObject = new rITouchObject[rInputTouch.TOUCH_MAX];
		/// <summary>
		/// Camera whose ray last hit something for slot i, reused by TouchUp and TouchSlide for
		/// their raycasts; CursorOn also writes slot 0, the slot touch 0 uses.
		/// </summary>
		private Camera[] _cameraForTouch = new Camera[rInputTouch.TOUCH_MAX];
		/// <summary>
		/// Object hovered by the cursor in the previous Update; CursorOn compares against it to
		/// choose between in, on and out events.
		/// </summary>
		private rITouchObject _cursorObject;
		/// <summary>
		/// Only its count is read here: while it is empty, Update returns before doing anything.
		/// </summary>
		private List<rITouchObject> _touchObjectList = new List<rITouchObject>();
		private Camera[] _cameraList;
		private rInputTouch _input;
		/// <summary>
		/// Numbers at or above TOUCH_MAX return null; a negative number reaches the array index and
		/// throws IndexOutOfRangeException.
		/// </summary>
		public rITouchObject GetTouchObject( int no ) {
			if( no < rInputTouch.TOUCH_MAX ) {
				return _dragObject[no];
			}
			return null;
		}
		/// <summary>
		/// List.Add keeps duplicates and Remove drops only the first match, so an object registered
		/// twice needs two Remove calls.
		/// </summary>
		public void Regist( rITouchObject obj ) {
			_touchObjectList.Add( obj );
		}
		public void Remove( rITouchObject obj ) {
			_touchObjectList.Remove( obj );
		}
		public void Initialize( rInputTouch touch ) {
			_input = touch;
			// Sized by TOUCH_MAX like the camera array: Touch.Init may set TouchMax after this runs.
			_dragObject = new rITouchObject[rInputTouch.TOUCH_MAX];
		}
		public void Update() {
			if( _touchObjectList.Count <= 0 ) {
				return;
			}

			if(_input.Invalid) return;


			// Sorted by descending depth, so the front-most camera whose viewport contains the
			// point and whose ray hits anything decides the target.
			_cameraList = Camera.allCameras;
			Array.Sort<Camera>( _cameraList, ( Camera a, Camera b )=>( int )( b.depth - a.depth ) );

			// カーソル系処理
			if( _input.IsCursor ) {
				// CursorOn reads the old _cursorObject before this assignment replaces it.
				_cursorObject = CursorOn( _input.GetCursor(), 0 );
				if( _cursorObject != null && _input.IsRelease ) {
					bool release = false;

					// Realseされたら最後に触れたオブジェクトのみカーソルアウトとする
					foreach( var d in _dragObject ) {
						if( _cursorObject == d ) {
							release = true;
						}
					}

					if( !release ) {
						var trg = new rTouchControllData( _input.GetCursor() );
						trg.target = _cursorObject;
						_cursorObject.OnCursorOut( trg );
					}

					// With this cleared, the next CursorOn sees no previous object, so a
					// still-hovered object gets OnCursorIn again rather than OnCursorOn.
					_cursorObject = null;
				}
			}

			//全てのタッチに対して処理
			int cnt = Math.Min( _input.TouchCount, Math.Min( rInputTouch.TOUCH_MAX, _input.TouchMax ) );
			// cnt is the smallest of the live count and both limits; e.g. 3 touches with both
			// limits at 2 handle slots 0 and 1. Phases other than Began, Ended and Canceled go to
			// TouchSlide.
			for( int i = 0; i < cnt; i++ ) {
				// タッチ開始
				if( _input.GetTouch( i ).phase.Equals( rTouchPhase.Began ) ) {
					// The result, or null when nothing grabbable was hit, replaces whatever the
					// slot held, with no OnTouchUp for the old object.
					_dragObject[i] = TouchDown( _input.GetTouch( i ), i );
				} else if( _input.GetTouch( i ).phase.Equals( rTouchPhase.Ended ) ) {
					// タッチ終了
					TouchUp( _input.GetTouch( i ), i );
				} else if( _input.GetTouch( i ).phase.Equals( rTouchPhase.Canceled ) ) {
					// タッチキャンセル
				} else {
					// タッチ位置移動
					TouchSlide( _input.GetTouch( i ), i );
				}
			}

			// Slots past the live count are emptied without OnTouchUp, so a grab whose touch drops
			// out of the count is released silently.
			for( int i = cnt; i < _dragObject.Length; i++ ) {
				_dragObject[i] = null;
			}
		}
		/// <summary>
		/// Hover pass for one pointer: finds the object under touch.position and raises events
		/// against the previous hover; trg is reused for the out event with only its target
		/// swapped.
		/// </summary>
		private rITouchObject CursorOn( rTouch touch, int no ) {
			var ray = new Ray();
			var hit = new RaycastHit();

			// 選択オブジェクトの保存
			var clastObj = _cursorObject;
			// 新規選択オブジェクト
			var cnewObj = default( rITouchObject );
			// イベント情報送信用
			var trg = new rTouchControllData( touch );

			foreach( Camera cam in _cameraList ) {
				// Canmmaに登録されているViewPoint矩形内かどうか
				rVector2 screenSize = rGraphics.I.ScreenSize;
				// cam.rect is normalized, so it is scaled to pixels: (0.5, 0, 0.5, 1) on a
				// 1920×1080 screen gives x 960, y 0, width 960, height 1080.
				rRect rect = new rRect( cam.rect.xMin * screenSize.x, cam.rect.yMin * screenSize.y, cam.rect.width * screenSize.x, cam.rect.height * screenSize.y );
				if( rect.Contains( touch.position ) == false ){
					continue;
				}


				//Ray作成（ViewPort対策）
				ray = cam.ScreenPointToRay( new Vector3( touch.position.x, touch.position.y ));
				// Only layers in the camera's culling mask can be hit; a miss moves to the next
				// camera, while a hit ends the search even when the object has no rITouchObject.
				if( Physics.Raycast( ray, out hit, float.PositiveInfinity, cam.cullingMask ) ) {
					trg.originPos	= ray.origin;
					trg.hitPos		= hit.point;
					trg.direction	= ray.direction;
					trg.target = hit.transform.GetComponent( typeof( rITouchObject ) ) as rITouchObject;
					if( trg.target != null ) trg.target.Collider.col = hit.collider;

					_cameraForTouch[no] = cam;
					// A collider with no rITouchObject gives null here, which counts as hovering
					// nothing.
					cnewObj = trg.target;
					break;
				}
			}
			// Nothing is raised when neither frame hovers anything. An object that stays hovered
			// gets OnCursorOn every frame; on a change the new object gets OnCursorIn before the
			// old one gets OnCursorOut.
			if( clastObj != null || cnewObj != null ) {
				// 選択オブジェクトが変わっていない
				if( clastObj == cnewObj ) {
					cnewObj.OnCursorOn( trg );
				} else {
					if( cnewObj != null ) {
						cnewObj.OnCursorIn( trg );
					}
					if( clastObj != null ) {
						trg.target = clastObj;
						clastObj.OnCursorOut( trg );
					}
				}
			}
			return cnewObj;
		}
		/// <summary>
		/// Same viewport and ray search as CursorOn, but raises OnTouchDown on the hit object and
		/// returns it for the caller to store in the slot.
		/// </summary>
		private rITouchObject TouchDown( rTouch touch, int no ) {

			var ray = new Ray();
			var hit = new RaycastHit();

			foreach( Camera cam in _cameraList ) {
                // Canmmaに登録されているViewPoint矩形内かどうか
				rVector2 screenSize = rGraphics.I.ScreenSize;

				rRect rect = new rRect( cam.rect.xMin * screenSize.x, cam.rect.yMin * screenSize.y, cam.rect.width * screenSize.x, cam.rect.height * screenSize.y );


				if( rect.Contains( touch.position ) == false ){
					continue;
				}

				//Ray作成（ViewPort対策）
				ray = cam.ScreenPointToRay( new Vector3( touch.position.x, touch.position.y, 0));
				if( Physics.Raycast( ray, out hit, float.PositiveInfinity, cam.cullingMask ) ) {
					var trg = new rTouchControllData( touch );
					trg.originPos	= ray.origin;
					trg.hitPos		= hit.point;
					trg.direction	= ray.direction;
					trg.target = hit.transform.GetComponent( typeof( rITouchObject ) ) as rITouchObject;

					_cameraForTouch[no] = cam;
					// A hit object without an rITouchObject grabs nothing.
					var touched = trg.target;
					if( touched != null ) {
						touched.Collider.col = hit.collider;
						touched.OnTouchDown( trg );
					}
					return touched;
				}
			}
			return null;
		}
		/// <summary>
		/// An active MonoBehaviour target gets OnTouchUp, then the slot is cleared whether or not
		/// the callback ran, so the return value is always null.
		/// </summary>
		private rITouchObject TouchUp( rTouch touch, int no ) {
			if( _dragObject[no] != null ) {
				// Targets that are not MonoBehaviours, or whose GameObject is inactive, get no
				// OnTouchUp.
				if( _dragObject[no] is MonoBehaviour && ( ( _dragObject[no] as MonoBehaviour ).gameObject.activeInHierarchy ) ) {
					var trg = new rTouchControllData( touch ) { target = _dragObject[no] };
					
					var ray = new Ray();
					var hit = new RaycastHit();
					
					ray = _cameraForTouch[no].ScreenPointToRay( new Vector3( touch.position.x, touch.position.y, 0 ) );
					// On a miss, originPos, hitPos and direction keep their defaults and only
					// touch carries the position.
					if( Physics.Raycast( ray, out hit, float.PositiveInfinity, _cameraForTouch[no].cullingMask ) ) {
						trg.originPos	= ray.origin;
						trg.hitPos		= hit.point;
						trg.direction	= ray.direction;
						trg.target.Collider.col = hit.collider;
					}
					trg.target.Collider.col = ( _dragObject[no] as MonoBehaviour ).GetComponent<Collider>();
					// コールバック
					_dragObject[no].OnTouchUp( trg );
				}
				_dragObject[no] = null;
			}
			return _dragObject[no];
		}
		/// <summary>
		/// Same checks and raycast as TouchUp, sending OnTouchSlide, but the grab is kept, so an
		/// inactive object gets no events yet stays held.
		/// </summary>
		private rITouchObject TouchSlide( rTouch touch, int no ) {
			if( _dragObject[no] != null ) {
				if( _dragObject[no] is MonoBehaviour && ( ( _dragObject[no] as MonoBehaviour ).gameObject.activeInHierarchy ) ) {
					var trg = new rTouchControllData( touch ) { target = _dragObject[no] };
					
					var ray = new Ray();
					var hit = new RaycastHit();
					
					ray = _cameraForTouch[no].ScreenPointToRay( new Vector3( touch.position.x, touch.position.y, 0 ) );
					if( Physics.Raycast( ray, out hit, float.PositiveInfinity, _cameraForTouch[no].cullingMask ) ) {
						trg.originPos = ray.origin;
						trg.hitPos = hit.point;
						trg.direction = ray.direction;
						trg.target.Collider.col = hit.collider;
					}
					trg.target.Collider = _dragObject[no].Collider;
					// コールバック
					_dragObject[no].OnTouchSlide( trg );
				}
			}
			return _dragObject[no];
		}
	}

	/// <summary>
	/// Payload for the rITouchObject callbacks raised above: the raw touch, the receiving object,
	/// and the ray origin, hit point and direction behind the event.
	/// </summary>
	public class rTouchControllData {
		public readonly rTouch touch;
		public rITouchObject target;
		public rVector3 originPos { get; set; }
		public rVector3 hitPos { get; set; }
		public rVector3 direction { get; set; }
		public rTouchControllData( rTouch touch ) {
			this.touch = touch;
		}
	}

	/// <summary>
	/// Holder the controller writes the relevant collider into before a callback.
	/// </summary>
	public class rCollider {
		public Collider col;

	}
	// 一回の操作データ
	public class rTouch {
		public int id;
		public rVector2 position;               // タッチ位置
		public rVector2 deltaPosition;          // タッチ位置の変位
		public float deltaTime;                 // 最後のフレームからの経過時間
		public int tapCount;                    // タップ回数
		public rTouchPhase phase;               // タッチの状態
		public Vector2 preDeltaPosition { get; set; }
		public rVector2 originPos;
		/// <summary>
		/// Position divided by the target-to-real screen rate from rGraphics.
		/// </summary>
		public rVector2 virtualPosition => new rVector2( ( position.x / rGraphics.I.ScreenRateTargetAndReal.x ), ( position.y / rGraphics.I.ScreenRateTargetAndReal.y ) );
		/// <summary>
		/// Offset from screen centre in pixels: (960, 540) on a 1920×1080 screen gives (0, 0).
		/// </summary>
		public rVector2 screenPosition => new rVector2( position.x - rGraphics.I.ScreenSize.x / 2, position.y - rGraphics.I.ScreenSize.y / 2 );
		/// <summary>
		/// Offset from screen centre in target units, divided by the fit scale as the delta is.
		/// </summary>
		public rVector2 virtualScreenPosition => new rVector2( ( position.x - ( rGraphics.I.ScreenSize.x / 2 ) ) / rGraphics.I.GetScreenFitRate().width, ( position.y - ( rGraphics.I.ScreenSize.y / 2 ) ) / rGraphics.I.GetScreenFitRate().height );
		public rVector2 virtualDeltaPosition => new rVector2( ( deltaPosition.x / rGraphics.I.GetScreenFitRate().width ), ( deltaPosition.y / rGraphics.I.GetScreenFitRate().height ) );
	}
}
