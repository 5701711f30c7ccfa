/*
 * Drives a jump cutscene that mirrors the steps of SCR_Jump_scene on a jump_animation timeline,
 * playing its sounds through the game's sound manager. Several steps (Noise_On, Skip1, Skip2,
 * Skip2Shake) jump the main timeline to fixed times instead of letting it play through. Update
 * ties the show to a server clock. Once the server reports a start time for the course jump,
 * Update works out when the shake phase begins, and on reaching that moment it jumps straight to
 * the frozen pre-shake state. The countdown, shake window, result choice and ranking hand-off
 * follow in Stop_10sec_2sec, Scene_4_Jump and Whiteout_Anim.
 */
using UnityEngine;
using System.Collections;

public class SIM_Jump_scene : MonoBehaviour {
	public GameObject UI_Count_Down;
	public GameObject Shake_Count_Down;
	public GameObject UI_Tameru;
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
	public int Shake_Result = 1;
	public int Shake_Val = 1;
	public ShakeManager shake;
	long ShakeStartTime;
	long JumpStartTime;
	bool SkipFlg;

	//fv2の音が変わったらここも変わるので注意してね
	void Start () {
		// Starts the first jump sound through the game's sound manager as the scene opens.
		GameManager.I.SoundManager.LoadAndPlaySE("fv2_onlinejump_1",true);
	}

	void Update(){

		// Computed once, as soon as the server reports a start time for FV2_CourseJump; before that both
		// times stay at 0.
		if( ShakeStartTime == 0 && ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) > 0 ){
			// The shake phase begins once the race limit, the jump wait and the countdown have all
			// passed after the server's scene time; JumpStartTime is the same sum without the
			// countdown. For example, scene time T with limits R, W and C gives T+R+W+C, in
			// whatever units GetSceneTime returns.
			ShakeStartTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) 
						   + GameManager.I.GameData.System.RaceTimeLimit 
						   + GameManager.I.GameData.System.JumpWaitTime 
						   + GameManager.I.GameData.System.CountDowmTime;
			JumpStartTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) 
						   + GameManager.I.GameData.System.RaceTimeLimit 
						   + GameManager.I.GameData.System.JumpWaitTime;
		}

		// SkipFlg makes the skip run only once, and only after a start time exists and the server
		// clock has reached it, so a late start still lands at the shake point.
		if( !SkipFlg && ShakeStartTime > 0 && ServerProcess.TimeServerContact.I.GetNowTime() >= ShakeStartTime ){
			SkipFlg = true;
			Skip2Shake();
		}

		// While the shake phase runs, the gauge follows the shake total.
		if( shake.shakeFlg ){
			Shake_Val = (int)shake.finishParam;
		}

	}

	/// <summary>
	/// Puts the scene into the state the countdown coroutine expects: main timeline at 40 s,
	/// pictogram hidden, and the reverse run clip held at 10 s with speed 0 so it does not advance.
	/// </summary>
	void Skip2Shake(){
		MainAnim.animation["jump_animation"].time = 40f;
		MainAnim.animation.Play("jump_animation");

		Pictgram_Off();

		Scene1.animation["Cut_4_run_back_edit"].time = 10;
		Scene1.animation["Cut_4_run_back_edit"].speed=0;
	}

	void Scene_1(){

		// The main timeline starts 2.5 s in, and the run clip plays at 1.3 times normal speed.
		MainAnim.animation["jump_animation"].time = 2.5f;
		MainAnim.animation.Play("jump_animation");
		Scene1.animation["Cut_1_run_edit"].speed = 1.3f;
		Scene1.animation.Play("Cut_1_run_edit");
		Scene1.SetActive(true);
		Scene1.animation.Play("Cut_1_run_edit");

		Char_Anim.animation["Accel_Idle"].speed = 2;
		Char_Anim.animation.Play("Accel_Idle");
	}
	//秒数を合わせるためのスキップ

	void Noise_On(){
		
		
		// This step shows no noise; instead, both the main timeline and the run clip jump to 25 s.
		// The seated cut-three state is then applied at once through SeatReady, Cut3Cam4 and
		// Noise_Off, after the noise layers, run camera and caution overlay are hidden.
		MainAnim.animation["jump_animation"].time = 25f;
		MainAnim.animation.Play("jump_animation");
		
		Scene1.animation["Cut_1_run_edit"].time = 25;
		Scene1.animation.Play("Cut_1_run_edit");
		Noise_1.SetActive(false);
		Noise_2.SetActive(false);
		Cut1_Cam_1.SetActive(false);
		Caution.SetActive(false);
		SeatReady();
		Cut3Cam4();
		Noise_Off();
	}
	
	void Noise_Off(){
		Noise_Cam.SetActive(false);
		Noise_base_1.SetActive(false);
		Noise_base_2.SetActive(false);
	}
	void Scene_2(){
		// Hands over from the run camera to Cut3_Cam_1, clears the caution overlay and starts the
		// braking clip.
		Caution.SetActive(false);
		Char_Anim.animation.Play("Brake");
		Cut3_Cam_1.SetActive(true);
		Cut3_Cam_1_FV.animation.Play("Cut_3_Cam_1");
		Cut3_Cam_1.animation.Play("Cut3_Cam_1_Clip");
		Cut1_Cam_1.SetActive(false);
	}
	void Skip1(){
		// Skip1 and Skip2 move the main timeline to 14.5 s and 18.5 s; Play keeps it running from
		// there.
		MainAnim.animation["jump_animation"].time = 14.5f;
		MainAnim.animation.Play("jump_animation");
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
	void Cut3Cam3(){
		
		
							// Replaces the first cut-three camera and the noise layers with the
							// third camera, its clip at 2.5 times speed, and seats the character.
							Cut3_Cam_1.SetActive(false);
							Noise_1.SetActive(false);
							Noise_2.SetActive(false);
							Cut3_Cam_3.animation["Cut3_Cam_3_Clip"].speed = 2.5f;
							Cut3_Cam_3.animation.Play("Cut3_Cam_3_Clip");
							Cut3_Cam_3.SetActive(true);
							Char_Anim.animation.Play("Seat_Last");
	}
	void Skip2(){
		MainAnim.animation["jump_animation"].time = 18.5f;
		MainAnim.animation.Play("jump_animation");
		
	}
	void Cut3Cam4(){
		// Hands over from the third cut camera to the fourth.
		Cut3_Cam_4.SetActive(true);
		Cut3_Cam_3.SetActive(false);
		Cut3_Cam_4.animation.Play("Cut3_Cam_4_Clip");
		
	}
	void Seat(){
		// Seat plays at 0.35 of normal speed and Seat_Ready at 0.3.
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
	/// Returns to the run camera and plays the reverse run clip on Scene1, which Stop_FV2 freezes
	/// and the countdown coroutine resumes.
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
	}
	void Pictgram_arrow_single(){
	}
	void Stop_FV2(){
		// Speed 0 holds the clip at its current time, so setting the speed back to 1 resumes from
		// the same frame.
		Scene1.animation["Cut_4_run_back_edit"].speed=0;
	}
	void Pictgram_Off(){
		Cut3_Pictgram.SetActive(false);
	}
	/// <summary>
	/// Freezes the main timeline, waits three one-second countdown steps, then opens a ten-second
	/// shake window (7 + 3 s) with the charge prompt visible throughout. After that the final shake
	/// type is latched, the noise clip plays backward for 5 seconds, and both timelines resume. The
	/// closing 1.4 and 1.8 second waits only delay the end of the coroutine.
	/// </summary>
	IEnumerator Stop_10sec_2sec(){
			GameManager.I.SoundManager.LoadAndPlaySE("fv2_onlinejump_2",true);

			UI_Count_Down.SetActive(false);
			UI_Count_Down.animation.Stop();
			MainAnim.animation["jump_animation"].speed = 0;
			GameManager.I.PleaseWait = false;
			Debug.Log ("Wait 3 Sec");
			UI_Count_Down.SetActive(true);
			UI_Count_Down.animation.Play("count_down");
			MainAnim.animation["jump_animation"].speed = 0;
			yield return new WaitForSeconds(1.0f);
			yield return new WaitForSeconds(1.0f);
			yield return new WaitForSeconds(1.0f);
			Debug.Log ("Wait 10 Sec");
			UI_Count_Down.SetActive(false);
		
		// Read before the window opens, so the result and the gauge start from whatever the shaker
		// already holds.
		Shake_Result = shake.finishType;
		Shake_Val = (int)shake.finishParam;
		// While this flag is true, Update copies finishParam into Shake_Val every frame.
		shake.shakeFlg = true;
		UI_Tameru.SetActive (true);
		Shake_Count_Down.SetActive(true);
		yield return new WaitForSeconds(7.0f);
		yield return new WaitForSeconds(3.0f); 
		UI_Tameru.SetActive (false);

		Shake_Count_Down.SetActive(false);
		shake.shakeFlg = false;
		// Latched after the full ten seconds, this value picks the jump cut and the result panel.
		Shake_Result = shake.finishType;
			Cut1_Cam_1.SetActive(false);
			Noise_Cam.SetActive(true);
			// Speed -1, with time set to the clip's length, plays the noise clip backward from its
			// end.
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
			MainAnim.animation["jump_animation"].speed = 1.0f;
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
	/// Time scale is restored first, so the four-second wait runs in normal time. Results 1, 2 and
	/// 3 show the low, mid and high panels.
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
