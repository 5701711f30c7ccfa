/*
 * Each frame, once the race time limit has passed since the course-jump scene time, swaps precam
 * for goal_cam and plays its animation.
 */
using UnityEngine;

public class rpcam_goal : MonoBehaviour {

	public GameObject goal_cam;
	public GameObject precam;

	
	void Update()
	{
		if((ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) + GameManager.I.GameData.System.RaceTimeLimit) <= ServerProcess.TimeServerContact.I.GetNowTime())
		{
			goal_cam.SetActive(true);
			precam.SetActive(false);
			goal_cam.animation.Play("rpcam_goal");
		}
	}

}
