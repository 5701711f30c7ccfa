/*
 * Builds an on-screen control panel. A horizontal slider scrubs the roll camera's Take 001 clip
 * between -5 and 5 seconds, and a vertical slider sets a speed readout from 0 to 200 km/h. The
 * remaining labels show key bindings and titles; no key input is read here.
 */
using UnityEngine;

public class tw_cam_roll : MonoBehaviour {
	public float hSliderValue1=0.0f;
	public float FV2_Speed = 0.0f;
	public float Illum_no = 1f;
	public GameObject roll_camera;
	public GameObject roll_camera_cube;
	void OnGUI()
	{
			
			hSliderValue1 = GUI.HorizontalSlider(new Rect(Screen.width/2-150, Screen.height-30, 300, 30), hSliderValue1, -5f,5f);
		// Each GUI pass plays the clip, moves it to the slider time and sets its speed to 0, so it
		// stays pinned to the slider position instead of running on.
		roll_camera.animation.Play();
		roll_camera.animation["Take 001"].time = hSliderValue1;
		roll_camera.animation["Take 001"].speed = 0;
		
		
			// The top value is 200 and the bottom value is 0, so dragging the handle upward raises
			// the speed.
			FV2_Speed = GUI.VerticalSlider(new Rect(30, Screen.height-340, 30, 300), FV2_Speed, 200f, 0.0f);
			GUI.Label (new Rect (30, Screen.height-40, 100, 20), FV2_Speed + "km/h");
		GUI.Label (new Rect (Screen.width-180, 10, 200, 20), "Keybord Z = AutoBlake L");
		GUI.Label (new Rect (Screen.width-180, 30, 200, 20), "Keybord X = Blake");
		GUI.Label (new Rect (Screen.width-180, 50, 200, 20), "Keybord C = AutoBlake R");

		GUI.Label (new Rect (Screen.width/2-50, Screen.height-60, 100, 20), "Camera_Rotate");
		GUI.Label (new Rect (10, 10, 200, 20), "Illumination Simulator");
	}
}
