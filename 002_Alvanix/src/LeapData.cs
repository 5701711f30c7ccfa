/*
 * Polls the Leap controller once per frame and publishes the frame and hand list in static fields,
 * which other scripts such as LeapCursor read. It raises hand found/lost and finger-count events
 * by comparing the current frame with the previous one. It also plays Effect_Off whenever no hand
 * is seen. The controller is created in Awake, so Update depends on Awake having run. ToUnity
 * converts Leap vectors for the rest of the code.
 */
using System;
using UnityEngine;

/// <summary>
/// Leapのフレームと手の情報を保持する
/// </summary>
public class LeapData : MonoBehaviour
{
	public GameObject EffectAnim;
	public GameObject theObject;
	public GameObject theObjectBase;
	
	public static Leap.Controller controller;
	public static Leap.Frame frame;
	public static Leap.HandList hands;
	
	private Leap.Frame _currentFrame;
	private Leap.Frame _previousFrame;
	private Leap.Hand _previousHand;
	
	/// <summary>
	/// Metres per inch, used only by ToUnity when scaling.
	/// </summary>
	private static float _inchesToMeters = 0.0254f;
	
	public static event Action<Leap.Hand> OnHandFound;
	public static event Action<Leap.Hand> OnHandLost;
	public static event Action<Leap.Hand, int> OnFingersAdded;
	public static event Action<Leap.Hand, int> OnFingersLost;
	
	private void Awake()
	{
		controller = new Leap.Controller();
	}
	
	private void Update()
	{
		// hands is reset to an empty list every frame, so readers see Count 0 when no hand is
		// present; it is replaced by frame.Hands only when there is at least one hand.
		hands = new Leap.HandList();
		frame = controller.Frame();
		Debug.Log(frame.Hands.Count);
		// The frames must be shifted before RaiseHandEvents, which compares _previousFrame with
		// _currentFrame.
		_previousFrame = _currentFrame;
		_currentFrame = frame;
		RaiseHandEvents();
		
		// 手が無い時はエフェクトを消す
		if (frame.Hands.Count == 0)
		{
			theObject.animation.Play("Effect_Off");
			theObjectBase.animation.Play("Effect_Off");
		}
		
		if (frame.Hands.Count == 0)
		{
			return;
		}
		hands = frame.Hands;
	}
	
	// Compares this frame's hands with the previous frame's by Id: new hands are found, missing ones
	// lost, and a change in a hand's finger count adds or loses that many fingers.
	private void RaiseHandEvents()
	{
		if (_previousFrame != null)
		{
			foreach (Leap.Hand old in _previousFrame.Hands)
			{
				if (FindHand(_currentFrame, old.Id) == null && OnHandLost != null) OnHandLost(old);
			}
		}
		foreach (Leap.Hand hand in _currentFrame.Hands)
		{
			// On the first frame there is no previous frame, so every visible hand counts as
			// found. Each hand raises at most one of found, added or lost per frame.
			_previousHand = _previousFrame != null ? FindHand(_previousFrame, hand.Id) : null;
			if (_previousHand == null)
			{
				if (OnHandFound != null) OnHandFound(hand);
			}
			else if (hand.Fingers.Count > _previousHand.Fingers.Count && OnFingersAdded != null)
			{
				OnFingersAdded(hand, hand.Fingers.Count - _previousHand.Fingers.Count);
			}
			else if (hand.Fingers.Count < _previousHand.Fingers.Count && OnFingersLost != null)
			{
				OnFingersLost(hand, _previousHand.Fingers.Count - hand.Fingers.Count);
			}
		}
	}
	
	private static Leap.Hand FindHand(Leap.Frame f, int id)
	{
		foreach (Leap.Hand h in f.Hands)
		{
			if (h.Id == id) return h;
		}
		return null;
	}
	
	public static Vector3 ToUnity(Leap.Vector vector, bool scaled)
	{
		if (scaled)
		{
			// Negating z converts Leap's right-handed axes to Unity's left-handed ones; for
			// example (10, 20, 30) scaled becomes (0.254, 0.508, -0.762).
			return new Vector3(vector.x, vector.y, -vector.z) * _inchesToMeters;
		}
		return new Vector3(vector.x, vector.y, -vector.z);
	}
}
