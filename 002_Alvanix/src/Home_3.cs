/*
 * Runs the home screen's sub-menus in a Unity scene built from SWF movie clips: about pages,
 * mission list, tutorial pages, course select, an illumination-unlock dialog, and championship and
 * event-join dialogs. Start builds every clip once and wires its buttons through the menu
 * manager's button handler. Seq_change then swaps which clip sits on the stage, tracking it in
 * now_seq, currentDisplay and currentDisplay2. The Visible setter shows the screen and replays any
 * sequence stored in Temporary.HomeJumpSeq, or removes the open clips when hiding. Update polls
 * the time server each frame to scroll the mission list, run the championship countdown, raise the
 * event alert once, and switch to the Garage menu when a joined match begins.
 */
using System;
using System.Collections;
using Alvanix.rLib;
using ServerProcess;
using pumpkin.display;
using pumpkin.tweener;
using pumpkin.text;
using UnityEngine;

/// <summary>
/// Registered with the menu manager as "Home" in Awake; the manager toggles it through Visible.
/// </summary>
public class Home_3 : MonoBehaviour, iSwfMenu
{
	public GameObject Origin_obj;
	
	private pumpkin.display.Stage stage;
	private MovieClip BGMc;
	private MovieClip AboutMc;
	private MovieClip MissionMc;
	private MovieClip Tutorial1Mc;
	private MovieClip Tutorial2Mc;
	private MovieClip Tutorial3Mc;
	private MovieClip Tutorial4Mc;
	private MovieClip CourseSelMc;
	private MovieClip IllumiDiaMc;
	private MovieClip IllumiMisDiaMc;
	private MovieClip ChampshipCheckMc;
	private MovieClip ChampshipJoinMc;
	private MovieClip EventJoinMc;
	private MovieClip ErrorDiaMc;
	private MovieClip CourseImageMc;
	
	private MovieClip of1_l_btn;
	private MovieClip of1_r_btn;
	private TextField of1_stage_dtext;
	private TextField of1_time_dtext;
	private TextField of1_score_dtext;
	private TextField c1_time_dtext;
	private TextField i1_illumi_name_dtext;
	private TextField m2_illumi_name_dtext;
	
	/// <summary>
	/// Shared buffer that GetTimeStr rebuilds on every call and then returns.
	/// </summary>
	private string now_time;
	/// <summary>
	/// Zero-based About page, 0 to 15; the clip frame shown is about_page + 1.
	/// </summary>
	private int about_page;
	/// <summary>
	/// Zero-based course index; course_max is the number of selectable courses, capped at 20.
	/// </summary>
	private int now_course;
	private int course_max;
	
	/// <summary>
	/// Screen currently on stage; alert_pos_seq keeps the screen to return to when the event alert
	/// closes.
	/// </summary>
	private HomeSeq now_seq;
	private HomeSeq alert_pos_seq;
	/// <summary>
	/// Running tutorial page index that Seq_change adds to; 0 to 2 pick pages one to three, and
	/// anything else shows page four.
	/// </summary>
	private int Tuto_seq;
	private RobbyManager robby;
	
	/// <summary>
	/// Main clip on stage; currentDisplay2 holds a secondary clip, either the stat graph or the
	/// course image.
	/// </summary>
	private DisplayObject currentDisplay;
	private DisplayObject currentDisplay2;
	private bool Jp;
	/// <summary>
	/// HomeJumpFlag allows one Garage jump per showing; GoHomeFlag drops repeated home requests
	/// while the illumination fetch runs.
	/// </summary>
	private bool HomeJumpFlag;
	
	private bool GoHomeFlag;
	
	/// <summary>
	/// Showing resets now_seq to NONE before replaying HomeJumpSeq, so Seq_change cannot delete
	/// illumination left from an earlier dialog. HomeJumpSeq is cleared afterwards so the jump
	/// plays only once, and both flags are reset for the new showing.
	/// </summary>
	public bool Visible
	{
		set
		{
			transform.parent.gameObject.SetActive(value);
			if(value)
			{
				stage.addChild(BGMc);
				now_seq = HomeSeq.NONE;
				
				Seq_change(GameManager.I.GameData.Temporary.HomeJumpSeq,0,false);
				GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.NONE;
				
				HomeJumpFlag = false;
				GoHomeFlag = false;
			}
			else
			{
				// Whenever a main clip is still open at hide time, the illumination is deleted as
				// well, whichever screen was showing.
				stage.removeChild(BGMc);
				if(currentDisplay != null)
				{
					stage.removeChild(currentDisplay);
					currentDisplay = null;
					IlluminationManager illumination = Origin_obj.GetComponent<IlluminationManager>();
					illumination.Delete();
				}
				if(currentDisplay2 != null)
				{
					stage.removeChild(currentDisplay2);
					currentDisplay2 = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Four-quadrant stat graph for the illumination dialog; graphParts holds its quadrants in the
	/// order changeVal's destination rows expect.
	/// </summary>
	public MovieClip graphMc;
	public MovieClip[] graphParts;
	
	private HomeMenuManager menuManager;
	private SlideMonitor slideMonitor;	
	
	/// <summary>
	/// Runs before Start, so the menu manager registration and the TimeServerContact instance both
	/// exist before Start reads the server time.
	/// </summary>
	private void Awake()
	{
		Debug.Log("AwakeH");
		pumpkin.display.MovieClipOverlayCameraBehaviour.overlayCameraName = "Main Camera";
		
		menuManager = GameObject.Find("MenuManager").GetComponent<HomeMenuManager>();
		menuManager.Regist("Home",this);
		
		slideMonitor = GetComponent<SlideMonitor>();
		
		TimeServerContact.CreateInstance();
	}	
	
	private void Start()
	{	
		Jp = (Application.systemLanguage.ToString().Equals("Japanese"))?true:false;
		stage = pumpkin.display.MovieClipOverlayCameraBehaviour.instance.stage;
		// The background is created here but only added to the stage by the Visible setter.
		BGMc = SetMainMC("SwfData/bgset.swf:bgset");
		
		graphMc = SetMainMC("SwfData/I.swf:graph");
		graphMc.x = 568;
		graphMc.y = 275;
		graphParts = new MovieClip[]
		{
			graphMc.getChildByName<MovieClip>("Graph_lt"),
			graphMc.getChildByName<MovieClip>("Graaph_rt"),
			graphMc.getChildByName<MovieClip>("Graph_rb"),
			graphMc.getChildByName<MovieClip>("Graph_lb"),
		};
		AboutMc = SetMainMC("SwfData/U.swf:U_1");
		SetEventMC(AboutMc, "u1_cancel_btn", onButtonHomeMenu, null, "cancel");
		SetEventMC(AboutMc, "u1_l_btn", onButtonAboutLeft, null, "carselect");
		SetEventMC(AboutMc, "u1_r_btn", onButtonAboutRight, null, "carselect");
		// The About clip carries a web button on each even frame from 2 to 16, so the clip is
		// moved to each of those frames to register that frame's button, then returned to frame 1.
		for(int i=0; i<8; i++)
		{
			int page = (i+1)*2;
				
			AboutMc.gotoAndStop(page);
			SetEventMC(AboutMc, "u1_web_btn", onButtonWeb);
		}
		AboutMc.gotoAndStop(1);
		
		MissionMc = SetMainMC("SwfData/mission.swf:M_1");
		SetEventMC(MissionMc, "m1_cancel_btn", onButtonHomeMenu, null, "cancel");
		m1_clear_list = (MovieClip)MissionMc.getChildByName("m1_clear_list");
		m1_no_clear_list = (MovieClip)MissionMc.getChildByName("m1_no_clear_list");
		// Slide range height is the negative distance the list must travel to show its bottom,
		// plus 10 of margin. Example: height 1500, y 100, screen height 640 gives -(1500 - 540 +
		// 10) = -970.
		slideMonitor.Range = new Rect(slideMonitor.Range.x, slideMonitor.Range.y, slideMonitor.Range.width,
			-(m1_clear_list.height - (rGraphics.I.TargetScreenSize.y - m1_clear_list.y) + 10));
		// Rows are named from 1 to 30 and stored at indices 0 to 29.
		for(int i=0; i<30; i++)
		{
			m1_clear_check[i] = (MovieClip)m1_clear_list.getChildByName("m1_clear_check_" + (i+1));
			m1_clear_bg[i] = (MovieClip)m1_clear_list.getChildByName("m1_clear_bg_" + (i+1));
			m1_no_clear_bg[i] = (MovieClip)m1_no_clear_list.getChildByName("m1_no_clear_bg_" + (i+1));
		}
		// Only the language that is not used gets hidden; the kept text clips are the ones
		// SetMissionList toggles.
		if(Jp)
		{
			NotDrawMC(MissionMc, "m1_en_mes_text");
			for(int i=0; i<30; i++)
			{
				NotDrawMC(m1_clear_list, "m1_on_en_m" + (i+1));
				NotDrawMC(m1_no_clear_list, "m1_off_en_m" + (i+1));
				
				m1_clear_txt[i] = (MovieClip)m1_clear_list.getChildByName("m1_on_jp_m" + (i+1));
				m1_no_clear_txt[i] = (MovieClip)m1_no_clear_list.getChildByName("m1_off_jp_m" + (i+1));
			}
		}
		else
		{
			NotDrawMC(MissionMc, "m1_jp_mes_text");
			for(int i=0; i<30; i++)
			{
				NotDrawMC(m1_clear_list, "m1_on_jp_m" + (i+1));
				NotDrawMC(m1_no_clear_list, "m1_off_jp_m" + (i+1));
				
				m1_clear_txt[i] = (MovieClip)m1_clear_list.getChildByName("m1_on_en_m" + (i+1));
				m1_no_clear_txt[i] = (MovieClip)m1_no_clear_list.getChildByName("m1_off_en_m" + (i+1));
			}
		}
		
		
		Tutorial1Mc = SetMainMC("SwfData/T.swf:T_1");
		SetEventMC(Tutorial1Mc, "t1_l_btn", onButtonTutorialLeft, null, "carselect");
		SetEventMC(Tutorial1Mc, "t1_r_btn", onButtonTutorialRight, null, "carselect");
		if(Jp)
		{
			NotDrawMC(Tutorial1Mc, "t1_en_mes_txt");
		}
		else
		{
			NotDrawMC(Tutorial1Mc, "t1_jp_mes_txt");
		}
		
		Tutorial2Mc = SetMainMC("SwfData/T.swf:T_2");
		SetEventMC(Tutorial2Mc, "t1_l_btn", onButtonTutorialLeft, null, "carselect");
		SetEventMC(Tutorial2Mc, "t1_r_btn", onButtonTutorialRight, null, "carselect");
		if(Jp)
		{
			NotDrawMC(Tutorial2Mc, "t2_en_mes_txt");
		}
		else
		{
			NotDrawMC(Tutorial2Mc, "t2_jp_mes_txt");
		}
		
		Tutorial3Mc = SetMainMC("SwfData/T.swf:T_3");
		SetEventMC(Tutorial3Mc, "t1_l_btn", onButtonTutorialLeft, null, "carselect");
		SetEventMC(Tutorial3Mc, "t1_r_btn", onButtonTutorialRight, null, "carselect");
		if(Jp)
		{
			NotDrawMC(Tutorial3Mc, "t3_en_mes_txt");
		}
		else
		{
			NotDrawMC(Tutorial3Mc, "t3_jp_mes_txt");
		}
		
		Tutorial4Mc = SetMainMC("SwfData/T.swf:T_4");
		// On the last tutorial page, the right button opens course select instead of another page.
		SetEventMC(Tutorial4Mc, "t2_l_btn", onButtonTutorialLeft, null, "carselect");
		SetEventMC(Tutorial4Mc, "t2_r_btn", onButtonSelectCourse, null, "carselect");
		if(Jp)
		{
			NotDrawMC(Tutorial4Mc, "t4_en_mes_txt");
		}
		else
		{
			NotDrawMC(Tutorial4Mc, "t4_jp_mes_txt");
		}

		CourseSelMc = SetMainMC("SwfData/OF.swf:OF_1");
		// Arrow buttons are kept so course select can hide them when only one course is available.
		of1_l_btn = SetEventMC(CourseSelMc, "of1_l_btn", onButtonCourseLeft, null, "carselect");
		of1_r_btn = SetEventMC(CourseSelMc, "of1_r_btn", onButtonCourseRight, null, "carselect");
		SetEventMC(CourseSelMc, "of1_cancel_btn", onButtonSelectBack, null, "cancel");
		SetEventMC(CourseSelMc, "of1_start_btn", onButtonRace);
		of1_stage_dtext = CourseSelMc.getChildByName<TextField>("of1_stage_dtext");
		of1_time_dtext = CourseSelMc.getChildByName<TextField>("of1_time_dtext");
		of1_score_dtext = CourseSelMc.getChildByName<TextField>("of1_score_dtext");
		if(Jp)
		{
			NotDrawMC(CourseSelMc, "of1_en_mes_text");
		}
		else
		{
			NotDrawMC(CourseSelMc, "of1_jp_mes_text");
		}
		
		IllumiDiaMc = SetMainMC("SwfData/I.swf:I_1");
		SetEventMC(IllumiDiaMc, "I1_ok_btn", onButtonIllumiDiaClose);
		i1_illumi_name_dtext = IllumiDiaMc.getChildByName<TextField>("i1_illumi_dtext");
		if(Jp)
		{
			NotDrawMC(IllumiDiaMc, "i1_en_mes_text");
		}
		else
		{
			NotDrawMC(IllumiDiaMc, "i1_jp_mes_text");
		}
		
		IllumiMisDiaMc = SetMainMC("SwfData/mission.swf:M_2");
		SetEventMC(IllumiMisDiaMc, "m2_ok_btn", onButtonIllumiDiaClose);
		SetEventMC(IllumiMisDiaMc, "m2_mis_btn", onButtonMissionList);
		m2_illumi_name_dtext = IllumiMisDiaMc.getChildByName<TextField>("m2_illumi_name_dtext");		
		if(Jp)
		{
			NotDrawMC(IllumiMisDiaMc, "m2_en_mes_text");
		}
		else
		{
			NotDrawMC(IllumiMisDiaMc, "m2_jp_mes_text");
		}
		
		ChampshipCheckMc = SetMainMC("SwfData/C.swf:C_1");
		SetEventMC(ChampshipCheckMc, "c1_join_btn", onButtonChampshipJoin);
		SetEventMC(ChampshipCheckMc, "c1_cancel_btn", onButtonHomeMenu, null, "cancel");
		c1_time_dtext = ChampshipCheckMc.getChildByName<TextField>("c1_time_dtext");
		// Initial countdown text; while the dialog is open, Update overwrites it with the time
		// left until the match starts.
		c1_time_dtext.text = GetTimeStr(TimeServerContact.I.GetSceneTime(eDataCenterID.FV2_CourseJump) - TimeServerContact.I.GetNowTime());
		if(Jp)
		{
			NotDrawMC(ChampshipCheckMc, "c1_en_mes_text");
		}
		else
		{
			NotDrawMC(ChampshipCheckMc, "c1_jp_mes_text");
		}
		
		ChampshipJoinMc = SetMainMC("SwfData/C.swf:C_2");
		SetEventMC(ChampshipJoinMc, "c2_ok_btn", onButtonHomeMenu);
		SetEventMC(ChampshipJoinMc, "c2_cancel_btn", onButtonHomeMenu, null, "cancel");
		if(Jp)
		{
			NotDrawMC(ChampshipJoinMc, "c2_en_mes_text");
		}
		else
		{
			NotDrawMC(ChampshipJoinMc, "C2_jp_mes_text");
		}
		
		EventJoinMc = SetMainMC("SwfData/D.swf:D_1");
		SetEventMC(EventJoinMc, "d1_join_btn", onButtonAlertJoin);
		SetEventMC(EventJoinMc, "d1_cancel_btn", onButtonAlertCancel, null, "cancel");
		if(Jp)
		{
			NotDrawMC(EventJoinMc, "d1_en_mes_text");
		}
		else
		{
			NotDrawMC(EventJoinMc, "d1_jp_mes_text");
		}
		
		ErrorDiaMc =  SetMainMC("SwfData/E.swf:E_1");
		SetEventMC(ErrorDiaMc, "e1_ok_btn", null, null, "Click");
		if(Jp)
		{
			NotDrawMC(ErrorDiaMc, "e1_en_mes_text");
		}
		else
		{
			NotDrawMC(ErrorDiaMc, "e1_jp_mes_text");
		}
		
		SetMissionNum();
		
		// Used to start the race room when the player joins a championship or event.
		robby = FindObjectOfType(typeof(RobbyManager)) as RobbyManager;
		
		
	}
	
	private void onButtonHomeMenu(pumpkin.events.CEvent e)
	{
		onHomeMenu();
	}
	
	/// <summary>
	/// GoHomeFlag is cleared only by the Visible setter, so once a home request starts, further
	/// ones are ignored until the screen is shown again.
	/// </summary>
	private void onHomeMenu()
	{
		if(GoHomeFlag) return;
		
		GoHomeFlag = true;
		rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread(CheckIllumi_And_GoHome));
	}
	
	/// <summary>
	/// Asks FV2 for the illumination data, yields one frame at a time until fv2_AccessEnd is set,
	/// and only then hands control to the home menu.
	/// </summary>
	private IEnumerator CheckIllumi_And_GoHome()
	{
		FV2 fv2_script = GameObject.Find("Platforms").GetComponent<FV2>();
		fv2_script.GetIlluminations();
		while(!fv2_script.fv2_AccessEnd)yield return 0;
		
		menuManager.GoHomeMenu(true);	
	}	
	
	private void onButtonMissionList(pumpkin.events.CEvent e)
	{
		Seq_change(HomeSeq.MISSION_LIST,0,true);
	}
	
	/// <summary>
	/// Left on the first tutorial page leaves to home; on other pages it steps back one page.
	/// </summary>
	private void onButtonTutorialLeft(pumpkin.events.CEvent e)
	{
		if(Tuto_seq == 0)
			onHomeMenu();
		else
			Seq_change(HomeSeq.TUTORIAL,-1,true);
	}
		
	private void onButtonTutorialRight(pumpkin.events.CEvent e)
	{
		Seq_change(HomeSeq.TUTORIAL,1,true);
	}
	
	/// <summary>
	/// Setting TutorialFlag makes the back button in course select go home instead of returning to
	/// the tutorial.
	/// </summary>
	private void onButtonSelectCourse(pumpkin.events.CEvent e)
	{
		GameManager.I.GameData.User.TutorialFlag = 1;
		onSelectCourse();
	}
	
	private void onSelectCourse()
	{
		Seq_change(HomeSeq.COURSE_SELECT,0,true);
	}
	
	/// <summary>
	/// Before the tutorial is finished, back redisplays the current tutorial page, because sub_seq
	/// 0 leaves Tuto_seq unchanged.
	/// </summary>
	private void onButtonSelectBack(pumpkin.events.CEvent e)
	{
		if(GameManager.I.GameData.User.TutorialFlag != 0)
			onHomeMenu();
		else
			Seq_change(HomeSeq.TUTORIAL,0,true);
	}
	
	private void onButtonChampshipJoin(pumpkin.events.CEvent e)
	{
		GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.SET_JOIN;
		robby.ProcessStart(RoomMode.Race);
		Seq_change(HomeSeq.CHAMP_JOIN_DIALOG, 0, true);
	}
	
	/// <summary>
	/// After joining, the alert returns to the screen it interrupted, except tutorial and course
	/// select, which go home.
	/// </summary>
	private void onButtonAlertJoin(pumpkin.events.CEvent e)
	{
		GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.SET_JOIN;
		robby.ProcessStart(RoomMode.Race);
		if(alert_pos_seq == HomeSeq.TUTORIAL || alert_pos_seq == HomeSeq.COURSE_SELECT)
			onHomeMenu();
		else
			Seq_change(alert_pos_seq, 0, true);
	}
	
	private void onButtonAlertCancel(pumpkin.events.CEvent e)
	{
		Seq_change(alert_pos_seq, 0, true);
	}
	
	/// <summary>
	/// Removes whatever is on stage, deletes illumination when leaving the illumination dialog,
	/// then builds the requested screen. now_seq is written last so the alert branch can still read
	/// the screen being left.
	/// </summary>
	private void Seq_change(HomeSeq change_seq, int sub_seq, bool SE)
	{
		stage.removeChild(currentDisplay);
		currentDisplay = null;
		if(currentDisplay2 != null)
		{
			stage.removeChild(currentDisplay2);
			currentDisplay2 = null;
		}
		if(now_seq == HomeSeq.ILLUMI_DIALOG)
		{
			IlluminationManager illumination = Origin_obj.GetComponent<IlluminationManager>();
			illumination.Delete();
		}
		
		if(change_seq == HomeSeq.ABOUT)
		{
			GameManager.I.GameData.User.GetCar(2);
			currentDisplay = AboutMc;
			stage.addChild(AboutMc);
			about_page = 0;
			SetTxtList(0);
		}
		else if(change_seq == HomeSeq.MISSION_LIST)
		{
			currentDisplay = MissionMc;
			stage.addChild(MissionMc);
			SetMissionList();
			MissionMc.y = 0.01f;
			// Runs CheckUsedCar for every car index in the database each time the mission list
			// opens.
			for(int i = 0; i<GameManager.I.Database.Car.Count; i++)
			{
				GameManager.I.GameData.User.CheckUsedCar(i);
			}
		}
		else if(change_seq == HomeSeq.TUTORIAL)
		{
			// Example: on page two (Tuto_seq 1), right adds 1 to show page three, and sub_seq 0
			// shows the same page again.
			Tuto_seq += sub_seq;
			DisplayObject target_MC = null;
			if(Tuto_seq == 0){
				target_MC = Tutorial1Mc;
			}
			else if(Tuto_seq == 1){
				target_MC = Tutorial2Mc;
			}
			else if(Tuto_seq == 2){
				target_MC = Tutorial3Mc;
			}
			else{
				target_MC = Tutorial4Mc;
			}
			currentDisplay = target_MC;
			stage.addChild(target_MC);
		}
		else if(change_seq == HomeSeq.COURSE_SELECT)
		{
			now_course = GameManager.I.GameData.User.NewCourse;
			// A NewCourse value outside 0 to 19 falls back to the last course raced.
			if( now_course < 0 || now_course > 19 )
			{
				now_course = GameManager.I.GameData.Temporary.CurrentCourse;
			}

			course_max = GameManager.I.GameData.User.NumberOfCourse;
			if(course_max > 20)
				course_max = 20;
			CourseSelMc.visible = true;
			GameManager.I.GameData.User.CheckNewCourse(now_course);
			// With one course or none, the arrows are hidden because wrapping would always land on
			// the same course.
			if(course_max <= 1)
			{
				of1_l_btn.visible = false;
				of1_r_btn.visible = false;
			}
			else
			{
				of1_l_btn.visible = true;
				of1_r_btn.visible = true;
			}
			
			// Passing false skips removal, since no course clips are on stage yet; SetRaceInfo
			// sets both display slots.
			SetRaceInfo(false);
		}
		else if(change_seq == HomeSeq.ILLUMI_DIALOG)
		{
			stage.addChild(graphMc);
			// Quadrants start at zero scale so the tween in changeVal grows them from nothing.
			for(int i=0; i<4; i++)
			{
				graphParts[i].scaleY = graphParts[i].scaleX = 0;
			}
			currentDisplay2 = graphMc;
			if(GameManager.I.GameData.Temporary.DrawMissionButton)
			{
				stage.addChild(IllumiMisDiaMc);
				currentDisplay = IllumiMisDiaMc;
			}
			else
			{
				stage.addChild(IllumiDiaMc);
				currentDisplay = IllumiDiaMc;
			}
			// The unlocked ID is zero-based, but IlluminationManager.Change is given ID + 1.
			int newillumiID = GetNewillumiID();
			GameManager.I.GameData.User.CheckNewCar(newillumiID);
			changeVal(newillumiID);
			IlluminationManager illumination = Origin_obj.GetComponent<IlluminationManager>();
			illumination.Change(newillumiID+1);
			GameManager.I.SoundManager.LoadAndPlaySE("mission_clear", true);
			
			FV2 fv2_script = GameObject.Find("Platforms").GetComponent<FV2>();
			// FV2 is only told to unlock the illumination when its component is found.
			if(fv2_script != null)
				fv2_script.UnlockIllumination(newillumiID);
		}
		else if(change_seq == HomeSeq.CHAMP_CHECK_DIALOG)
		{
			currentDisplay = ChampshipCheckMc;
			stage.addChild(ChampshipCheckMc);
		}
		else if(change_seq == HomeSeq.CHAMP_JOIN_DIALOG)
		{
			currentDisplay = ChampshipJoinMc;
			stage.addChild(ChampshipJoinMc);
		}
		else if(change_seq == HomeSeq.ALERT_JOIN_DIALOG)
		{
			// Saves the interrupted screen before now_seq is overwritten at the end of this
			// method.
			alert_pos_seq = now_seq;
			currentDisplay = EventJoinMc;
			stage.addChild(EventJoinMc);
		}
		
		now_seq = change_seq;
	}
	
	private void onButtonWeb(pumpkin.events.CEvent e)
	{
		if(Jp)
			Application.OpenURL("http://site.example/btn/01.html");
		else
			Application.OpenURL("http://site.example/btn/02.html");
	}
	
	private void onButtonRace(pumpkin.events.CEvent e)
	{
		// Stores the course so a later course select can fall back to it, and passes the current
		// illumination as the car for the solo race.
		GameManager.I.GameData.Temporary.CurrentCourse = now_course;
		var data = new SingleRaceSceneData
		{
			carID = GameManager.I.GameData.Temporary.UseIllumination,
			courseNo= now_course
		};

		GameManager.I.JumpFadeScene(eScene.RaceSolo, data);
		GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.NONE;
	}
	
	
	private void onButtonIllumiDiaClose(pumpkin.events.CEvent e)
	{
		onHomeMenu();
	}
	
	private void onButtonAboutLeft(pumpkin.events.CEvent e)
	{
		SetTxtList(-1);
	}
	
	private void onButtonAboutRight(pumpkin.events.CEvent e)
	{
		SetTxtList(1);
	}
	
	private void onButtonCourseLeft(pumpkin.events.CEvent e)
	{
		onCourseLeft();
	}
	
	/// <summary>
	/// Wraps backwards: with course_max 5, course 0 becomes 4.
	/// </summary>
	private void onCourseLeft()
	{
		now_course--;
		if(now_course < 0){
			now_course = course_max-1;
		}
		SetRaceInfo(true);
	}
	
	private void onButtonCourseRight(pumpkin.events.CEvent e)
	{
		onCourseRight();
	}
	
	/// <summary>
	/// Wraps forwards: with course_max 5, course 4 becomes 0.
	/// </summary>
	private void onCourseRight()
	{
		now_course++;
		if(now_course >= course_max){
			now_course = 0;
		}
		SetRaceInfo(true);
	}
	
	/// <summary>
	/// Parallel arrays indexed by mission 0 to 29, filled in Start; the text arrays hold whichever
	/// language was kept.
	/// </summary>
	private MovieClip m1_clear_list;
	private MovieClip m1_no_clear_list;
	private MovieClip[] m1_clear_check = new MovieClip[30];
	private MovieClip[] m1_clear_bg = new MovieClip[30];
	private MovieClip[] m1_no_clear_bg = new MovieClip[30];
	private MovieClip[] m1_clear_txt = new MovieClip[30];
	private MovieClip[] m1_no_clear_txt = new MovieClip[30];
	
	/// <summary>
	/// Counts how many of car IDs 0 to 29 are not yet available.
	/// </summary>
	private int SetMissionNum()
	{
		int miss_num = 0;
		
		for(int i = 0; i < 30; i++)
		{
			if(!GameManager.I.GameData.User.IsAvailableCar(i)){
				miss_num++;
			}
		}
		return miss_num;
	}
	
	/// <summary>
	/// Each row shows either its cleared set (check, background, text) or its uncleared set, never
	/// both.
	/// </summary>
	private void SetMissionList()
	{
		for(int i = 0; i < 30; i++)
		{
			if(GameManager.I.GameData.User.IsAvailableCar(i)){
				m1_clear_check[i].visible = true;
				m1_clear_bg[i].visible = true;
				m1_clear_txt[i].visible = true;
				m1_no_clear_bg[i].visible = false;
				m1_no_clear_txt[i].visible = false;
			}
			else{
				m1_clear_check[i].visible = false;
				m1_clear_bg[i].visible = false;
				m1_clear_txt[i].visible = false;
				m1_no_clear_bg[i].visible = true;
				m1_no_clear_txt[i].visible = true;
			}
		}
	}
	
	/// <summary>
	/// direction 1 or -1 turns the page through 16 pages in a cycle, and 0 just redraws the current
	/// page. Offline, indices 12 and 13 are skipped: forward from 11 reaches 12 and jumps to 14,
	/// and backward from 14 reaches 13 and jumps to 11.
	/// </summary>
	private void SetTxtList(int direction)
	{
		if(direction == 1)
		{
			about_page = (about_page+1)%16;
			if(!GameManager.I.GameData.System.UseOnline && about_page == 12)
			{
				about_page = 14;
			}
		}
		else if(direction == -1)
		{
			about_page = (about_page+16-1)%16;
			if(!GameManager.I.GameData.System.UseOnline && about_page == 13)
			{
				about_page = 11;
			}
		}
		
		AboutMc.gotoAndStop(about_page+1);
		// Odd indices (even frames) hold text in both languages; messageNo = about_page / 2 + 1,
		// so index 5 shows frame 6 and hides message 3 in the other language.
		if(about_page%2 == 1)
		{
			int messageNo = about_page/2 + 1;
			if(Jp)
			{
				NotDrawMC(AboutMc, "u" + messageNo + "_en_mes_txt");
			}
			else
			{
				NotDrawMC(AboutMc, "u" + messageNo + "_jp_mes_txt");
			}
		}
	}
	
	/// <summary>
	/// Reads Current after one MoveNext, so the result is only meaningful when the new-car list
	/// holds at least one ID.
	/// </summary>
	private int GetNewillumiID()
	{
		var newCars = GameManager.I.GameData.User.GetNewCarList();
		newCars.MoveNext();
		return (int)newCars.Current;
	}
	
	/// <summary>
	/// Builds a fresh course image clip for now_course + 1 on every call. With reset set, the old
	/// clips are removed first. The image is added before the selection clip so the controls draw
	/// on top.
	/// </summary>
	private void SetRaceInfo(bool reset)
	{
		if(reset)
		{
			stage.removeChild(CourseSelMc);
			stage.removeChild(CourseImageMc);
		}
		CourseImageMc = SetMainMC("SwfData/course.swf:course" + (now_course + 1));
		stage.addChild(CourseImageMc);
		stage.addChild(CourseSelMc);
		currentDisplay = CourseSelMc;
		currentDisplay2 = CourseImageMc;
		
		Database.CourseData data = GameManager.I.Database.Course[now_course];
		
		of1_stage_dtext.text = data.Name;
		// Target time is in seconds: 95 gives min 1 and sec 35, shown as 1:35, and 65 shows as
		// 1:05.
		int time = data.TargetTime;
		int min = time / 60;
		time -= min * 60;
		int sec = time;
		of1_time_dtext.text = "TARGET TIME / " + min;
		if(sec < 10)
		{
			of1_time_dtext.text += ":0" + sec;
		}
		else
		{
			of1_time_dtext.text += ":" + sec;
		}
		of1_score_dtext.text = "TOTAL SCORE / " + GameManager.I.GameData.User.TotalScore;
	}
	
	
	/// <summary>
	/// Divides each stat by 10 to get a scale, then sizes each quadrant from its two neighbouring
	/// stats. For example, Range 6 and Speed 8 tween the first quadrant to scaleX 0.6 and scaleY
	/// 0.8.
	/// </summary>
	private void changeVal(int id)
	{
		float[] stats = new float[4];
		var db = GameManager.I.Database;
		
		var car = db.Car[id];
		stats[0] = car.Speed / 10f;
		stats[1] = car.Steering / 10f;
		stats[2] = car.Dirt / 10f;
		stats[3] = car.Range / 10f;
		
		string ease = "easeOutExpo";
		float time = 0.4f;
		float[][] dest = new float[][]
		{
			new float[]{stats[3],stats[0]},
			new float[]{stats[1],stats[0]},
			new float[]{stats[1],stats[2]},
			new float[]{stats[3],stats[2]},
		};
		for(int i=0; i<4; i++)
		{
			var parent_mc = graphParts[i];
			// Clearing running tweens first keeps a new tween from competing with one still in
			// progress.
			Tweener.removeTweens(parent_mc);
			Tweener.addTween(parent_mc, Tweener.Hash(
				"time", time,
				"scaleX", dest[i][0],
				"scaleY", dest[i][1],
				"transition", ease));
		}
		
		// The name goes into whichever dialog Seq_change opened, based on the same
		// DrawMissionButton check.
		if(GameManager.I.GameData.Temporary.DrawMissionButton)
		{
			m2_illumi_name_dtext.text = car.Name;
		}
		else
		{
			i1_illumi_name_dtext.text = car.Name;
		}
	}
	
	/// <summary>
	/// Turns milliseconds into HH:MM:SS, and a negative input gives 00:00:00. Example: 3,725,000 ms
	/// is 3725 s, shown as 01:02:05; hours above 99 print with more digits.
	/// </summary>
	private string GetTimeStr(long time)
	{
		if(0 <= time)
		{
			int sec = (int)(time/1000);
			int hour = sec/3600;
			sec = sec - hour*3600;
			int min = sec/60;
			sec = sec - min*60;

			if(hour<10){
				now_time = "0" + hour + ":";
			}
			else{
				now_time = "" + hour + ":";
			}
			if(min<10){
				now_time += "0" + min + ":";
			}
			else{
				now_time += "" + min + ":";
			}
			if(sec<10){
				now_time += "0" + sec;
			}
			else{
				now_time += "" + sec;
			}
		}
		else{
			now_time = "00:00:00";
		}

		return now_time;
	}
	
	private MovieClip SetMainMC(string name)
	{
		return new MovieClip(name);
	}
	
	/// <summary>
	/// Looks up the named child button, registers Enter with the handler together with the sound
	/// name se, and stops the button's timeline at its current frame.
	/// </summary>
	private MovieClip SetEventMC(MovieClip RootMC, string name, pumpkin.events.EventDispatcher.EventCallback Enter = null, pumpkin.events.EventDispatcher.EventCallback Leave = null, string se = "Click")
	{
		MovieClip button = (MovieClip)RootMC.getChildByName(name);
		
		menuManager.ButtonEventHandler.AddButtonEventListener(button, Enter, se);
		
		button.stop();
		return button;
	}
	
	/// <summary>
	/// Stops the child's timeline and hides it; the lookup cast means the named child has to exist.
	/// </summary>
	private void NotDrawMC(MovieClip RootMC, string name)
	{
		MovieClip clip = (MovieClip)RootMC.getChildByName(name);
		clip.stop();
		clip.visible = false;
	}
	
	private void Update()
	{
		// Local clock ticks, compared only against MotorshowEndTime; every other check uses the
		// server time.
		var localTicks = System.DateTime.Now.Ticks;
		
		long appStart = TimeServerContact.I.GetSceneTime(1);
		long appEnd = TimeServerContact.I.GetAppDeadline();
		long now = TimeServerContact.I.GetNowTime();
		long matchStart = TimeServerContact.I.GetMovieStart();
		if(now_seq == HomeSeq.MISSION_LIST)
		{
			// Both lists follow the slide value, and clipRect cuts off everything above Range.y.
			// Example: Range.y 120 and list y -300 give a clip top of 420 in list coordinates.
			m1_clear_list.y          = slideMonitor.Value.y;
			m1_no_clear_list.y       = slideMonitor.Value.y;
			float along_up_y         = slideMonitor.Range.y;
			float along_up_clear_y   = along_up_y - m1_clear_list.y;
			m1_clear_list.clipRect    = new Rect(0, along_up_clear_y,
				m1_clear_list.width, rGraphics.I.TargetScreenSize.y - along_up_y);
			m1_no_clear_list.clipRect = new Rect(0, along_up_clear_y,
				m1_clear_list.width, rGraphics.I.TargetScreenSize.y - along_up_y);
		}
		else if(now_seq == HomeSeq.CHAMP_CHECK_DIALOG)
		{
			c1_time_dtext.text = GetTimeStr(matchStart - now);
			// When the application deadline passes while the countdown is open, the screen returns
			// home.
			if(appEnd - now <= 0)
			{
				onHomeMenu();
			}
		}
		else if(now_seq == HomeSeq.ALERT_JOIN_DIALOG)
		{
			if(appEnd - now <= 0)
			{
				Seq_change(alert_pos_seq, 0, true);
			}
		}
		
		// The event alert opens at most once: outside the four dialogs, after MotorshowEndTime,
		// and while the server time lies strictly between a nonzero appStart and appEnd.
		// AlertDialogFlag is set first so later frames skip this branch.
		if(now_seq != HomeSeq.ILLUMI_DIALOG && now_seq != HomeSeq.CHAMP_CHECK_DIALOG && now_seq != HomeSeq.CHAMP_JOIN_DIALOG && now_seq != HomeSeq.ALERT_JOIN_DIALOG
			&& !GameManager.I.GameData.User.AlertDialogFlag && GameManager.I.GameData.System.MotorshowEndTime < localTicks && appStart < now && appEnd > now && appStart != 0)
		{
			GameManager.I.GameData.User.AlertDialogFlag = true;
			Seq_change(HomeSeq.ALERT_JOIN_DIALOG, 0, false);
		}
		
		// Once a joined player's match start time has been reached, switches to the Garage menu;
		// HomeJumpFlag limits this to one switch per showing.
		if(matchStart != 0 && matchStart <= now && GameManager.I.GameData.Temporary.JoinFlg && !HomeJumpFlag)
		{
			HomeJumpFlag = true;
			menuManager.ChangeMenu("Garage", true);	
		}
	}
}
