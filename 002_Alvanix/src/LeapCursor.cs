/*
 * Turns the fingertip of the last hand in LeapData's static hand list into a cursor position on
 * screen, and tells listeners when tracking of that finger starts or stops. Each Update first
 * resets _screenPercentage to the (-1, -1) marker for "no finger". If a finger is tracked, it maps
 * the tip into the area rectangle as 0..1 fractions. ScreenPosition and UserEngaged both read that
 * field. The same vertical offset also picks the Effect_On or Effect_Off animation.
 */
using System;
using UnityEngine;

/// <summary>
/// 手の位置から画面上のカーソル位置を求める
/// </summary>
public class LeapCursor : MonoBehaviour
{
	public GameObject Effect;
	public GameObject theObject;
	public GameObject theObjectBase;
	public Action OnUserEngage;
	public Action OnUserDisengage;
	
	/// <summary>
	/// Either (-1, -1) when no finger was found this frame, or x and y in 0..1 with y inverted so 0
	/// is the top of the tracked area.
	/// </summary>
	private Vector2 _screenPercentage;
	private Vector2 _idlePosition;
	private bool _isEngaged;
	
	[HideInInspector]
	public Vector2 area = new Vector2(150f, 200f);
	[HideInInspector]
	public float bottom = 100f;
	[HideInInspector]
	public float idleVelocityThreshold = 10f;
	[HideInInspector]
	public float debugSize = 30f;
	
	public Vector2 ScreenPosition
	{
		get
		{
			// Fractions are scaled to pixels, while the (-1, -1) marker is returned unchanged for
			// callers to test.
			if (_screenPercentage.x > -1f && _screenPercentage.y > -1f)
			{
				float x = Screen.width * _screenPercentage.x;
				float y = Screen.height * _screenPercentage.y;
				return new Vector2(x, y);
			}
			return _screenPercentage;
		}
	}
	
	public bool UserEngaged
	{
		get
		{
			if (_screenPercentage.x == -1f && _screenPercentage.y == -1f)
			{
				return false;
			}
			return true;
		}
	}
	
	private void Start()
	{
		// Start runs this once, so area.y becomes the usable height above bottom: 200 - 100 = 100
		// by default.
		area.y -= bottom;
	}
	
	private void Update()
	{
		_screenPercentage = new Vector2(-1f, -1f);
		if (LeapData.frame == null)
		{
			return;
		}
		
		if (LeapData.hands.Count > 0)
		{
			// 最後の手の指先を使う
			Leap.Hand hand = LeapData.hands[LeapData.hands.Count - 1];
			if (hand.Fingers.Count > 0)
			{
				Leap.Finger finger = hand.Fingers[0];
				Vector3 tip = LeapData.ToUnity(finger.StabilizedTipPosition, false);
				// Example with the defaults: tip (0, 150) gives x 0 + 75 = 75 and 75/150 = 0.5,
				// and y 150 - 100 = 50 and 1 - 50/100 = 0.5, which is mid-screen; a tip above y
				// 200 clamps to 0, the top.
				tip.x += area.x / 2f;
				tip.x = Mathf.Clamp(tip.x, 0f, area.x);
				tip.y -= bottom;
				tip.y = Mathf.Clamp(tip.y, 0f, area.y);
				_screenPercentage.x = tip.x / area.x;
				_screenPercentage.y = 1f - tip.y / area.y;
				
				// This is the vertical pixel distance from _idlePosition; 200 or more switches the
				// effect on, and anything less plays Effect_Off.
				float distance = Mathf.Abs(ScreenPosition.y - _idlePosition.y);
				if (distance >= 200f)
				{
					theObject.animation.Play("Effect_On");
					theObjectBase.animation.Play("Effect_On");
					Effect.SetActive(true);
				}
				else
				{
					theObject.animation.Play("Effect_Off");
					theObjectBase.animation.Play("Effect_Off");
				}
			}
		}
		// Tells the listeners when the user's finger comes into or leaves the tracked area.
		if (UserEngaged != _isEngaged)
		{
			_isEngaged = UserEngaged;
			Action notify = _isEngaged ? OnUserEngage : OnUserDisengage;
			if (notify != null) notify();
		}
	}
}
