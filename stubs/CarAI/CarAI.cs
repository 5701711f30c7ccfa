// Stand-in for the car-AI package (AIDriverController, AIMotorMapping, SplinePathWaypoints,
// CarSmoothFollow): the driver keeps the route and the waypoint it aims at, the motor mapping steers
// toward that waypoint, the path display and the follow camera are plain.
using System.Collections.Generic;
using UnityEngine;

public class AIDriverController : MonoBehaviour
{
	public enum DriveMode
	{
		Single
	}

	public DriveMode driveMode;
	public List<Transform> waypoints = new List<Transform>();
	public int currentWaypoint;

	/// <summary>With no route given, the route is the scene's "/folder/prefix_1", "_2", ... up to the first missing one.</summary>
	[SerializeField]
	private string m_folderName = "Waypoints";
	[SerializeField]
	private string m_preName = "Waypoint";

	public void ResetCurrentWaypoint()
	{
		FindWaypoints();
		currentWaypoint = 0;
	}

	/// <summary>Aims at the next waypoint; past the last one it stays one past the end (Single mode).</summary>
	public void NextWaypoint()
	{
		if (currentWaypoint < waypoints.Count) currentWaypoint++;
	}

	void Update()
	{
		FindWaypoints();
	}

	void FindWaypoints()
	{
		if (waypoints.Count != 0) return;
		for (int i = 1; ; i++)
		{
			var go = GameObject.Find(string.Format("/{0}/{1}_{2}", m_folderName, m_preName, i));
			if (go == null) break;
			waypoints.Add(go.transform);
		}
	}
}

public class AIMotorMapping : MonoBehaviour
{
	public float speedMax;
	public float steerMax;
	/// <summary>-1 (left) .. 1 (right): the angle to the current waypoint over steerMax.</summary>
	public float steerInput;

	private AIDriverController _driver;

	void Update()
	{
		steerInput = 0f;
		if (!_driver) _driver = GetComponent<AIDriverController>();
		if (!_driver || steerMax <= 0f) return;
		int i = _driver.currentWaypoint;
		if (i < 0 || i >= _driver.waypoints.Count || !_driver.waypoints[i]) return;
		Vector3 local = transform.InverseTransformPoint(_driver.waypoints[i].position);
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		steerInput = Mathf.Clamp(angle / steerMax, -1f, 1f);
	}
}

public class SplinePathWaypoints : MonoBehaviour
{
	/// <summary>Whether the route's path is built and drawn.</summary>
	public bool active = true;
	public bool show = true;
}

public class CarSmoothFollow : MonoBehaviour
{
	public Transform target;
	public Rigidbody parentRigidbody;

	private Transform _followed;
	private Vector3 _offset;

	/// <summary>Keeps the camera where it was, in the target's frame, when the target was set.</summary>
	void LateUpdate()
	{
		if (!target) return;
		if (_followed != target)
		{
			_followed = target;
			_offset = target.InverseTransformPoint(transform.position);
		}
		transform.position = target.TransformPoint(_offset);
		transform.LookAt(target);
	}
}
