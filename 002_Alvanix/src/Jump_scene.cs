/*
 * Directs the online jump sequence. Parameterless private methods seek, speed up or freeze the
 * jump_animation and Scene1 clips, swap cameras and noise overlays, and play character clips.
 * Stop_10sec_2sec freezes jump_animation through a three-second count and a ten-second
 * ShakeManager window, then records finishType in Shake_Result. Scene_4_Jump and Whiteout_Anim
 * each pick one of three cut or result sets by Shake_Result, and Whiteout_Anim then fades to the
 * ranking scene. Update separately derives two start times from the server scene clock.
 */
using UnityEngine;
using System.Collections;
using ServerProcess;


public class Jump_scene : MonoBehaviour {
	//CountDown数字
	public GameObject UI_Count_Down;
	public GameObject Shake_Count_Down;
	//追えるぞ笑icon
	public GameObject UI_Tameru;
	//puctgram
	public GameObject UI_arrow_many;
	public GameObject UI_arrow_single;
	//場面切り替え用
	public GameObject Scene1;
	//画面用Cameraとオブジェクト
	public GameObject Cut1_Level_1;
	public GameObject Cut1_Cam_1;
	//走行用Camera
	public GameObject Cut3_Cam_1;
	public GameObject Cut3_Cam_1_FV;
	public GameObject Cut3_Cam_3;
	public GameObject Cut3_Cam_4;

	//puctgram
	public GameObject Cut3_Pictgram;

	//Noise
	public GameObject Noise_Cam;

	//led
	public GameObject FV2_LED_p01;

	public GameObject CAM_L1;
	//9_28追記分
	public GameObject Cut4_Cam_1;
	public GameObject Cut4_FV2_1;
	
	public GameObject Cut4_Cam_2;
	public GameObject Cut4_FV2_2;
	
	public GameObject Cut4_Cam_3;
	public GameObject Cut4_FV2_3;
	//9_28追記分
	
	//アニメ用変数(車種用アニメーション制御用)
	public GameObject MainAnim;
	
	//アニメ用変数(Char用アニメーション制御用)
	public GameObject Char_Anim;
	public GameObject Jump_Char_Anim;
	
	//数字制御用のObject
	public GameObject CountDown;
	
	//4_TextComp
	public GameObject Cut4_Text_comp;
	
	//Whiteout_RESULT
	public GameObject Whiteout;
	
	//Result用変数
	public GameObject Result_High;
	public GameObject Result_Mid;
	public GameObject Result_Low;
	
	public GameObject Caution;
	
	//Noise2
	public GameObject Noise_base_1;
	public GameObject Noise_base_2;
	
	
	public GameObject Noise_1;
	public GameObject Noise_2;
	public GameObject Noise_dot_1;
	public GameObject Noise_dot_2;
	public GameObject Noise_reb;
	public GameObject Noise_reb_base;
	
	public int Shake_Result = 1;//各変数に値を格納
	public int Shake_Val = 1;
	
	//シェークManager
	public ShakeManager shake;
	
	public GUIStyle customGuiStyle1;
	// 制御用変数
	public bool IconDelFlg;

	/// <summary>
	/// Both values are on the server scene clock, and zero means not yet computed.
	/// </summary>
	private long ShakeStartTime;	// シェイクフェーズの開始時間
	private long JumpStartTime;		// カツアゲフェーズの開始時間

	private bool SkipFlg;

	// Use this for initialization
	void Start () {
		//スペシャル_start
		GameManager.I.SoundManager.LoadAndPlaySE("fv2_onlinejump_1", true);
		//スペシャル_end
	}

	void Update () {
		// This runs once, because ShakeStartTime becomes non-zero on the first frame the server
		// reports a positive scene time. The jump starts after the race limit plus the jump wait,
		// and the shake one countdown later. With a scene time of 1000 and values 60, 5 and 3,
		// JumpStartTime is 1065 and ShakeStartTime is 1068.
		if (ShakeStartTime == 0
				&& ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) > 0) {

			ShakeStartTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump)
					+ GameManager.I.GameData.System.RaceTimeLimit + GameManager.I.GameData.System.JumpWaitTime
					+ GameManager.I.GameData.System.CountDowmTime;

			JumpStartTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump)
					+ GameManager.I.GameData.System.RaceTimeLimit + GameManager.I.GameData.System.JumpWaitTime;
		}
	}

	/// <summary>
	/// Seeks jump_animation to 40 seconds, hides the arrows and the pictogram, and parks
	/// Cut_4_run_back_edit at 10 seconds with speed 0. Stop_10sec_2sec later sets that speed back
	/// to 1.
	/// </summary>
	private void Skip2Shake(){

		MainAnim.animation["jump_animation"].time = 40f;
		MainAnim.animation.Play("jump_animation");

		UI_arrow_many.SetActive(false);
		//pcutgram
		Pictgram_Off();

		Scene1.animation["Cut_4_run_back_edit"].time = 10f;
		Scene1.animation["Cut_4_run_back_edit"].speed = 0f;
	}

	private void Scene_1(){
		
		MainAnim.animation["jump_animation"].time = 2.5f;
		MainAnim.animation.Play("jump_animation");
		
		Scene1.animation["Cut_1_run_edit"].speed = 1.3f;
		Scene1.animation.Play("Cut_1_run_edit");
		
		//Cut_1_Cam
		Scene1.SetActive(true);
		
		Scene1.animation.Play("Cut_1_run_edit");
		Char_Anim.animation["Accel_Idle"].speed = 2.0f;
		Char_Anim.animation.Play("Accel_Idle");
		
	}

	/// <summary>
	/// Seeks both jump_animation and Cut_1_run_edit to 25 seconds and hides the noise and caution
	/// objects. It then runs SeatReady, Cut3Cam4 and Noise_Off in that order.
	/// </summary>
	private void Noise_On(){
		
		MainAnim.animation["jump_animation"].time = 25f;
		MainAnim.animation.Play("jump_animation");
		
		Scene1.animation["Cut_1_run_edit"].time = 25f;
		Scene1.animation.Play("Cut_1_run_edit");
		
		Noise_1.SetActive(false);
		Noise_2.SetActive(false);
		
		Cut1_Cam_1.SetActive(false);
		
		Caution.SetActive(false);

		SeatReady();
		Cut3Cam4();
		
		Noise_Off();
		
	}

	private void Noise_Off(){
		Noise_Cam.SetActive(false);
		Noise_base_1.SetActive(false);
		Noise_base_2.SetActive(false);
	}


	private void Scene_2(){

		Caution.SetActive(false);
		
		Char_Anim.animation.Play("Brake");
		
		Cut3_Cam_1.SetActive(true);
		Cut3_Cam_1_FV.animation.Play("Cut_3_Cam_1");
		Cut3_Cam_1.animation.Play("Cut3_Cam_1_Clip");
		Cut1_Cam_1.SetActive(false);
		
	}

	private void Skip1(){
		MainAnim.animation["jump_animation"].time = 14.5f;
		MainAnim.animation.Play("jump_animation");
	}

	private void Brake_Animation(){
		Char_Anim.animation.Play("Brake_back");
	}

	private void Idle_Change(){
		Char_Anim.animation["Idle"].speed = 0.5f;
		Char_Anim.animation.CrossFade("Idle",0.1f);
	}

	private void Cut3Cam3 (){
		
		Cut3_Cam_1.SetActive(false);
		
		Noise_1.SetActive(false);
		Noise_2.SetActive(false);
		
		Cut3_Cam_3.animation["Cut3_Cam_3_Clip"].speed = 2.5f;
		
		Cut3_Cam_3.animation.Play("Cut3_Cam_3_Clip");
		
		Cut3_Cam_3.SetActive(true);
		
		Char_Anim.animation.Play("Seat_Last");
		
	}

	private void Skip2(){
		
		MainAnim.animation["jump_animation"].time = 18.5f;
		MainAnim.animation.Play("jump_animation");
		
	}
	
	private void Cut3Cam4(){
		
		Cut3_Cam_4.SetActive(true);
		Cut3_Cam_3.SetActive(false);
		Cut3_Cam_4.animation.Play("Cut3_Cam_4_Clip");
		
	}

	//set
	private void Seat(){
		Char_Anim.animation["Seat"].speed = 0.35f;
		Char_Anim.animation.Play("Seat");
	}

	private void SeatReady(){
		
		Char_Anim.animation["Seat_Ready"].speed = 0.3f;
		Char_Anim.animation.Play("Seat_Ready");
		
	}
	
	private void Door(){
		// IconDelFlg is public and is only ever set here; nothing in this class clears it.
		IconDelFlg = true;
		FV2_LED_p01.animation.Play("door");
		
	}

	private void Scene_3(){
		//Scene1,Cut3for
		
		Cut1_Cam_1.SetActive(true);
		Cut3_Cam_3.SetActive(false);
		Scene1.animation.Play("Cut_4_run_back_edit");
		
		Noise_dot_1.SetActive(false);
		Noise_dot_2.SetActive(false);
	}

	//pict
	private void Pictgram(){
		Cut3_Pictgram.SetActive(true);
	}
	private void Pictgram_arrow_many(){
		UI_arrow_many.SetActive(true);
	}
	private void Pictgram_arrow_single(){
		UI_arrow_many.SetActive(false);
		
		UI_arrow_single.SetActive(true);
	}
	private void Stop_FV2(){
		// This freeze holds until Stop_10sec_2sec restores speed 1 after the noise.
		Scene1.animation["Cut_4_run_back_edit"].speed = 0f;
	}
	private void Pictgram_Off(){
		Cut3_Pictgram.SetActive(false);
		UI_arrow_single.SetActive(false);
	}
	//アニメのスピードをコントロール
	
	private System.Collections.IEnumerator Stop_10sec_2sec(){

		// Timeline: a 3 s countdown, a 10 s shake window with UI_Tameru hidden after 7 s, 5 s of
		// reversed noise, then 3.2 s of waits after resuming. That is 21.2 s in all at a time
		// scale of 1, and jump_animation stays at speed 0 until the noise ends.
		GameManager.I.SoundManager.LoadAndPlaySE("fv2_onlinejump_2", true);
		
		UI_Count_Down.SetActive(false);
		UI_Count_Down.animation.Stop();
		MainAnim.animation["jump_animation"].speed = 0f;

		GameManager.I.PleaseWait = false;

		Debug.Log("Wait 3 Sec");
		UI_Count_Down.SetActive(true);
		UI_Count_Down.animation.Play("count_down");
		MainAnim.animation["jump_animation"].speed = 0f;
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1f);
		
		Debug.Log("Wait 10 Sec");
		UI_Count_Down.SetActive(false);
		
		// These are read before shaking starts. Only Shake_Result is read again after the window,
		// so Shake_Val keeps this earlier value.
		Shake_Result = shake.finishType;
		Shake_Val = (int)shake.finishParam;
		
		// shakeFlg is true for exactly the ten seconds in which the shake countdown is shown.
		shake.shakeFlg = true;
		UI_Tameru.SetActive(true);
		Shake_Count_Down.SetActive(true);
		
		yield return new WaitForSeconds(7f);
		UI_Tameru.SetActive(false);
		yield return new WaitForSeconds(3f);
		
		Shake_Count_Down.SetActive(false);
		shake.shakeFlg = false;
		
		Shake_Result = shake.finishType;
		
		Cut1_Cam_1.SetActive(false);
		//Noise GoGo GoGoChange Scene
		Noise_Cam.SetActive(true);
		// Speed -1 with time set to the clip length makes Noise_Cam play backwards from its end.
		Noise_Cam.animation["Noise_Cam"].speed = -1;
		Noise_Cam.animation["Noise_Cam"].time = Noise_Cam.animation["Noise_Cam"].length;		
		Noise_reb.SetActive(true);		
		Noise_reb_base.SetActive(true);
		Noise_dot_1.SetActive(false);
		Noise_dot_2.SetActive(false);
		
		Noise_Cam.animation.Play("Noise_Cam");
		
		yield return new WaitForSeconds(5f);
		Noise_Cam.SetActive(false);
		
		MainAnim.animation["jump_animation"].speed = 1f;
		
		Scene1.animation["Cut_4_run_back_edit"].speed = 1f;
		Cut1_Cam_1.SetActive(true);

		yield return new WaitForSeconds(1.4f);
		
		yield return new WaitForSeconds(1.8f);
		//(3.4)終了
		
	}
	
	private void Scene_4_Jump(){
		
		
		Scene1.SetActive(false);
		//resutに入るよん☆
		
		
		if (Shake_Result==1) {
			Cut4_Cam_1.SetActive(true);
			Cut4_FV2_1.SetActive(true);
			
		}
		if (Shake_Result==2) {
			Cut4_Cam_2.SetActive(true);
			Cut4_FV2_2.SetActive(true);
		}
		if (Shake_Result==3) {
			Cut4_Cam_3.SetActive(true);
			Cut4_FV2_3.SetActive(true);
		}
	}
	
	private void SlowMotion(){
		
		// A time scale of 0.1 also stretches WaitForSeconds. Whiteout_Anim restores 1 before its
		// own wait.
		Time.timeScale = 0.1f;
	}
	
	private System.Collections.IEnumerator Whiteout_Anim(){
		
		Time.timeScale = 1f;
		
		Whiteout.animation.Play("whiteout");
		
		// Result 1 shows the low set and 3 the high set. These are the same numbers Scene_4_Jump
		// maps to cut sets 1 and 3.
		if (Shake_Result==1) {
			Result_Low.SetActive(true);
			Result_Low.animation.Play("result");
		}
		
		if (Shake_Result==2) {
			Result_Mid.SetActive(true);
			Result_Mid.animation.Play("result");
		}
		
		if (Shake_Result==3) {
			Result_High.SetActive(true);
			Result_High.animation.Play("result");
		}
		
		yield return new WaitForSeconds(4f);
		// This runs four seconds after the whiteout starts.
		GameManager.I.JumpFadeScene(eScene.Ranking);		
	}	
}
