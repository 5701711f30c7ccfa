/*
 * Draws two fixed banner labels on every GUI pass, one centered at the top of the screen and one
 * at the bottom.
 */
using UnityEngine;

public class Text_Focus : MonoBehaviour {
	public string terop;
	public GUIStyle customGuiStyle1 = null;
	public GUIStyle customGuiStyle2 = null;
	void OnGUI(){

		GUI.Label(new Rect(Screen.width/2, 50, 0, 0), "一台のFV2に、エネルギーを集中せよ！", customGuiStyle1);
		GUI.Label(new Rect(Screen.width/2, Screen.height - 50, 0, 0), "FOCUS YOUR ENERGY ON FV2！", customGuiStyle2);
	}
}
