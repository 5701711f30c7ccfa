/*
 * Runs the goal sequence of an online race. On RaceManager's goal event it plays the goal sound,
 * turns off the follow cameras and keeps the camera in place, or lifts it, until the fade-out
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Alvanix.rLib;

public class OnlineGoal : MonoBehaviour {
	
	private RaceManager	_manager;

	// Method.
	private bool Goal(IEnumerable<RaceCar> cars) {
		rUnityUtility.StartCoroutine(GoalProc, cars);
		
		return true;
	}
	
	/// <summary>
	/// Each frame until the fade has finished, the camera is pinned to the saved position. That
	/// position rises 0.1 per frame while Photon lists any player, up to y 100. Starting from y 10,
	/// that takes 900 frames.
	/// </summary>
	private IEnumerator GoalProc(IEnumerable<RaceCar> cars) {
		GameManager.I.SoundManager.LoadAndPlaySE("goal", true);

		var camera = _manager.Camera;
		var pos = camera.transform.position;
		if(camera.GetComponent<CarSmoothFollow>()) {
			camera.GetComponent<CarSmoothFollow>().enabled = false;
		}
		if(camera.GetComponent<BehindCamera>()) {
			camera.GetComponent<BehindCamera>().enabled = false;
		}

		while(!GameManager.I.Fade.IsFadeOut || GameManager.I.Fade.IsBusy) {
			yield return 0;
			if(PhotonNetwork.playerList.Length > 0) {
				GameManager.I.PleaseWait = true;
				if(pos.y < 100.0f) {
					pos.y += 0.1f;
				}
			}
			camera.transform.position = pos;
		}
	}
	
	// MonoBehaviour.
	private void Awake() {
		_manager = GetComponent<RaceManager>();
	}
	
	private void Start() {
		_manager.GoalEventHandler += Goal;
	}
	
	private void OnDestroy() {
		_manager.GoalEventHandler -= Goal;
	}
}
