#region Summary
	/*
		The Drill Engine : rTouchObject
	*/
#endregion
#region Namespace
using System;
using UnityEngine;

using Alvanix.rLib;
#endregion

namespace Alvanix.rLib
{
	/// <summary>
	/// rTouchObject
	/// </summary>
	public class rTouchObject : MonoBehaviour, rITouchObject {
		#region Constructors
		/// <summary>
		/// Each object starts enabled with a new rCollider and a null Camera.
		/// </summary>
		public rTouchObject() {
			Collider = new rCollider();
			IsEnable = true; 
		}
		#endregion

		#region Properties
		/// <summary>
		/// The On methods below raise their events whatever the value of IsEnable.
		/// </summary>
		public bool IsEnable { get; set; }
		public rCollider Collider { get; set; }
		//!カメラ設定可能にするか
		public rCamera Camera { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Each event is raised only by its matching On method; this class never calls those
		/// methods itself.
		/// </summary>
		public event Action<rTouchControllData> OnTouchDownEvent;
		public event Action<rTouchControllData> OnTouchUpEvent;
		public event Action<rTouchControllData> OnTouchSlideEvent;
		public event Action<rTouchControllData> OnCursorInEvent;
		public event Action<rTouchControllData> OnCursorOutEvent;
		public event Action<rTouchControllData> OnCursorOnEvent;
		// rButton と同じく、タッチ判定対象として登録する
		void Awake() {
			rTouchController.I.Regist(this);
		}
		void OnDestroy() {
			rTouchController.I.Remove(this);
		}
		#region ONeve
		/// <summary>
		/// The null check lets the method be called with no subscribers; any handlers run in the
		/// order they subscribed.
		/// </summary>
		public void OnTouchDown(rTouchControllData tcdata) {
			if (OnTouchDownEvent != null) {
				OnTouchDownEvent(tcdata);
			}
		}
		public void OnTouchUp(rTouchControllData tcdata) {
			if (OnTouchUpEvent != null) {
				OnTouchUpEvent(tcdata);
			}
		}
		public void OnTouchSlide(rTouchControllData tcdata) {
			if (OnTouchSlideEvent != null) {
				OnTouchSlideEvent(tcdata);
			}
		}
		/// <summary>
		/// The three cursor notifications pass the same data object straight through to their
		/// handlers.
		/// </summary>
		public void OnCursorIn(rTouchControllData tcdata) {
			if (OnCursorInEvent != null) {
				OnCursorInEvent(tcdata);
			}
		}
		public void OnCursorOut(rTouchControllData tcdata) {
			if (OnCursorOutEvent != null) {
				OnCursorOutEvent(tcdata);
			}
		}
		public void OnCursorOn(rTouchControllData tcdata) {
			if (OnCursorOnEvent != null) {
				OnCursorOnEvent(tcdata);
			}
		}
		#endregion
		#endregion
	}
}
