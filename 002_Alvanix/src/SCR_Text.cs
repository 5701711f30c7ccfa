/*
 * Draws two fixed labels near the bottom of the screen, one left and one right of center, both in
 * one shared style.
 */
using UnityEngine;

public class SCR_Text : MonoBehaviour {
	
	public GUIStyle customGuiStyle2 = null;
	void OnGUI(){

		GUI.Label(new Rect(Screen.width/2 - 330, Screen.height - 100, 0, 0), "SIMULATOR", customGuiStyle2);
		GUI.Label(new Rect(Screen.width/2 + 450, Screen.height - 100, 0, 0), "SMART PHONE", customGuiStyle2);
	}

}
