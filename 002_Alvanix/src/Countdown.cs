/*
 * Counts timer down by frame time. While timer is non-negative it is drawn as 00:SS:FFF, so 7.25
 * seconds shows 00:07:025.
 */
using System;
using UnityEngine;

public class Countdown : MonoBehaviour {
	public string Text_timer;
	public GUIStyle customGuiStyle1;
	public float timer = 10;


	public void Update () {

		this.timer -= Time.deltaTime;
		Text_timer = string.Format("{0:00}:{1:000}", Math.Floor(timer % 60), (timer % 1) * 100);
	}
	void OnGUI () {
	
		
		if (timer >= 0) {
			GUI.Label(new Rect((Screen.width/2), Screen.height - 60, 0,0),"00:" + Text_timer,customGuiStyle1);

		}
	}
}
