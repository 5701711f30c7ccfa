using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the objects for each cut of the jump animation and switches them on and off, one step per
/// method. No method is called in this file. Each step turns on the next cut's objects and turns
/// off the previous ones: captions 1 to 4 for cut 3, the door labels, cut 4's captions, then the
/// 3-2-1 countdown. Cut_4_0_F and SlowMotion are coroutines: one pauses the main animation for 10
/// seconds, and the other slows time briefly and then returns home.
/// </summary>
public class fv_jump_anim : MonoBehaviour {
	
	public GameObject Cut1;
	public GameObject Cut2;
	public GameObject Cut1_Level_1;
	
	public GameObject Cut3;
	public GameObject Cut3_Text_1;
	public GameObject Cut3_Text_2;
	public GameObject Cut3_Text_3;
	public GameObject Cut3_Text_4;
	
	public GameObject Cut4_Text_1;
	public GameObject Cut4_Text_2;
	public GameObject Cut4_Text_3;
	public GameObject Cut4_Text_4;
	
	public GameObject Cut4_1;
	public GameObject Cut4_2;
	public GameObject Cut4_3;
	
	public GameObject Cut3_Text_L1;
	public GameObject Cut3_Text_L2;
	public GameObject Cut3_Text_L3;
	
	public GameObject Cut3_Bridge;
	public GameObject Cut3_Door_1;
	public GameObject Cut3_Door_2;
	public GameObject Cut3_Door_3;
	
	public GameObject Cut6_Cam;
	public GameObject Cut6_FV2;
	
	public GameObject Cut6_Cam_1;
	public GameObject Cut6_Cam_2;
	public GameObject Cut6_Cam_3;
	
	public GameObject Cut6_FV2_1;
	public GameObject Cut6_FV2_2;
	public GameObject Cut6_FV2_3;
	
	public GameObject MainAnim;


	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Cut_1()
	{
		Cut1_Level_1.SetActive (true);
		Cut1.animation.Play("Cut_1_run");
	}
	void Cut_2()
	{
		Cut2.SetActive (true);
	}
	void Cut_3()
	{	
		Cut2.SetActive (false);
		Cut3.SetActive (true);
		Cut3.animation.Play("Cut_3_4_5");
	}
	
	void Cut3_Text_1_F()
	{
		Cut3_Text_1.SetActive (true);
	}
	
	void Cut3_Text_2_F()
	{
		Cut3_Text_1.SetActive (false);
		Cut3_Text_2.SetActive (true);
	}
	
	void Cut_3_Bridge_F()
	{

		Cut3_Bridge.SetActive (true);
	}
	
	void Cut3_Text_3_F()
	{
		Cut3_Text_3.SetActive (true);
		Cut3_Text_2.SetActive (false);
	}
	
	/// <summary>
	/// Door step 3 turns on all three doors. Steps 2 and 1 only add their labels.
	/// </summary>
	void Cut_3_Door_F_3()
	{
		Cut3_Text_L3.SetActive (true);
		Cut3_Door_3.SetActive (true);
		Cut3_Door_2.SetActive (true);
		Cut3_Door_1.SetActive (true);
	}
	
	void Cut_3_Door_F_2()
	{
		Cut3_Text_L2.SetActive (true);
	}
	
	void Cut_3_Door_F_1()
	{
		Cut3_Text_L1.SetActive (true);
	}
	
	void Cut3_Text_4_F()
	{
		Cut3_Text_3.SetActive (false);
		Cut3_Text_4.SetActive (true);
	}
	
	void Cut_4()
	{
		Cut3_Text_4.SetActive (false);
		Cut3_Text_L1.SetActive (false);
		Cut3_Text_L2.SetActive (false);
		Cut3_Text_L3.SetActive (false);
		Cut3.SetActive (false);
		
		Cut3_Door_1.SetActive (false);
		Cut3_Door_2.SetActive (false);
		Cut3_Door_3.SetActive (false);
	
		// The run-back animation plays under the cut 4 captions. Cut_4_Text_3_F freezes it and
		// Cut_4_0_F restarts it.
		Cut1.animation.Play("Cut_4_run_back");
		
		Cut4_Text_1.SetActive (true);

	}
	
	void Cut_4_Text_2_F()
	{
		Cut4_Text_1.SetActive (false);
		Cut4_Text_2.SetActive (true);
	}
	
	void Cut_4_Text_3_F()
	{
		Cut4_Text_2.SetActive (false);
		Cut4_Text_3.SetActive (true);
		Cut1.animation["Cut_4_run_back"].speed = 0;
	}
	
	void Cut_4_Text_4_F()
	{
		Cut4_Text_3.SetActive (false);
		Cut4_Text_4.SetActive (true);	
	}
	
	void Cut_3_count_F()
	{
		Cut4_Text_4.SetActive (false);
		Cut4_3.SetActive (true);	
	}
	
	void Cut_2_count_F()
	{
		Cut4_3.SetActive (false);
		Cut4_2.SetActive (true);	
	}
	
	void Cut_4_1_F()
	{
		Cut4_2.SetActive (false);
		Cut4_1.SetActive (true);
	}
	
	IEnumerator Cut_4_0_F()
	{
		Cut4_1.SetActive (false);
		// WaitForSeconds counts scaled time, so the 10-second pause stretches if timeScale is
		// below 1.
		MainAnim.animation["jump_animation"].speed = 0;
		yield return new WaitForSeconds(10);
		MainAnim.animation["jump_animation"].speed = 1;
		Cut1.animation["Cut_4_run_back"].speed = 1;
	}
	
	void Cut_6()
	{
		Cut1.SetActive (false);
		
		Cut6_Cam_3.SetActive (true);
		Cut6_FV2_3.SetActive (true);
	}
	
	IEnumerator SlowMotion()
	{
			// At timeScale 0.1, the scaled 0.2-second wait lasts about 2 real seconds.
			Time.timeScale = 0.1f;
			yield return new WaitForSeconds (0.2f);
			Time.timeScale = 1f;
		
			yield return new WaitForSeconds (15f);
		
			// JumpFadeScene goes through GameManager's SceneChange, so the game fades out and
			// saves before HomeMenu loads.
			GameManager.I.JumpFadeScene(eScene.HomeMenu);
	}
}
