/*
 * Gathers trigger events from several colliders in one place. Start adds a TriggerChecker to every
 * collider in triggers, and those checkers call OnManagedTriggerEnter and OnManagedTriggerExit.
 * Each call first invokes any subscribed handlers and then the virtual Proc hook, which a subclass
 * can override. The value returned comes from the hook, not from the handlers. Its other Unity
 * callbacks are empty.
 */
using System;
using UnityEngine;

/// <summary>
/// 複数のトリガーをまとめて管理する
/// </summary>
public class TriggerManager : MonoBehaviour
{
	/// <summary>
	/// Each entry gets its own checker in Start, so a collider listed twice forwards each event
	/// twice.
	/// </summary>
	public Collider[] triggers;
	
	/// <summary>
	/// All subscribers are invoked, but their bool results are discarded.
	/// </summary>
	public event Func<TriggerChecker, Collider, bool> OnTriggerEnterHandler;
	public event Func<TriggerChecker, Collider, bool> OnTriggerExitHandler;
	
	public bool OnManagedTriggerEnter(TriggerChecker trigger, Collider col)
	{
		if (OnTriggerEnterHandler != null)
		{
			OnTriggerEnterHandler(trigger, col);
		}
		// The subclass hook always runs, even when no handler is subscribed.
		return OnTriggerEnterProc(trigger, col);
	}
	
	public bool OnManagedTriggerExit(TriggerChecker trigger, Collider col)
	{
		if (OnTriggerExitHandler != null)
		{
			OnTriggerExitHandler(trigger, col);
		}
		return OnTriggerExitProc(trigger, col);
	}
	
	/// <summary>
	/// The base hooks accept every event by returning true.
	/// </summary>
	protected virtual bool OnTriggerEnterProc(TriggerChecker trigger, Collider col)
	{
		return true;
	}
	
	protected virtual bool OnTriggerExitProc(TriggerChecker trigger, Collider col)
	{
		return true;
	}
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		// 各トリガーにチェッカーを付ける
		foreach (Collider trigger in triggers)
		{
			// Checkers exist only after Start, so triggers that fire earlier are not forwarded.
			TriggerChecker checker = trigger.gameObject.AddComponent<TriggerChecker>();
			checker.SetManager(this);
		}
	}
	
	private void OnDestroy()
	{
	}
	
	private void Update()
	{
	}
	
	private void FixedUpdate()
	{
	}
	
	private void LateUpdate()
	{
	}
	
	private void OnTriggerEnter(Collider other)
	{
	}
	
	private void OnTriggerExit(Collider other)
	{
	}
	
	private void OnTriggerStay(Collider other)
	{
	}
	
	private void OnCollisionEnter(Collision collisionInfo)
	{
	}
	
	private void OnCollisionExit(Collision collisionInfo)
	{
	}
	
	private void OnCollisionStay(Collision collisionInfo)
	{
	}
	
	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
	}
	
	private void OnGUI()
	{
	}
	
	private void OnWillRenderObject()
	{
	}
	
	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
	}
	
	private void OnPreCull()
	{
	}
	
	private void OnPreRender()
	{
	}
	
	private void OnPostRender()
	{
	}
	
	private void OnBecameVisible()
	{
	}
	
	private void OnBecameInvisible()
	{
	}
	
	private void OnApplicationQuit()
	{
	}
	
	private void OnApplicationPause(bool pause)
	{
	}
	
	private void OnApplicationFocus(bool pause)
	{
	}
}
