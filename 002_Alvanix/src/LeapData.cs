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
	private Leap.Hand _hand;
	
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
		hands = new Leap.HandList();
		frame = controller.Frame();
		Debug.Log(frame.Hands.Count);
		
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
	
	public static Vector3 ToUnity(Leap.Vector vector, bool scaled)
	{
		if (scaled)
		{
			return new Vector3(vector.x, vector.y, -vector.z) * _inchesToMeters;
		}
		return new Vector3(vector.x, vector.y, -vector.z);
	}
}
