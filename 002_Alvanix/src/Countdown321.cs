/*
 * Uses the same countdown format as Countdown and adds a large seconds digit rounded up, so 2.3
 * shows 3, while timer is non-negative. The prompt line below it is drawn whatever the timer
 * holds.
 */
using System;
using UnityEngine;

public class Countdown321 : MonoBehaviour {
	public string Text_timer;
	public GUIStyle customGuiStyle1;
	public GUIStyle customGuiStyle2;
	public GUIStyle customGuiStyle3;
	public float timer = 10f;

	public void Update () {

		this.timer -= Time.deltaTime;
		Text_timer = string.Format("{0:00}:{1:000}", Math.Floor(timer % 60), (timer % 1) * 100);
	}
	void OnGUI () {
	
		
		if (timer >= 0) {
			GUI.Label(new Rect((Screen.width/2), Screen.height - 60, 0,0),"00:" + Text_timer,customGuiStyle1);
			GUI.Label(new Rect((Screen.width/2), (Screen.height/2) + 10, 0,0),""+Mathf.CeilToInt(timer),customGuiStyle2);

		}
		GUI.Label(new Rect((Screen.width/2), Screen.height - 30, 0,0),"SEND YOUR ENERGY NOW!",customGuiStyle3);
	}
}
