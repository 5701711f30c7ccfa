/*
 * Drives the jump cutscene through a set of parameterless steps that switch cameras, noise
 * overlays and character clips. Stop_10sec_2sec freezes the main timeline for a three-second
 * countdown and then a ten-second shake window. During that window, Update copies the shake total
 * into Shake_Val, which SCR_tamaru reads for its gauge. Shake_Result is latched from
 * shake.finishType when the window closes. It picks one of three jump cuts in Scene_4_Jump and the
 * matching result panel in Whiteout_Anim, which then fades to the ranking scene after four
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class SCR_Jump_scene : MonoBehaviour {
	public GameObject UI_Count_Down;
	public GameObject Shake_Count_Down;
	public GameObject UI_Tameru;
	public GameObject UI_arrow_many;
	public GameObject UI_arrow_single;
	public GameObject Scene1;
	public GameObject Cut1_Level_1;
	public GameObject Cut1_Cam_1;
	public GameObject Cut3_Cam_1;
	public GameObject Cut3_Cam_1_FV;
	public GameObject Cut3_Cam_3;
	public GameObject Cut3_Cam_4;
	public GameObject Cut3_Pictgram;
	public GameObject Noise_Cam;
	public GameObject FV2_LED_p01;
	public GameObject CAM_L1;
	public GameObject Cut4_Cam_1;
	public GameObject Cut4_FV2_1;
	public GameObject Cut4_Cam_2;
	public GameObject Cut4_FV2_2;
	public GameObject Cut4_Cam_3;
	public GameObject Cut4_FV2_3;
	public GameObject MainAnim;
	public GameObject Char_Anim;
	public GameObject Jump_Char_Anim;
	public GameObject CountDown;
	public GameObject Cut4_Text_comp;
	public GameObject Whiteout;
	public GameObject Result_High;
	public GameObject Result_Mid;
	public GameObject Result_Low;
	public GameObject Caution;
	public GameObject Noise_base_1;
	public GameObject Noise_base_2;
	public GameObject Noise_1;
	public GameObject Noise_2;
	public GameObject Noise_dot_1;
	public GameObject Noise_dot_2;
	public GameObject Noise_reb;
	public GameObject Noise_reb_base;
	public GUIStyle customGuiStyle1;
	public ShakeManager shake;
	public int Shake_Result = 1;
	public int Shake_Val = 1;
	public AudioClip _sound1;
	public AudioClip _sound2;

	//fv2の音が変わったらここも変わるので注意してね
	void Start () {
		// Plays the first sound clip once, at the world origin, as the scene starts.
		AudioSource.PlayClipAtPoint(_sound1, Vector3.zero);
	}
	void Update(){
		// While the shake phase runs, the gauge follows the shake total.
		if( shake.shakeFlg ){
			Shake_Val = (int)shake.finishParam;
		}
	}
	void Scene_1(){
			// The main timeline and the run clip both start one second in rather than at zero.
			MainAnim.animation["SCR_jump_animation"].time = 1;
			MainAnim.animation.Play("SCR_jump_animation");
			Scene1.animation["Cut_1_run_edit"].time = 1;
			Scene1.animation.Play("Cut_1_run_edit");
			Scene1.SetActive(true);
			Scene1.animation.Play("Cut_1_run_edit");
			// Accel_Idle plays at twice its normal rate.
			Char_Anim.animation["Accel_Idle"].speed = 2;
			Char_Anim.animation.Play("Accel_Idle");
	}

	/// <summary>
	/// Shows the noise camera with its clip playing forward, plus the two dot overlays; the
	/// countdown coroutine later plays the same clip backward.
	/// </summary>
	void Noise_On(){
		Noise_Cam.SetActive(true);
		Noise_Cam.animation.Play("Noise_Cam");
		Noise_dot_1.SetActive(true);
		Noise_dot_2.SetActive(true);
	}
	/// <summary>
	/// Hides the noise camera and both base layers; the dot overlays are turned off separately by
	/// Scene_3 and the countdown coroutine.
	/// </summary>
	void Noise_Off(){
		Noise_Cam.SetActive(false);
		Noise_base_1.SetActive(false);
		Noise_base_2.SetActive(false);
	}
	/// <summary>
	/// Hands over from the run camera Cut1_Cam_1 to Cut3_Cam_1, clears the caution overlay and
	/// starts the braking clip.
	/// </summary>
	void Scene_2(){
			Caution.SetActive(false);
			Char_Anim.animation.Play("Brake");
			Cut3_Cam_1.SetActive(true);
			Cut3_Cam_1_FV.animation.Play("Cut_3_Cam_1");
			Cut3_Cam_1.animation.Play("Cut3_Cam_1_Clip");
			Cut1_Cam_1.SetActive(false);
	}
	void Brake_Animation(){
		Char_Anim.animation.Play("Brake_back");
	}
	//さほどスローでないズレを再生させ続けるアニメーション
	void Idle_Change(){
		// Idle plays at half speed and is blended in over 0.1 seconds.
		Char_Anim.animation["Idle"].speed = 0.5f;
		Char_Anim.animation.CrossFade("Idle", 0.1f);
	}
	/// <summary>
	/// Clears the noise layers, brings in the third cut camera with its clip at double speed, and
	/// puts the character into Seat_Last.
	/// </summary>
	void Cut3Cam3(){
		Noise_1.SetActive(false);
		Noise_2.SetActive(false);
		Cut3_Cam_3.animation["Cut3_Cam_3_Clip"].speed = 2;
		Cut3_Cam_3.animation.Play("Cut3_Cam_3_Clip");
		Cut3_Cam_3.SetActive(true);
		Char_Anim.animation.Play("Seat_Last");
	}
	void Cut3Cam4(){
		Cut3_Cam_4.SetActive(true);
		Cut3_Cam_3.SetActive(false);
		Cut3_Cam_4.animation.Play("Cut3_Cam_4_Clip");
	
	}
	void Seat(){
		// Seat plays at 0.35 of normal speed and Seat_Ready at 0.3, stretching both poses out.
		Char_Anim.animation["Seat"].speed = 0.35f;
		Char_Anim.animation.Play("Seat");	
	}
	void SeatReady(){
		Char_Anim.animation["Seat_Ready"].speed = 0.3f;
		Char_Anim.animation.Play("Seat_Ready");	
	}
	void Door(){
		FV2_LED_p01.animation.Play("door");
	}
	/// <summary>
	/// Returns to the run camera and plays the reverse run clip on Scene1, which Stop_FV2 later
	/// freezes and the countdown coroutine resumes.
	/// </summary>
	void Scene_3(){
			Cut1_Cam_1.SetActive(true);
			Cut3_Cam_3.SetActive(false);
			Scene1.animation.Play("Cut_4_run_back_edit");
			Noise_dot_1.SetActive(false);
			Noise_dot_2.SetActive(false);
	}
	void Pictgram(){
		Cut3_Pictgram.SetActive(true);
	}
	void Pictgram_arrow_many(){
		UI_arrow_many.SetActive(true);
	}
	/// <summary>
	/// Swaps the many-arrows pictogram for the single arrow; Pictgram_Off hides the single one
	/// again.
	/// </summary>
	void Pictgram_arrow_single(){
		UI_arrow_many.SetActive(false);
		UI_arrow_single.SetActive(true);
	}
	void Stop_FV2(){
		
			// Speed 0 holds the clip at its current time without stopping it, so setting the speed
			// back to 1 resumes from the same frame.
			Scene1.animation["Cut_4_run_back_edit"].speed=0;
	}
	void Pictgram_Off(){
		Cut3_Pictgram.SetActive(false);
		UI_arrow_single.SetActive(false);
	}
	/// <summary>
	/// Runs in this order: freeze the main timeline, then three one-second countdown waits, then
	/// the shake window. The window lasts 7 + 3 = 10 seconds, with the charge prompt shown only for
	/// the first 7. Then the final shake type is latched, the noise clip plays backward for 5
	/// seconds, and both timelines resume. The closing 1.4 and 1.8 second waits only delay the end
	/// of the coroutine.
	/// </summary>
	IEnumerator Stop_10sec_2sec(){
		AudioSource.PlayClipAtPoint(_sound2, Vector3.zero);
			UI_Count_Down.SetActive(false);
			UI_Count_Down.animation.Stop();
			MainAnim.animation["SCR_jump_animation"].speed = 0;
			GameManager.I.PleaseWait = false;
			Debug.Log ("Wait 3 Sec");
			UI_Count_Down.SetActive(true);
			UI_Count_Down.animation.Play("count_down");
			MainAnim.animation["SCR_jump_animation"].speed = 0;
			yield return new WaitForSeconds(1.0f);
			yield return new WaitForSeconds(1.0f);
			yield return new WaitForSeconds(1.0f);
			Debug.Log ("Wait 10 Sec");
			UI_Count_Down.SetActive(false);

			// Read before the window opens, so the result and the gauge start from whatever the
			// shaker already holds.
			Shake_Result = shake.finishType;
			Shake_Val = (int)shake.finishParam;
			// While this flag is true, Update copies finishParam into Shake_Val every frame.
			shake.shakeFlg = true;
			UI_Tameru.SetActive (true);
			Shake_Count_Down.SetActive(true);
			yield return new WaitForSeconds(7.0f);
			UI_Tameru.SetActive (false);

			yield return new WaitForSeconds(3.0f);
			Shake_Count_Down.SetActive(false);
			shake.shakeFlg = false;
			// Latched after the full ten seconds, this value decides which jump cut and result
			// panel follow.
			Shake_Result = shake.finishType;

			Cut1_Cam_1.SetActive(false);
			Noise_Cam.SetActive(true);
			// Speed -1, with time set to the clip's length, plays the noise clip backward from its
			// end, reversing the effect that Noise_On plays forward.
			Noise_Cam.animation["Noise_Cam"].speed = -1;
			Noise_Cam.animation["Noise_Cam"].time = Noise_Cam.animation["Noise_Cam"].length ;
			Noise_reb.SetActive(true);
			Noise_reb_base.SetActive(true);
			Noise_dot_1.SetActive(false);
			Noise_dot_2.SetActive(false);
			Noise_Cam.animation.Play("Noise_Cam");
			yield return new WaitForSeconds(5.0f);
			Noise_Cam.SetActive(false);
			// Both timelines were held at speed 0; restoring their speed resumes them where they
			// stopped.
			MainAnim.animation["SCR_jump_animation"].speed = 1.0f;
			Scene1.animation["Cut_4_run_back_edit"].speed = 1;
			Cut1_Cam_1.SetActive(true);
			yield return new WaitForSeconds(1.4f);
			yield return new WaitForSeconds(1.8f);
	}
	/// <summary>
	/// Shake_Result 1, 2 or 3 enables the matching jump camera and vehicle; any other value enables
	/// neither, and only hides Scene1.
	/// </summary>
	void Scene_4_Jump(){
		
			Scene1.SetActive(false);	
			if(Shake_Result == 1 ){
				Cut4_Cam_1.SetActive(true);
				Cut4_FV2_1.SetActive(true);
			}
			if(Shake_Result == 2){
				Cut4_Cam_2.SetActive(true);
				Cut4_FV2_2.SetActive(true);
			} 
			if (Shake_Result == 3){ 
				Cut4_Cam_3.SetActive(true);
				Cut4_FV2_3.SetActive(true);
			}
	}
	void SlowMotion(){
		// A scale of 0.1 slows scaled-time animation and WaitForSeconds to a tenth, until
		// Whiteout_Anim sets it back to 1.
		Time.timeScale = 0.1f;
	}
	/// <summary>
	/// Time scale is restored first, so the four-second wait runs in normal time. Result 1 shows
	/// the low panel, 2 the mid panel, and 3 the high panel.
	/// </summary>
	IEnumerator Whiteout_Anim (){
	
			Time.timeScale = 1.0f;
			Whiteout.animation.Play("whiteout");
			if(Shake_Result == 1){
				Result_Low.SetActive(true);
				Result_Low.animation.Play("result");
			}
			if (Shake_Result == 2) {
				Result_Mid.SetActive(true);
				Result_Mid.animation.Play("result");
			}
			if (Shake_Result == 3) {
				Result_High.SetActive(true);
				Result_High.animation.Play("result");
			}
			yield return new WaitForSeconds(4.0f);
			GameManager.I.JumpFadeScene(eScene.Ranking);
	}
}
