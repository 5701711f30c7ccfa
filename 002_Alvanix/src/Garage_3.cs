/*
 * Runs the garage home screen: it builds the Flash-style menu clips on the overlay stage, binds
 * their buttons and keeps the championship buttons and countdowns current from a coroutine that
 * ticks every 0.1 seconds. Awake registers the screen with the menu manager; Start builds the
 * clips and starts TimerEvent. The Visible setter and Ready are the two steps that show the
 * screen, and CheckVersion can replace it with an update prompt. Button handlers mostly set a jump
 * sequence in shared temporary game data and hand control to the "Home" or "Setting" menu.
 * OnApplicationPause and TimerEvent both read and advance the user's championship join state.
 */
using UnityEngine;
using System.Collections;
using Alvanix.rLib;
using pumpkin.text;
using pumpkin.events;
using pumpkin.display;
using pumpkin.tweener;

public class Garage_3 : MonoBehaviour, iSwfMenu
{

	private Stage stage;
	private MovieClip HomeMc;
	private MovieClip UpdateMc;

	/// <summary>
	/// Index of the selected car within illumiID, and how many cars are available; both are filled
	/// by SetIllumiID.
	/// </summary>
	public TextField a41_illumi_dtext, a41_illumi_name_dtext;
	private TextField a41_race_time;
	private TextField a41_race_time2;
	private TextField start_race;
	private string now_time;
	public int now_illumi;
	private int now_seq;
	public int illumi_max = -1;

	RobbyManager robby;


	public int[] illumiID;
	public int IllumiChangeFlag = 0;

	public bool graph_flag = false;

	public MovieClip graphMc;
	public MovieClip[] graphParts;
	public MoviePlayer movieObject;
	public GameObject movieCamera;
	public GameObject icon;
	private UILoaderSwf _movieafter;

	private HomeMenuManager menuManager;

	private bool UpdateButtonFlag = false;

	private bool Jp = false;
	
	private long pauseOutTime = 0;

	private MovieClip a41_l_btn;
	private MovieClip a41_r_btn;
	private MovieClip a41_stage_btn;
	private MovieClip a41_champship1_btn;
	private MovieClip a41_champship2_btn;
	private MovieClip a41_champship3_btn;
	private MovieClip a41_mission_mark;

	private bool sceneChange;
	private bool sceneMovie;

	/// <summary>
	/// Rebuilds the car list before the parent object is activated, so the counter text is current
	/// when it appears. The home and graph clips stay hidden until Ready is called. The version
	/// check starts on each show.
	/// </summary>
	public bool Visible {
		set {

			if (value) {
				SetIllumiID();
				// プラットフォーム用
				FV2 fv2 = GameObject.Find ("Platforms").GetComponent<FV2>();
				if (fv2) {
					fv2.SendDeviceToken();
				}
			}
			transform.parent.gameObject.SetActive (value);
			if (HomeMc != null) 
				HomeMc.visible = false;
			if (graphMc != null) 
				graphMc.visible = false;
			a41_mission_mark.visible = GameManager.I.GameData.User.ExistUsedCar();
			
			if (value) {
				rUnityUtility.StartCoroutine( CheckVersion );
			}
			GameManager.I.PleaseWait = false;
		}
	}

	/// <summary>
	/// Second step of showing the screen. The graph is reset and animated again each time. The
	/// scroll arrows appear only when at least two cars are available.
	/// </summary>
	public void Ready() {
		if (HomeMc != null) 
			HomeMc.visible = true;
		if (graphMc != null) {
			graphMc.visible = true;
			changeGraph();
		}
		if( 2 <= illumi_max) {
			a41_l_btn.visible = true;
			a41_r_btn.visible = true;
		}
	}

	/// <summary>
	/// Registering as "Garage" lets the menu manager switch to this screen. Start uses
	/// menuManager.ButtonEventHandler through SetEventMC, which works because Unity runs Awake
	/// before Start.
	/// </summary>
	void Awake() {
		Debug.Log( "AwakeG" );

		GameManager.CreateInstance();

		ServerProcess.TimeServerContact.CreateInstance();
		MovieClipOverlayCameraBehaviour.overlayCameraName = "Main Camera";
		this.menuManager = GameObject.Find ("MenuManager").GetComponent<HomeMenuManager>();
		this.menuManager.Regist("Garage", this);
		this._movieafter = rUnityUtility.CreatePrefab("Prefabs/UI/MovieAfter",this.gameObject).GetComponent<UILoaderSwf>();

	}


	// Use this for initialization
	void Start () {
		GameManager.I.SoundManager.LoadAndPlayBGM("fv2_main");
		Jp = (Application.systemLanguage.ToString().Equals("Japanese"))?true:false;
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		graphMc = SetMainMC ("SwfData/home_ui.swf:graph"); 
		stage.addChild (graphMc);

		graphMc.x = 568f;
		graphMc.y = 275f;
		graphParts= new MovieClip[]{ 
			graphMc.getChildByName<MovieClip>("Graph_lt"),
			graphMc.getChildByName<MovieClip>("Graph_rt"),
			graphMc.getChildByName<MovieClip>("Graph_rb"),
			graphMc.getChildByName<MovieClip>("Graph_lb")
		};



		// The two text fields must be looked up before SetIllumiID, because SetIllumiID writes the
		// counter text.
		HomeMc = SetMainMC ("SwfData/home_ui.swf:A_4_1");
		//Car情報
		a41_illumi_dtext = (TextField)HomeMc.getChildByName ("a41_illumi_dtext");
		a41_illumi_name_dtext = (TextField)HomeMc.getChildByName ("a41_illumi_name_dtext");
		SetIllumiID ();

		stage.addChild (HomeMc);
		
		//各ボタン
		a41_stage_btn = SetEventMC (HomeMc, "a41_stage_btn", onButtonSetTutorial, null, "Click");
		a41_champship1_btn = SetEventMC (HomeMc, "a41_champship1_btn", null, null, "Click");
		a41_champship2_btn = SetEventMC (HomeMc, "a41_champship2_btn", onButtonChampshipCheck, null, "Click");
		a41_champship3_btn = SetEventMC (HomeMc, "a41_champship3_btn", null, null, "Click");
		var a41_champship_all_btn = SetEventMC (HomeMc, "a41_champship_all_btn", onButtonChampshipCheck, null, "Click");
		a41_champship1_btn.visible = false;
		var now_datetime = System.DateTime.Now.Ticks;
		var start_time = ServerProcess.TimeServerContact.I.GetSceneTime(1);
		var end_time = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump);
		var now_time= ServerProcess.TimeServerContact.I.GetNowTime();
		var champ_start = ServerProcess.TimeServerContact.I.GetMovieStart();
		
		// The regular championship button is shown only when the motorshow end time (local ticks)
		// has passed and the server clock lies strictly inside the non-zero start/end window.
		if(GameManager.I.GameData.System.MotorshowEndTime < now_datetime && 
		   start_time < now_time && end_time > now_time && start_time != 0) {
			
			a41_champship2_btn.visible = true;
			
		}
		else {
			a41_champship2_btn.visible = false;
		}
		a41_champship3_btn.visible = false;
		a41_champship_all_btn.visible = false;
		start_race = (TextField)a41_champship1_btn.getChildByName("start_race");
		
		a41_race_time = (TextField)a41_champship2_btn.getChildByName("next_race");
		// next_race2 is looked up while the button sits on frame 2, and the clip is then put back
		// on frame 1.
		a41_champship2_btn.gotoAndStop(2);
		a41_race_time2 = (TextField)a41_champship2_btn.getChildByName("next_race2");
		a41_champship2_btn.gotoAndStop(1);
		a41_race_time.text = "NEXT RACE "+GetTimeStr((champ_start - now_time));
		SetEventMC (HomeMc, "a41_mis_btn", onButtonMissionList, null, "Click");
		a41_mission_mark = (MovieClip)HomeMc.getChildByName("a41_mission_mark");
		a41_mission_mark.visible = GameManager.I.GameData.User.ExistUsedCar();
		SetEventMC (HomeMc, "a41_ab_btn",  onButtonAbout, null, "Click");
		SetEventMC (HomeMc, "a41_web_btn",  onButtonWeb, null, "Click");
		SetEventMC (HomeMc, "a41_set_btn",  onButtonSetting, null, "Click");
		a41_l_btn = SetEventMC (HomeMc, "a41_l_btn",  onIllumiScrollLeft, null, "carselect");
		a41_r_btn = SetEventMC (HomeMc, "a41_r_btn",  onIllumiScrollRight, null, "carselect");
		a41_l_btn.visible = false;
		a41_r_btn.visible = false;
		


		//アップデート画面
		UpdateMc = SetMainMC ("SwfData/update.swf:UPDATE_1"); 
		SetEventMC (UpdateMc, "e1_ok_btn",  onButtonUpdate, null, "Click");
		if (Jp) {
			NotDrawMC (UpdateMc, "UPDATE1_en_update_txt");
			NotDrawMC (UpdateMc, "update1_en_mes_text");
		} else {
			NotDrawMC (UpdateMc, "UPDATE1_jp_update_txt");
			NotDrawMC (UpdateMc, "update1_jp_mes_text");
		}


		robby = UnityEngine.Object.FindObjectOfType(typeof(RobbyManager)) as RobbyManager;
		
		//ムービー再生
		movieObject.OnFinished += OnFinished;
		movieObject.gameObject.SetActive(false);
		
		// Each start resets the join state, so a championship wait is not carried over into a new
		// session.
		GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.NOT_JOIN;
		
		StartCoroutine("TimerEvent");
	}
	
	/// <summary>
	/// Runs when the movie ends. It restores the overlay camera and depth-only clearing that
	/// TimerEvent turned off, then shows the post-movie UI unless the race hand-over has already
	/// destroyed it.
	/// </summary>
	private void OnFinished(MobileMovieTexture sender) {
		//ムービーreset
		Camera.main.GetComponent<MovieClipOverlayCameraBehaviour>().enabled = true;
		Camera.main.clearFlags = CameraClearFlags.Depth;

		movieObject.gameObject.SetActive(false);
		if (_movieafter != null) _movieafter.Visible = true;

		GameManager.I.Fade.FadeOut(0.0f);
		GameManager.I.SoundManager.ResumeBGM();
	}

	/// <summary>
	/// Raises the button about event.
	/// </summary>
	/// <param name="e">E.</param>
	private void onButtonAbout (CEvent e) {
		GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.ABOUT;
		menuManager.ChangeMenu("Home", true);
	}
	
	private void onButtonMissionList(CEvent e) {
		GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.MISSION_LIST;
		menuManager.ChangeMenu("Home", true);
	}
	
	/// <summary>
	/// A non-zero tutorial flag sends the player to course select; zero sends them to the tutorial.
	/// </summary>
	private void onButtonSetTutorial(CEvent e) {
		if (GameManager.I.GameData.User.TutorialFlag != 0) {
			GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.COURSE_SELECT;
		} else {
			GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.TUTORIAL;
		}
		menuManager.ChangeMenu ("Home", true);
	}
	
	private void onButtonWeb(CEvent e) {
		if (Jp) {
			Application.OpenURL("http://app-site.example/btn/01.html");
		} else {
			Application.OpenURL("http://app-site.example/btn/02.html");
		}
	}

	/// <summary>
	/// Does nothing once the player has joined, so the check dialog cannot be opened again during a
	/// join.
	/// </summary>
	private void onButtonChampshipCheck(CEvent e) {
		if ( !GameManager.I.GameData.Temporary.JoinFlg ) {
			GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.CHAMP_CHECK_DIALOG;
			menuManager.ChangeMenu ("Home", false);
		}
	}
	
	private void onButtonSetting(CEvent e) {
		GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.NONE;
		menuManager.ChangeMenu("Setting", true);
	}
		
	private void onButtonUpdate(CEvent e) {
		UpdateButtonFlag = true;		
	}

	/// <summary>
	/// These handlers only set the shared flag: -1 for left and 1 for right.
	/// </summary>
	private void onIllumiScrollLeft(CEvent e) {
		IllumiChangeFlag = -1;		
	}

	private void onIllumiScrollRight(CEvent e) {
		IllumiChangeFlag = 1;
	}

	/// <summary>
	/// Collects the IDs of available cars from 0 to 29 into the front of illumiID. Then it finds
	/// the selected car's position. Example: if cars 2, 5 and 9 are available and car 5 is in use,
	/// illumiID starts 2,5,9, now_illumi is 1 and the text reads "ILLUMINATION  2 / 3". If the car
	/// in use is not found, now_illumi keeps its earlier value.
	/// </summary>
	private void SetIllumiID() {
		illumiID = new int[30];
		int Car_count = 0;
		for( int i = 0; i < 30; ++i ){
			if( GameManager.I.GameData.User.IsAvailableCar(i) ){
				illumiID[Car_count]=i;
				Car_count++;
			}
		}
		for(int i = 0;i < Car_count;++i){
			if(illumiID[i] == GameManager.I.GameData.Temporary.UseIllumination){
				now_illumi = i;
				// Setting i to the count ends the search at the first match.
				i = Car_count;
			}
		}
		a41_illumi_dtext.text = "ILLUMINATION" + "  " + (now_illumi + 1) +" / "+ Car_count;
		illumi_max = Car_count;
		GameManager.I.GameData.User.CheckUsedCar(GameManager.I.GameData.Temporary.UseIllumination);
	}
	

	/// <summary>
	/// The pause time is recorded so that, on resume, the code can tell whether the app was
	/// suspended past the movie start.
	/// </summary>
	void OnApplicationPause(bool pause) {
		Debug.LogError("OnApplicationPause");
		if ( pause ) {
			pauseOutTime = ServerProcess.TimeServerContact.I.GetNowTime();
		}else{
			// Only a player waiting for the championship event is handled. The server times are
			// re-synced first, so the values read below reflect the time spent suspended.
			if ( GameManager.I.GameData.User.ChampshipJoinFlag == ChampSeq.WAITING_EVENT) {
				ServerProcess.TimeServerContact.I.SyncrGetServerTimes();
				var champ_start = ServerProcess.TimeServerContact.I.GetMovieStart();
				var now_time = ServerProcess.TimeServerContact.I.GetNowTime();
				var next_time = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump);

				//下のメッセージの処理
				if ( ServerProcess.TimeServerContact.I.Exception == null && pauseOutTime >= champ_start ) {
					// The join count and ranking are both set to the current network player count.
					GameManager.I.GameData.Temporary.JoinNum = PhotonNetwork.playerList.Length;
					GameManager.I.GameData.Temporary.ChampshipRanking = PhotonNetwork.playerList.Length;
					GameManager.I.GameData.Temporary.ChampshipTime = 86400000;
					// Jumps straight to the race scene only if the race start has also passed;
					// otherwise TimerEvent carries on from here.
					if( now_time >= next_time){			
						GameManager.I.JumpFadeScene(eScene.Course_Jump);
					}
				}else{
					// If the sync failed or the pause began before the movie start, the wait is
					// cancelled and the user returns to the not-joined state.
					GameManager.I.GameData.User.AlertDialogFlag = false;
					GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.NOT_JOIN;
					if(a41_champship1_btn != null)a41_champship1_btn.visible = false;
				}
			}
		}
	}

	/// <summary>
	/// Divides each car stat by 10 to get a scale, e.g. Speed 8 gives 0.8. Each quadrant takes its
	/// width and height from the two stats next to it: top-left (Range, Speed), top-right
	/// (Steering, Speed), bottom-right (Steering, Dirt), bottom-left (Range, Dirt).
	/// </summary>
	private void changeVal(int id) {
		float[] vals = new float[4];
		var db = GameManager.I.Database;
		var car = db.Car[id];
		vals[0] = car.Speed / 10.0f;
		vals[1] = car.Steering / 10.0f;
		vals[2] = car.Dirt / 10.0f;
		vals[3] = car.Range / 10.0f;

		string ease = "easeOutExpo";
		float time = 400 / 1000.0f;
		var target = new float[][] {
			new float[]{ vals[3],vals[0]},
			new float[]{ vals[1],vals[0]},
			new float[]{ vals[1],vals[2]},
			new float[]{ vals[3],vals[2]},
		};
		for(int i=0; i<4; ++i){
			var part = graphParts[i];
			// Removing running tweens first stops repeated calls from stacking animations on the
			// same part.
			Tweener.removeTweens(part);
			Tweener.addTween(part, Tweener.Hash(
					"time", time,
					"scaleX", target[i][0],
					"scaleY", target[i][1],
					"transition", ease
				));
		}
		
		a41_illumi_name_dtext.text = car.Name;

	}
	
	/// <summary>
	/// Zeroing the scales makes every change grow the graph out from its centre.
	/// </summary>
	private void changeGraph() {
		for(int i=0; i<4; ++i) {
			graphParts[i].scaleY = graphParts[i].scaleX = 0;
		}
		changeVal(GameManager.I.GameData.Temporary.UseIllumination);
	}

	/// <summary>
	/// Takes milliseconds and returns a padded H:M:S string, with a day prefix when days are
	/// present. Example: 90061000 ms is 90061 s, which is 1 day, 1 hour, 1 minute and 1 second,
	/// giving "1DAYS 01:01:01". Negative input returns "00:00:00". The result is also kept in the
	/// now_time field.
	/// </summary>
	private string GetTimeStr(long time){
		
		if(time >= 0){
				int tempTime = (int)(time/1000);
			
				int Days= tempTime / (60 * 60 * 24);
				tempTime = tempTime - Days * (60 * 60 * 24); 
			
				int Hours= tempTime / (60 * 60);
				tempTime = tempTime - Hours* (60 * 60); 
			
				int Minutes= tempTime/ 60;
				tempTime = tempTime - Minutes* 60; 
			
				int Seconds= tempTime;
			
			
				if( 0 < Days ) {
					now_time = Days+"DAYS ";
				}
				else
				{
					now_time = "";
				}
				if (Hours < 10) {
					now_time = now_time+"0"+Hours+":";
				} else {
					now_time = now_time+""+Hours+":";
				}
				
				if (Minutes < 10) {
					now_time = now_time+"0"+Minutes+":";
				} else {
					now_time = now_time+""+Minutes+":";
				}
				
				if (Seconds < 10) {
					now_time = now_time+"0"+Seconds;
				} else {
					now_time = now_time+""+Seconds;
				}
		}
		else {
			now_time = "00:00:00";
		}
			
		return now_time;
	}

	/// <summary>
	/// Polls the checker once per frame until it is done.
	/// </summary>
	private IEnumerator CheckVersion() {
		var vc = new VersionChecker();
		vc.Check( this );
		while( vc.IsBusy ) yield return null;
		switch( vc.Result ) {
		case VersionChecker.eResult.OK:
			GameManager.I.GameData.System.UseOnline = (vc.GetValue<string>("online") == "yes");
			try{
				// A date that is missing or malformed is ignored, and the stored motorshow time
				// keeps its previous value.
				var date = System.DateTime.ParseExact(vc.GetValue<string>("stday"), "yyyyMMddHHmm", null);
				GameManager.I.GameData.System.MotorshowStartTime = date.Ticks;
			}catch{
			}
			try{
				var date = System.DateTime.ParseExact(vc.GetValue<string>("enday"), "yyyyMMddHHmm", null);
				GameManager.I.GameData.System.MotorshowEndTime = date.Ticks;
			}catch{
			}
			var car = (int)vc.GetValue<object>("car");
			GameManager.I.GameData.System.Fv2Car = car;
			break;
		// For an outdated app, the home UI is replaced by the update screen. The coroutine then
		// waits until onButtonUpdate sets the flag, opens the store page and quits.
		case VersionChecker.eResult.Old:
			stage.removeChild(HomeMc);
			stage.addChild(UpdateMc);
			while( !UpdateButtonFlag ) yield return null;
			Application.OpenURL( "https://play.google.com/store/apps/details?id=com.Selrozo.Mirarix&hl=ja" );
			Application.Quit();
			break;
		case VersionChecker.eResult.Error:
			break;
		default:	// すごく昔のバージョンとか。
			break;
		}
	}


	/// <summary>
	/// Sets the main M.
	/// </summary>
	/// <returns>The main M.</returns>
	private MovieClip SetMainMC(string name) {
		return new MovieClip(name);
	}

	/// <summary>
	/// Sets the event M.
	/// </summary>
	/// <returns>The event M.</returns>
	MovieClip SetEventMC (MovieClip RootMC, string name, EventDispatcher.EventCallback Enter, EventDispatcher.EventCallback Leave, string se = "Click") {
		var srt_mc = (MovieClip)RootMC.getChildByName(name);
		if (Enter != null) menuManager.ButtonEventHandler.AddButtonEventListener(srt_mc, Enter, se);
		srt_mc.stop();
		return srt_mc;
	}
	
	void NotDrawMC(MovieClip RootMC, string name) {
		var Not_mc=(MovieClip)RootMC.getChildByName(name);
		Not_mc.stop();
		Not_mc.visible=false;	
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start the first time, when the button is still null. The guard
	/// therefore stops a second TimerEvent from starting alongside the one Start begins. Later
	/// reactivations restart the loop, because Unity stops coroutines when the object is
	/// deactivated.
	/// </summary>
	void OnEnable() {
		if( a41_champship2_btn != null ) StartCoroutine("TimerEvent");
	}
	private IEnumerator TimerEvent() {
		while(true) {
				long NowDateTime = System.DateTime.Now.Ticks;
				// The motorshow window uses local clock ticks. The remaining ticks are divided by
				// 10000 to get milliseconds for GetTimeStr.
				if(GameManager.I.GameData.System.MotorshowStartTime <= NowDateTime && GameManager.I.GameData.System.MotorshowEndTime >= NowDateTime) {
					a41_champship1_btn.visible = true;
					start_race.text = GetTimeStr((GameManager.I.GameData.System.MotorshowEndTime - NowDateTime)/10000);
				}
				else {
					a41_champship1_btn.visible = false;
				}
				
				var endTime = ServerProcess.TimeServerContact.I.GetAppDeadline();
				var startTime = ServerProcess.TimeServerContact.I.GetSceneTime(1);
				var raceStart = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump);	
				var nowTime = ServerProcess.TimeServerContact.I.GetNowTime();
				var movieStart = ServerProcess.TimeServerContact.I.GetMovieStart();
			
			
				// Like the check in Start, but this one also needs the app deadline to lie ahead
				// and the joined-state button to be hidden.
				if(GameManager.I.GameData.System.MotorshowEndTime < NowDateTime&&
				  startTime < nowTime && raceStart > nowTime && endTime > nowTime &&
				  !a41_champship3_btn.visible && startTime != 0)
				{
					a41_champship2_btn.visible = true;
					// Points the countdown back at the regular button, undoing the switch to the
					// joined button made below.
					a41_race_time = (TextField)a41_champship2_btn.getChildByName("next_race");
				}
				else {
					a41_champship2_btn.visible = false;
				}
			
				// Starts the movie once per session, for a joined player, after the server's movie
				// start. The overlay camera is turned off and solid clearing is used while it
				// plays; OnFinished undoes both.
				if(movieStart != 0 && 
				   movieStart <= nowTime &&
				   GameManager.I.GameData.Temporary.JoinFlg && !sceneMovie &&
				   !movieObject.IsPlaying) 
				{
					sceneMovie = true;
					Camera.main.GetComponent<MovieClipOverlayCameraBehaviour>().enabled = false;
					Camera.main.clearFlags = CameraClearFlags.SolidColor;
					movieObject.gameObject.SetActive(true);
					movieObject.ScreenLayer = LayerMask.NameToLayer("Movie");
					
					movieObject.Play();
					GameManager.I.SoundManager.PauseBGM();
				}
				
				// The race hand-over starts RaceWaitTime before scene time 11. sceneChange makes
				// it happen only once, and _movieafter is destroyed here, so OnFinished after this
				// point leaves it alone.
				if(raceStart != 0 && raceStart - GameManager.I.GameData.System.RaceWaitTime <= nowTime && !sceneChange &&
				   robby.IsPlayable() && robby.ChangeStatePlayable()) {
					sceneChange = true;
					_movieafter.Visible = false;
					rUnityUtility.SafeDestroy(_movieafter.gameObject);
					_movieafter = null;
				}
			
				a41_race_time.text = "NEXT RACE "+GetTimeStr((movieStart - nowTime));
				a41_race_time2.text = "NEXT RACE "+GetTimeStr((movieStart - nowTime));
			
			
			
				// graph_flag is public and is cleared here, so a request made from outside
				// refreshes the graph and mission mark once on the next tick.
				if(graph_flag){
					graph_flag = false;
					changeGraph();
					GameManager.I.GameData.User.CheckUsedCar(GameManager.I.GameData.Temporary.UseIllumination);
					a41_mission_mark.visible = GameManager.I.GameData.User.ExistUsedCar();
				}
			
				if(!GameManager.I.GameData.Temporary.JoinFlg){
					a41_stage_btn.visible = true;
				}else{
					a41_stage_btn.visible = false;
				}
	
				// Moves SET_JOIN on to WAITING_EVENT once. It swaps to the joined button and
				// retargets a41_race_time at that button's text, so later ticks update the joined
				// countdown.
				if(GameManager.I.GameData.User.ChampshipJoinFlag == ChampSeq.SET_JOIN) {
					GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.WAITING_EVENT;
					GameManager.I.GameData.User.AlertDialogFlag = true;
					a41_champship2_btn.visible = false;
					a41_champship3_btn.visible = true;
					a41_race_time = (TextField)a41_champship3_btn.getChildByName("nextrace");
					a41_race_time.text = "NEXT RACE "+GetTimeStr((movieStart - nowTime));
				
				}
	
				yield return new WaitForSeconds(0.1f);
		}
	}
	
	void Update()
	{
	}
}
