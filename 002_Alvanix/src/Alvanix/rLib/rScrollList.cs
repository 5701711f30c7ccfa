/*
 * Recycling scroll list: _dispNum row objects named _listObjectName plus 1, 2, … show _listNum
 * entries by moving rows that leave one end to the other and rebinding them through
 * IScrollListDataController.SetListData. Reset finds the rows, records the first and last slots
 * and their spacing, and builds a child orthographic camera that draws only _clipLayer inside
 * _clipArea. Update turns touches inside the clip area into drags, flick inertia or the selection
 * of a released rButton. Scroll moves the rows, clamps at both ends and keeps the scrollbar in
 * step. Update does nothing until Reset has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alvanix.rLib {
	public class rScrollList : MonoBehaviour {

		/// <summary>
		/// Caps the flick speed per axis when a drag ends.
		/// </summary>
		static public readonly Vector2 SLIP_MAX = new Vector2( 50, 50 );

		public int	_dispNum;
		public int	_listNum;
		public Direction _direction;

		public Rect	_clipArea;
		public LayerMask		_clipLayer;

		public Camera	_guiCamera;

		public rScrollbar	_scrollbar;

		public string		_listObjectName = "List";
		/// <summary>
		/// The list stops advancing once top + _dispNum - _behindNum reaches _listNum, and the
		/// scrollbar counts _dispNum - _behindNum rows as visible.
		/// </summary>
		public int			_behindNum = 1;
		/// <summary>
		/// Inertia is multiplied by this each frame: 10, 8, 6.4 and so on.
		/// </summary>
		public float		_slipValue = 0.8f;

		private GameObject	_camera;
		private int			_top;

		private Vector3		_start;
		private Vector3		_end;
		private Vector3		_interval;
		private Vector3		_inertia;
		private Vector3		_scrollTotal;
		private bool		_isSlide;
		private bool		_isTouch;

		//---------- property ----------//
		public int clipLayerNo {
			// Index of the lowest set bit of the mask: a mask of 8 gives 3. A mask of 0 gives 0.
			get {
				int ret = 0;
				int layer = (int)_clipLayer;
				while( layer != 0 && ( layer & 1 ) == 0 ) {
					layer >>= 1;
					ret++;
				}
				return ret;
			}
		}
		public int top {
			get { return _top; }
			// Rebinds every row to value + i without moving any row; it needs the rows list built
			// by Reset.
			set {
				if ( top != value ) {
					_top = value;
					for( int i=0; i<rows.Count; ++i ) {
						if ( controller != null ) {
							controller.SetListData( rows[i], value + i );
						}
					}
				}
			}
		}

		/// <summary>
		/// Disabling the component stops Update, so touch, inertia and selection are frozen.
		/// </summary>
		public bool fix {
			set {
				enabled = !value;
			}
		}

		public bool isSelected {
			get { return 0 <= selected; }
		}
		public int selected { get; private set; }
		public rButton selectedButton { get; private set; }

		public List<Transform> rows { get; private set; }
		public IScrollListDataController controller { get; set; }

		public bool initialized { get; private set; }

		//---------- method ----------//
		public void Reset() {
			selected = -1;
			selectedButton = null;

			// Needs at least two rows, since the row spacing is taken from rows[0] and rows[1].
			rows = new List<Transform>( _dispNum + 1 );
			for ( int i=0; i<_dispNum; ++i ) {
				rows.Add( rUnityUtility.FindRecursively( transform, _listObjectName + (i+1) ) );
			}

			// Slots are measured only when the first row exists. Rows at y 0 and -40 give an
			// _interval of (0, 40) pointing from the second row to the first.
			if ( rows[0] != null ) {
				int backNo = rows.Count - 1;
				_start = rows[0].localPosition;
				_end = rows[backNo].localPosition;
				_interval = rows[0].localPosition - rows[1].localPosition;

				if ( controller != null ) {
					// Only min(_dispNum, _listNum) rows are bound; with 3 entries and 5 rows, rows
					// 4 and 5 keep whatever they showed before.
					for( int i=0; i<Mathf.Min( _dispNum, _listNum ); ++i ) {
						controller.SetListData( rows[i], top + i );
					}
				}
			}

			initialized = true;

			_scrollTotal = Vector3.zero;

			if ( renderers != null ) {
				renderers.Clear();
				renderers.AddRange( transform.GetComponentsInChildren<Renderer>(true) );
			}

			// Any camera from an earlier Reset is destroyed so repeated calls do not stack
			// cameras.
			if ( _camera ) {
				rUnityUtility.SafeDestroyImmediate( ref _camera );
			}

			Vector3 pos = transform.position;
			_camera = new GameObject( "ListCamera" );
			_camera.transform.parent = transform;
			_camera.transform.localPosition = new Vector3( _clipArea.x, _clipArea.y, _guiCamera ? _guiCamera.transform.position.z : 0.0f );
			Camera cam = _camera.AddComponent<Camera>();
			_camera.AddComponent<rResolutionFit>();
			cam.aspect = _clipArea.width / _clipArea.height;
			cam.clearFlags = CameraClearFlags.Depth;
			cam.cullingMask = _clipLayer;	// 他の描画に干渉しないレイヤーを指定する。
			cam.orthographic = true;
			cam.depth = _guiCamera ? _guiCamera.depth + 1.0f : 1.0f;
			// Half the clip height as orthographic size makes the camera's view span exactly
			// _clipArea.height world units.
			cam.orthographicSize = _clipArea.height / 2.0f;
			Vector2 screenSize = rGraphics.I.TargetScreenSize;
			Rect rect = new Rect();
			// The clip area is centred on screen and converted to a 0–1 viewport rect. With a
			// 640×960 target, a 600×400 clip at (0, 0) and the object at the origin, this gives x
			// 0.03125, y ≈0.292, width 0.9375 and height ≈0.417.
			rect.x = ( ( screenSize.x - _clipArea.width)  * 0.5f + pos.x + _clipArea.x ) / screenSize.x;
			rect.y = ( ( screenSize.y - _clipArea.height) * 0.5f + pos.y + _clipArea.y ) / screenSize.y;
			rect.width  = _clipArea.width / screenSize.x;
			rect.height = _clipArea.height / screenSize.y;
			cam.rect = rect;

			// Rows and their active children move to the clip layer so the list camera's culling
			// mask picks them up; inactive children keep their layer.
			int layer = clipLayerNo;
			foreach( Transform t in rows ) {
				System.Array.ForEach(
						t.GetComponentsInChildren<Transform>(),
						( Transform t2 ) => { t2.gameObject.layer = layer; return; } 
					);
			}

			SetScrollbar();
		}

		public void ReturnTop() {
			// Scrolls back by the total recorded offset; clamping in Scroll can stop it short.
			Scroll( -_scrollTotal );
		}

		public void SetVisible( bool visible ) {
			foreach( var r in renderers ) {
				r.enabled = visible;
			}
		}

		public void SlideIn() {
			for( int i=0; i<_dispNum; ++i ) {
				if ( rows[i].gameObject.activeInHierarchy ) {
					// Each active row flies in from the screen width, each one 0.05 s after the
					// row before it.
					iTween.MoveFrom(rows[i].gameObject, iTween.Hash("x", rGraphics.I.TargetScreenSize.x, "time", 0.5f, "delay", 0.05f*i));
				}
			}
		}

		public void AddRenderer( Renderer r ) {
			renderers.Add(r);
		}

		public void RemoveRenderer( Renderer r ) {
			renderers.Remove(r);
		}


		/// <summary>
		/// Clamps the step at either end, moves all rows, then recycles rows that crossed a slot
		/// boundary, possibly several per call, and adds the clamped step to _scrollTotal.
		/// </summary>
		public void Scroll( Vector3 value ) {
			
			bool isUp = true;
			if ( _direction == Direction.Vertical ) {
				isUp = 0 <= value.y;
			}
			else {
				isUp = 0 <= value.x;
			}
			
			// Upward clamping applies only at the list end: with 10 entries, 5 rows and _behindNum
			// 1, it applies once top is 6 or more, holding rows[0] at _start.
			if ( isUp ) {
				int sFirst = 0;
				while(true) {
					Vector3 tp = rows[sFirst].localPosition + value;
					if ( _listNum <= top + _dispNum - _behindNum ) {	// 表示しきれない分まで一番下にしない
						if ( CheckUpOver( _start, tp ) ) {	// もう移動できない
							value = _start - rows[sFirst].localPosition;
							_inertia = Vector3.zero;
						}
						break;
					}

					break;
				}
			}
			else {
				int sLast = rows.Count - 1;
				while(true) {
					Vector3 tp = rows[sLast].localPosition + value;
					// Downward clamping applies only at top 0, holding the last row at _end.
					if ( CheckUpOver( tp, _end ) ) {	// もう移動できない
							if ( top <= 0 ) {
								value = _end - rows[sLast].localPosition;
								_inertia = Vector3.zero;
								break;
							}
						break;
					}

					break;
				}
			}

			
			foreach( Transform t in rows ) {
				t.localPosition += value;
			}

			if ( isUp ) {
				while(true) {
					Transform t = rows[0];
					if ( _listNum <= top + _dispNum - _behindNum ) {	// 表示しきれない分まで一番下にしない
						break;
					}

					// A first row that has moved one spacing past _start goes behind the last slot
					// and keeps its overshoot, so spacing is kept.
					if ( CheckUpOver( _start + _interval, t.localPosition ) ) {
						_top++;
						t.localPosition = _end + ( t.localPosition - ( _start + _interval ) );
						rows.RemoveAt(0);
						rows.Add(t);
						
						if ( controller != null ) {
							// The recycled row shows entry top + _dispNum - 1, for example 8 when
							// top becomes 4 with 5 rows. Indices past the list hide the row.
							int dataIndex = top + _dispNum - 1;
							if ( dataIndex < _listNum ) {
								t.gameObject.SetActive( true );
								controller.SetListData( t, dataIndex );
							}
							else {
								t.gameObject.SetActive( false );
							}
						}
					}
					else {
						break;
					}
				}
			}
			else {
				while(true) {
					int backNo = rows.Count - 1;
					Transform t = rows[backNo];
					if ( CheckUpOver( t.localPosition, _end ) ) {
						if ( _top == 0 ) {
							break;
						}
						_top--;
						// A last row that falls past _end goes one spacing before _start and keeps
						// its overshoot; recycling stops at top 0.
						t.localPosition = _start + _interval + ( t.localPosition - _end );
						rows.RemoveAt( backNo );
						rows.Insert( 0, t );
						
						if ( controller != null ) {
							t.gameObject.SetActive( true );
							controller.SetListData( t, top );
						}
					}
					else {
						break;
					}
				}
			}

			_scrollTotal += value;
			SetScrollbar();
		}

		private List<Renderer>	renderers { get; set; }

		//---------- GameObject ----------//
		
		void Awake() {
			renderers = new List<Renderer>();

			initialized = false;
			_top = 0;
			_isSlide = false;
		}

		void Start () {
		}
		
		void OnDestroy() {
		}
		
		void OnEnable() {
			selected = -1;
			selectedButton = null;
		}
		
		void OnDisable() {
		}

		void Update () {

			if ( !initialized ) return;
			// Selection is cleared every frame, so selected and selectedButton hold only during
			// the frame a tap ends.
			selected = -1;
			selectedButton = null;

			rVector2 pos = new Vector2( transform.position.x, transform.position.y );
			// The clip rect is centred on _clipArea.x/y and tested against the touch relative to
			// the object's position.
			Rect clip = new Rect(
					_clipArea.x - _clipArea.width / 2.0f,
					_clipArea.y - _clipArea.height / 2.0f,
					_clipArea.width, _clipArea.height
				);
			if ( rTouchController.I.InputTouch.IsTouchNow && clip.Contains( rTouchController.I.InputTouch.GetTouch().virtualScreenPosition - pos ) ) {	// エリアを触りだしたら
				_inertia = Vector3.zero;
				_isTouch = true;
			}
			if ( !rTouchController.I.InputTouch.IsTouch ) {		// タッチが終わったら
				_isTouch = false;
			}

			if ( _isTouch && rTouchController.I.InputTouch.IsTouch && clip.Contains( rTouchController.I.InputTouch.GetTouch().virtualScreenPosition - pos ) ) {
				rTouch touch = rTouchController.I.InputTouch.GetTouch();
				if ( touch.phase != rTouchPhase.Ended ) {
					rVector2 dist = touch.position - new rVector2( touch.originPos.x, touch.originPos.y );
					// A drag starts after the touch moves more than 10 units from its origin along
					// the scroll axis only. After that it stays a drag until the touch ends.
					if ( _isSlide || CheckUpOver( new Vector2(10.0f, 10.0f), new Vector2( Mathf.Abs( dist.x ), Mathf.Abs( dist.y ) ) ) ) {
						_isSlide = true;
						_inertia = Vector3.zero;
						Vector3 value = Vector3.zero;
						if ( _direction == Direction.Vertical ) {
							value.y = touch.virtualDeltaPosition.y;
						}
						else {
							value.x = touch.virtualDeltaPosition.x;
						}
						Scroll( value );
					}
				}
				else {
					if ( _isSlide ) {
						Vector2 inertia = Vector2.zero;
						if ( _direction == Direction.Vertical ) {
							// The last frame's delta becomes the flick, clamped to SLIP_MAX with
							// its sign kept: -80 becomes -50.
							inertia.y = ( touch.virtualDeltaPosition.y < 0 ? -1 : 1 ) * Mathf.Min( Mathf.Abs( touch.virtualDeltaPosition.y ), SLIP_MAX.y );
						}
						else {
							inertia.x = ( touch.virtualDeltaPosition.x < 0 ? -1 : 1 ) * Mathf.Min( Mathf.Abs( touch.virtualDeltaPosition.x ), SLIP_MAX.x );
						}
						_inertia = inertia;
						_isSlide = false;
					}
					else {
						// A tap without sliding selects the first released rButton, row by row.
						// Setting i to _dispNum also ends the outer loop.
						for( int i=0; i<_dispNum; ++i ) {
							foreach( var button in rows[i].GetComponentsInChildren<rButton>() ) {
								if ( button && button.enabled && button.release ) {
									selected = top + i;
									selectedButton = button;
									i = _dispNum;
									_inertia = Vector3.zero;
									break;
								}
							}
						}
					}
				}
			}

			bool isChange = false;
			// Inertia is applied and decayed until it is approximately zero, then cleared
			// completely.
			if ( !Mathf.Approximately( _inertia.x, 0.0f ) ) {
				Scroll( _inertia );
				_inertia.x *= _slipValue;
				isChange = true;
			}
			if ( !Mathf.Approximately( _inertia.y, 0.0f ) ) {
				Scroll( _inertia );
				_inertia.y *= _slipValue;
				isChange = true;
			}
			if ( !isChange ) {
				_inertia = Vector3.zero;
			}
			
		}

		/// <summary>
		/// Strict less-than on the scroll axis only; the other axis is ignored.
		/// </summary>
		private bool CheckUpOver( Vector3 a, Vector3 b ) {
			if ( _direction == Direction.Vertical ) {
				return a.y < b.y;
			}
			else {
				return a.x < b.x;
			}
		}

		private bool CheckUpOverAbs( Vector3 a, Vector3 b ) {
			if ( _direction == Direction.Vertical ) {
				return Mathf.Abs( a.y ) < Mathf.Abs( b.y );
			}
			else {
				return Mathf.Abs( a.x ) < Mathf.Abs( b.x );
			}
		}

		private void SetScrollbar() {
			if ( _scrollbar ) {
				// With top 3, 10 entries, 5 rows and _behindNum 1, value is 3/6 = 0.5 and the
				// handle covers 4/10 = 0.4 of the bar.
				_scrollbar.value = (float)top / (float)( _listNum - ( _dispNum - _behindNum ) );
				_scrollbar.pointSizeOfBar = (float)( _dispNum - _behindNum ) / (float)_listNum;
			}
		}

		public enum Direction {
			Vertical,
			Horizontal,
		};
	}
}
