/*
 * Turns the object toward the main camera every frame, whenever a main camera exists.
 */
using UnityEngine;

public class LookatCamera : MonoBehaviour {
	void Update () {
		if(Camera.main != null){
			transform.LookAt(Camera.main.transform);
		}
	}
}
