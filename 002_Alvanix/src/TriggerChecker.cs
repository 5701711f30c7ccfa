/*
 * TriggerManager adds one of these to each managed collider. It forwards that collider's trigger
 * enter and exit events to the manager and passes itself, so the manager can tell which trigger
 * fired. All of its other callbacks are empty.
 */
using UnityEngine;

/// <summary>
/// トリガーをマネージャーに通知する
/// </summary>
public class TriggerChecker : MonoBehaviour
{
	private TriggerManager _manager;
	
	public void SetManager(TriggerManager manager)
	{
		_manager = manager;
	}
	
	private void Awake()
	{
	}
	
	private void Start()
	{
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
		// Before SetManager has been called, trigger events are dropped.
		if (_manager != null)
		{
			// The manager's bool result is ignored here.
			_manager.OnManagedTriggerEnter(this, other);
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (_manager != null)
		{
			_manager.OnManagedTriggerExit(this, other);
		}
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
