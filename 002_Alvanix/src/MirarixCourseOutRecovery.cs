/*
 * Puts the car back on one of its AIDriverController's waypoints once it has been off the ground
 * while running for recoverTime seconds. Update uses _isCount in two steps. The first airborne
 * frame only starts the timer at zero, and later airborne frames add deltaTime. Touching ground or
 * stopping resets it.
 */
using UnityEngine;

[RequireComponent(typeof(MirarixDriver))]
public class MirarixCourseOutRecovery : MonoBehaviour
{
	public float recoverTime;

	private MirarixDriver _driver;
	private AIDriverController _aiDriver;

	private float _time;
	private bool _isCount;

	void Awake()
	{
		_driver = GetComponent< MirarixDriver >();
		_aiDriver = GetComponent< AIDriverController >();
	}

	void Start()
	{
	}

	void OnDestroy()
	{
	}

	void Update()
	{
		if (_driver.IsGround || !_driver.running)
			_isCount = false;
		else if (_isCount)
		{
			_time += Time.deltaTime;

			if (recoverTime <= _time && _aiDriver)
			{
                int wp = _aiDriver.currentWaypoint;
                // In Single mode, an index equal to the count (past the last waypoint) wraps to 0.
                // In other modes that index skips the reset and the timer keeps counting.
                if (wp == _aiDriver.waypoints.Count && _aiDriver.driveMode == AIDriverController.DriveMode.Single)
                    wp = 0;

                if (_aiDriver && wp < _aiDriver.waypoints.Count )
				{
                    transform.position = _aiDriver.waypoints[wp].position;
                    transform.rotation = _aiDriver.waypoints[wp].rotation;

					// Clearing both makes the next airborne stretch start a fresh count.
					_time = 0;
					_isCount = false;
				}
			}
		}
		else
		{
			_isCount = true;
			_time = 0;
		}
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
	}


	void OnGUI()
	{
	}

	void OnWillRenderObject()
	{
	}

	void OnBecameVisible()
	{
	}

	void OnBecameInvisible()
	{
	}

	void OnApplicationQuit()
	{
	}

	void OnApplicationPause(bool pause)
	{
	}

	void OnApplicationFocus(bool pause)
	{
	}
}
