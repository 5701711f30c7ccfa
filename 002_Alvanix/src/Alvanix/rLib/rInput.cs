#region Summary
/*
	The Drill Engine : rInput
*/
#endregion
#region Namespace
using System;
using UnityEngine;
using Alvanix.rLib;
#endregion

namespace Alvanix.rLib {
    /// <summary>
    /// rBasicInput
    /// </summary>
    public class rBasicInput : rIBasicInput {
        #region Constructors
        public rBasicInput(){

        }
        #endregion
        #region Properties
        #endregion

        #region Methods
        //! ハンドル
        public event Func<bool> IsUpHndl;
        /// <summary>
        /// Each query calls its subscribed handler and returns its result; with several subscribers
        /// on a Func&lt;bool&gt; event, the last handler's return value is the one returned.
        /// </summary>
        public event Func<bool> IsDownHndl;
        public event Func<bool> IsLeftHndl;
        public event Func<bool> IsRightHndl;
        public event Func<bool> IsDecideHndl;
        public event Func<bool> IsCancelHndl;
        public event Action UseHndl;

        //! チェック上ボタン
        public bool IsUp() {
            // The answer comes entirely from the attached handler; this class reads no input
            // itself.
            return IsUpHndl();
        }
        //! チェック下ボタン
        public bool IsDown() {
            return IsDownHndl();
        }
        //! チェック左ボタン
        public bool IsLeft() {
            return IsLeftHndl();
        }
        //! チェック右ボタン
        public bool IsRight() {
            return IsRightHndl();
        }
        //! チェック決定ボタン
        public bool IsDecide() {
            return IsDecideHndl();
        }
        //! チェックキャンセルボタン
        public bool IsCancel() {
            return IsCancelHndl();
        }
        //! 利用
        public void Use() {
            // Use raises UseHndl with no arguments.
            UseHndl();
        }
        #endregion
    }

	/// <summary>
	/// rInputTouch
	/// </summary>
	public class rInputTouch {
		#region DEFINES
		/// <summary>
		/// TOUCH_MAX caps the number of touches Update copies each frame and sizes the position
		/// arrays.
		/// </summary>
		public const int TOUCH_MAX = 5;
		#endregion
		#region Constructors
		#endregion

		#region Members
		int _touchCount;
		/// <summary>
		/// Init allocates inputMax entries; Update fills at most that many of them (and at most
		/// TOUCH_MAX).
		/// </summary>
		rTouch[] _touchList;
		
		/// <summary>
		/// These hold this frame's and the previous frame's position for each slot; slots without a
		/// touch are zeroed.
		/// </summary>
		Vector3[] _nowPos = new Vector3[TOUCH_MAX];
		Vector3[] _prevPos = new Vector3[TOUCH_MAX];
		/// <summary>
		/// After any frame with touches this refers to the same object as slot 0. When fingers lift
		/// it keeps the last values, because Update does not clear it.
		/// </summary>
		rTouch _cursorInfo = new rTouch();
		#endregion

		#region Properties
		public bool Invalid {get; set;}
		public bool invalidOnFrame { get; set; }
		public int TouchMax {get; set;}
		/// <summary>
		/// Invalid forces the count to zero, so every touch query reports nothing; otherwise the
		/// count is read live from Input, not from the copied list.
		/// </summary>
		public int TouchCount {get {return (Invalid) ? 0 : Input.touchCount;}}
		public bool IsTouch {get { return 0 < TouchCount; }}
		public bool IsTouchNow {
			get {
                // The phase comes from slot 0 as copied by the last Update, so Update must run
                // earlier in the same frame.
                return (0 < TouchCount && (_touchList[0].phase == rTouchPhase.Began));
			}
		}
		public bool IsRelease {
			get {
                return (0 < TouchCount && (_touchList[0].phase == rTouchPhase.Ended));
			}
		}
		//! リモートカーソルが使用可能か
		public bool IsCursor {
			get { return IsTouch; }
		}
		/// <summary>
		/// 2本指でピンチイン
		/// </summary>
		/// <returns></returns>
		public bool IsPinchIn2() {
			// Both fingers must move opposite or not at all on each axis (each product <= 0). Then
			// touch0's x motion must point toward touch1. Example: touch0 at x=100 and touch1 at
			// x=300, with touch0 moving +5, gives (-200)*5 < 0, which counts as a pinch in. This
			// uses Unity's raw deltas, not the rescaled ones.
			if (TouchCount < 2) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			if ((touch0.deltaPosition.x * touch1.deltaPosition.x <= 0) && (touch0.deltaPosition.y * touch1.deltaPosition.y <= 0)) {
				if ((touch0.position.x - touch1.position.x) * touch0.deltaPosition.x < 0) {//向き違い
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 2本指でピンチアウト
		/// </summary>
		/// <returns></returns>
		public bool IsPinchOut2() {
			if (TouchCount < 2) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			if ((touch0.deltaPosition.x * touch1.deltaPosition.x <= 0) && (touch0.deltaPosition.y * touch1.deltaPosition.y <= 0)) {
				// The same opposite-motion test as pinch in, but touch0 must move away from touch1
				// in x; a zero x delta on touch0 matches neither gesture.
				return 0 < (touch0.position.x - touch1.position.x) * touch0.deltaPosition.x;
			}
			return false;
		}
		/// <summary>
		/// 3本指で縮小
		/// </summary>
		/// <returns></returns>
		public bool IsPinchIn3() {
			if (TouchCount < 3) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			Touch touch2 = Input.touches[2];
			// This matches only fixed diagonal sign patterns with touch0 moving against touches 1
			// and 2. Any zero delta component fails the test, and the result depends on which
			// finger Unity lists first.
			if ((0 < touch0.deltaPosition.x && 0 < touch0.deltaPosition.y && 
				 touch1.deltaPosition.x < 0 && touch1.deltaPosition.y < 0 &&
				 touch2.deltaPosition.x < 0 && touch2.deltaPosition.y < 0) ||
				(0 < touch0.deltaPosition.x && touch0.deltaPosition.y < 0 &&
				 touch1.deltaPosition.x < 0 && 0 < touch1.deltaPosition.y &&
				 touch2.deltaPosition.x < 0 && 0 < touch2.deltaPosition.y)) {
					return true;
			}
			return false;
		}
		/// <summary>
		/// 3本指で拡大
		/// </summary>
		/// <returns></returns>
		public bool IsPinchOut3() {
			if (TouchCount < 3) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			Touch touch2 = Input.touches[2];
			if ((touch0.deltaPosition.x < 0 && touch0.deltaPosition.y < 0 &&
				 0 < touch1.deltaPosition.x && 0 < touch1.deltaPosition.y &&
				 0 < touch2.deltaPosition.x && 0 < touch2.deltaPosition.y) ||
				(touch0.deltaPosition.x < 0 && 0 < touch0.deltaPosition.y &&
				 0 < touch1.deltaPosition.x && touch1.deltaPosition.y < 0 &&
				 0 < touch2.deltaPosition.x && touch2.deltaPosition.y < 0)) {
					return true;
			}
			return false;
		}
		/// <summary>
		/// 4本指で縮小
		/// </summary>
		/// <returns></returns>
		public bool IsPinchIn4() {
			if (TouchCount < 4) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			Touch touch2 = Input.touches[2];
			Touch touch3 = Input.touches[3];
			// Like the three-finger checks, this matches only exact sign patterns of touch0
			// against the other three fingers; zero components fail.
			if ((touch0.deltaPosition.x < 0 && touch0.deltaPosition.y < 0 &&
				 0 < touch1.deltaPosition.x && 0 < touch1.deltaPosition.y &&
				 0 < touch2.deltaPosition.x && 0 < touch2.deltaPosition.y &&
				 0 < touch3.deltaPosition.x && 0 < touch3.deltaPosition.y) ||
				(0 < touch0.deltaPosition.x && touch0.deltaPosition.y < 0 && 
				 touch1.deltaPosition.x < 0 && 0 < touch1.deltaPosition.y &&
				 touch2.deltaPosition.x < 0 && 0 < touch2.deltaPosition.y &&
				 touch3.deltaPosition.x < 0 && 0 < touch3.deltaPosition.y)) {
					return true;
			}
			return false;
		}
		/// <summary>
		/// 4本指で拡大
		/// </summary>
		/// <returns></returns>
		public bool IsPinchOut4() {
			if (TouchCount < 4) {
				return false;
			}
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			Touch touch2 = Input.touches[2];
			Touch touch3 = Input.touches[3];
			if ((0 < touch0.deltaPosition.x && 0 < touch0.deltaPosition.y &&
				 touch1.deltaPosition.x < 0 && touch1.deltaPosition.y < 0 &&
				 touch2.deltaPosition.x < 0 && touch2.deltaPosition.y < 0 &&
				 touch3.deltaPosition.x < 0 && touch3.deltaPosition.y < 0) ||
				(touch0.deltaPosition.x < 0 && 0 < touch0.deltaPosition.y &&
				 0 < touch1.deltaPosition.x && touch1.deltaPosition.y < 0 &&
				 0 < touch2.deltaPosition.x && touch2.deltaPosition.y < 0 &&
				 0 < touch3.deltaPosition.x && touch3.deltaPosition.y < 0)) {
					return true;
			}
			return false;
		}
		/// <summary>
		/// Returns slot 0's position from the last Update; it does not check whether any finger is
		/// down.
		/// </summary>
		public rVector2 GetPoint() {
			return GetTouch().position;
		}
		public bool GetPoint(int no, ref rVector2 opos) {
			if (_touchCount <= no) {
				return false;
			}
			
			opos = GetTouch(no).position;
			return true;
		}
		
		public rTouch GetTouch() { return _touchList[0]; }
		public rTouch GetTouch(int no) {
			if (_touchCount <= no) {
				return null;
			}
			return _touchList[no];
		}

		/// <summary>
		/// 入力情報を取得する
		/// </summary>
		/// <returns></returns>
		public rTouch GetCursor() {
			return _cursorInfo;
		}
		
		
		/// <summary>
		/// This reads Unity's live touch 0 directly rather than the copied list.
		/// </summary>
		public bool IsClick() {
			return 0 < Input.touchCount && Input.GetTouch(0).phase.Equals( TouchPhase.Began );
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Init must run before Update or any query that reads _touchList. Every slot starts with
		/// id -1 and the count at zero.
		/// </summary>
		public bool Init(int trgDeviceIndex, int inputMax, int scrWidth, int scrHeight) {
			TouchMax = inputMax;
			
			_touchList = new rTouch[inputMax];
			if (_touchList == null){
				return false;
			}
			for (int i = 0; i < TouchMax; i++) {
				_touchList[i] = new rTouch();
				this.ClearDataInfo(i);
			}
			_touchCount = 0;
			
			return true;
		}
		/// <summary>
		/// Term drops every rTouch and the list itself and resets TouchMax; it does nothing if Init
		/// never ran.
		/// </summary>
		public void Term() {
			if (_touchList != null){
				for (int i = 0; i < TouchMax; i++) {
					_touchList[i] = null;
				}
				_touchList = null;
				TouchMax = 0;
			}
		}
		public bool Update(float dlt) {
			// Copies up to TouchMax live touches into the rTouch slots and shifts each slot's
			// position from now to previous. Example: with two fingers, slots 0 and 1 get fresh
			// data and slots 2 to 4 are zeroed. With no fingers, the list and the cursor keep the
			// last frame's data and every position slot is zeroed.
			var cnt = Input.touchCount;
			if (0 < cnt) {
				cnt = Mathf.Min(cnt, Mathf.Min(TOUCH_MAX, TouchMax));
				for (int i=0; i<cnt; i++) 
				{
					ToRdTouch(Input.GetTouch(i), ref _touchList[i]);

					// The old position must be saved before _nowPos is overwritten, or the
					// previous-frame position is lost.
					_prevPos[i] = _nowPos[i];
					_nowPos[i].x = _touchList[i].position.x;
					_nowPos[i].y = _touchList[i].position.y;
					_nowPos[i].z = 0.0f;
				}
				_cursorInfo = _touchList[0];
			}

			// The loop starts at the clamped count, or at zero when there are no touches, so every
			// unused slot is cleared.
			for (int i=cnt; i<TOUCH_MAX; i++)
			{
				_prevPos[i] = _nowPos[i];
				_nowPos[i].x = _nowPos[i].y = _nowPos[i].z = 0.0f;
			}
			_touchCount = cnt;

			return true;
		}
		
		void ClearDataInfo(int index) {
			_touchList[index].id = -1;
		}
		
		void ToRdTouch(Touch touch, ref rTouch rt) {
			// A Moved delta is rescaled to this frame's length by Time.deltaTime /
			// touch.deltaTime. Example: 10 px over 0.033 s in a 0.0167 s frame becomes about 5 px.
			// A Stationary phase repeats the previous delta, and any other phase keeps the raw
			// delta.
			rt.deltaPosition = touch.deltaPosition;
			if (touch.phase == TouchPhase.Moved) {
				if (0 < touch.deltaTime) {
					rt.deltaPosition = (touch.deltaPosition * (Time.deltaTime / touch.deltaTime));
				}
			} else if (touch.phase == TouchPhase.Stationary) {
				rt.deltaPosition = rt.preDeltaPosition;
			}
			rt.preDeltaPosition = rt.deltaPosition;
			rt.deltaTime = touch.deltaTime;
			rt.id = touch.fingerId;
			// rTouchPhase values are Unity's TouchPhase values shifted up by one.
			rt.phase = (rTouchPhase)(touch.phase + 1);
			rt.position = touch.position;
			rt.tapCount = touch.tapCount;
			if (rt.phase == rTouchPhase.Began) {
				// originPos keeps the position where the finger landed until the next Began.
				rt.originPos = touch.position;
			}
		}
		/// <summary>
		/// Builds a touch from a bare position. The delta is measured against slot 0's previous
		/// position, with id -1 and a tap count of 1.
		/// </summary>
		void ToRdTouch(rVector3 pos, TouchPhase phase, ref rTouch rt) {
			rt.deltaPosition = new rVector2(pos.x - _prevPos[0].x, pos.y - _prevPos[0].y);
			rt.deltaTime = UnityEngine.Time.deltaTime;
			rt.id = -1;
			rt.phase = (rTouchPhase)(phase + 1);
			rt.position = new rVector2(pos.x, pos.y);
			rt.tapCount = 1;
			if (phase == TouchPhase.Began) {
				rt.originPos = pos;
			}
		}
		#endregion
	}
}
