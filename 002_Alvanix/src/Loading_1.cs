/*
 * Runs the startup scene: after the intro movie finishes it builds the title, loading, error and
 * update screens, then checks the app version on a coroutine while Update fills a title gauge.
 * Once the version check and the FV2 access have both finished, JudgeLoad chooses one of three
 * paths: the error dialog, the loading screen with its slideshow and download gauge, or a direct
 * jump to name entry or home. seq drives Update. CheckVersion writes load_type and _versionCheck,
 * which JudgeLoad reads, and its Old and Error results set seq to Finish so that Update stops
 * doing work.
 */
using UnityEngine;
using System.Collections;
using pumpkin.display;
using pumpkin.events;

public class Loading_1 : MonoBehaviour
{
	/// <summary>
	/// States for Update. Init is the value until UI_Start sets Logo, and Update has no case for
	/// it, so nothing runs per frame while the movie plays.
	/// </summary>
	private enum State
	{
		Init,
		Logo,
		Loading,
		Finish
	}
	//	Stage
	Stage stage;

	MovieClip BGMc;
	MovieClip UpdateMc;
	MovieClip TitleMc;
	MovieClip LoadingMc;
	MovieClip LoadingErrorMc;
	MovieClip a1_gauge_bar;
	MovieClip a21_gauge_bar;

	/// <summary>
	/// Frame counter for the title gauge; it stops at 100 and is reset by UI_Start and JumpLoading.
	/// </summary>
	int ct = 0;
	State seq;


	int slide_page;
	bool Jp;
	/// <summary>
	/// Tick count at which the next slide is shown; Update only advances the slideshow while this
	/// is above zero.
	/// </summary>
	long PageTime;
	bool UpdateButtonFlag;
	/// <summary>
	/// Result of the append file load started in CheckVersion; JudgeLoad reads it only after
	/// _versionCheck is true.
	/// </summary>
	AppendFileManager.LoadResult load_type;

	FV2 _fv2;
	bool _versionCheck;


	#region 動画演出
	public MoviePlayer movieObject;
	#endregion


	//	Use this for initialization
	void Awake ()
	{
		// Awake runs before Start, so the GameManager instance exists when Start reads
		// GameManager.I.
		GameManager.CreateInstance();
		_fv2 = GetComponent<FV2>();
	}


	// Use this for initialization
	void Start ()
	{
		//	スリープさせない
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Decides which language's text clips are hidden in every screen built later.
		Jp = ( Application.systemLanguage.ToString().Equals("Japanese") ) ? true : false;
		
		//	表示キャンバスを取得
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		

		//	スケール
		stage.scaleX = Alvanix.rLib.rGraphics.I.GetScreenFitRate().width;
		stage.scaleY = Alvanix.rLib.rGraphics.I.GetScreenFitRate().height;

		//	動画終了メソッドを監視
		movieObject.OnFinished += OnMovieFinished;
		
		
		// Only a user with a GUID gets these startup calls; the flag bit is OR-ed in through byte,
		// so the other bits of NotificationState stay set.
		if(GameManager.I.GameData.User.GUID != null){				
			//	デバイストークンを送信を呼び出す 起動時から
			_fv2.GetIlluminations();		
			GameManager.I.GameData.User.NotificationState = (Mirarix.UserData.eNotificationState)((byte)GameManager.I.GameData.User.NotificationState | (byte)Mirarix.UserData.eNotificationState.ShivadeFlag);
			_fv2.SendDeviceToken();
		}

	}

	#region 動画部分

	//	動画再生が終了したらここが呼び出される
	void OnMovieFinished(MobileMovieTexture sender)
	{
		//	動画オブジェクトを非表示にする
		movieObject.gameObject.SetActive(false);
		// The screens are built only after the movie ends, so Update stays in Init until then.
		UI_Start();
	}

	#endregion

	void UI_Start()
	{
		BGMc = SetMainMC("SwfData/bgset.swf:bgset");
		stage.addChild(BGMc);

		TitleMc = SetMainMC("SwfData/A.swf:A_1");
		stage.addChild(TitleMc);
		// The title gauge stays hidden until the first Logo frame in Update shows it.
		a1_gauge_bar = (MovieClip)TitleMc.getChildByName("a1_gauge_bar");
		a1_gauge_bar.visible = false;

		LoadingMc = SetMainMC("SwfData/A.swf:A_2_1");
		a21_gauge_bar = (MovieClip)LoadingMc.getChildByName("a21_gauge_bar");
		// Starts almost empty; Update sets its width from download progress.
		a21_gauge_bar.scaleX = 0.01f;
		

		LoadingErrorMc = SetMainMC("SwfData/A.swf:A_2_2");
		SetEventMC(LoadingErrorMc,"a22_ok_btn",onButtonLoadingError,null);
		
		if(Jp)
		{
			NotDrawMC(LoadingErrorMc,"a22_en_mes_text");
		}
		else
		{
			NotDrawMC(LoadingErrorMc,"a22_jp_mes_text");
		}

		UpdateMc = SetMainMC("SwfData/update.swf:UPDATE_1");
		SetEventMC(UpdateMc,"e1_ok_btn",onButtonUpdate,null);

		if(Jp)
		{
			NotDrawMC(UpdateMc,"UPDATE1_en_update_txt");
			NotDrawMC(UpdateMc,"update1_en_mes_text");
		}
		else
		{
			NotDrawMC(UpdateMc,"UPDATE1_jp_update_txt");
			NotDrawMC(UpdateMc,"update1_jp_mes_text");
		}
		slide_page = 0;
		// Shows slide 0 and leaves slide_page at 1, before CheckVersion has set the online flag.
		SetSlideshow();

		ct = 0;
		seq = State.Logo;
		
		// Time of day in ticks plus two minutes. A day has 864,000,000,000 ticks, so at 10:00 the
		// value is 360,000,000,000 + 1,200,000,000, which is 10:02. The result lies from
		// 1,200,000,000 up to just under 865,200,000,000.
		GameManager.I.GameData.System.EnentRaceTime  = System.DateTime.Now.Ticks % ( 24L * 60L * 60L * 10000000L ) + ( 2L * 60L * 10000000L );
		GameManager.I.GameData.Temporary.DrawMissionButton = true;
		
		// Runs the version check as a coroutine; meanwhile Update keeps counting the title gauge.
		Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(CheckVersion));
	}

	IEnumerator CheckVersion()
	{
		VersionChecker vc = new VersionChecker();
		vc.Check(this);

		// Polls once per frame until the checker is done.
		while(vc.IsBusy)
		{
			yield return 0;
		}
		

		switch(vc.Result)
		{
			case VersionChecker.eResult.OK:
			{
				// Online mode is on only when the server value is exactly "yes"; it also decides
				// whether SetSlideshow skips slides.
				GameManager.I.GameData.System.UseOnline = (vc.GetValue<string>("online") == "yes");
				//	開始時刻
				try
				{
					// A missing or malformed value throws and is swallowed, leaving the stored
					// start time unchanged.
					System.DateTime st = System.DateTime.ParseExact(vc.GetValue<string>("stday"), "yyyyMMddHHmm", null);
					GameManager.I.GameData.System.MotorshowStartTime = st.Ticks;
				}
				catch(System.Exception)
				{
					
				}

				//	終了時刻
				try
				{
					System.DateTime et = System.DateTime.ParseExact(vc.GetValue<string>("enday"), "yyyyMMddHHmm", null);
					GameManager.I.GameData.System.MotorshowEndTime = et.Ticks;
				}
				catch(System.Exception)
				{
					
				}


				// Starts the append file load against the stored version; JudgeLoad and Update
				// then follow its State, IsReady and IsError.
				load_type = GameManager.I.AppendFileManager.Load(GameManager.I.GameData.System.AppendFileVersion);
			}
			break;

			case VersionChecker.eResult.Old:
			{
				stage.removeChild(TitleMc);
				stage.addChild(UpdateMc);
				// Finish stops Update, so only this coroutine waits for the update button, then
				// opens the store page and quits.
				seq = State.Finish;
				while(!UpdateButtonFlag)
				{
					yield return 0;
				}
				Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID&hl=ja");
				Application.Quit();
			}
			break;

			case VersionChecker.eResult.Error:
			{

				stage.removeChild(TitleMc);
				stage.addChild(LoadingErrorMc);
				seq = State.Finish;
			}
			break;
		}
		
		// Set after every result; in the Old case it is reached only after the button press.
		_versionCheck = true;
	}


	/// <summary>
	/// Called each frame from Update once the title gauge is full; returning seq unchanged means
	/// the check is tried again next frame.
	/// </summary>
	State JudgeLoad()
	{
		if(!_versionCheck)
		{
			return seq;
		}
		if(!_fv2.GetAccessEnd())
		{
			return seq;
		}
		// The title is removed once both waits are over, before any of the outcomes below.
		stage.removeChild(TitleMc);
		GameManager.I.GameData.User.GetCar(0);
		// A load error or an Unavailable result shows the error dialog, whose button quits the
		// app.
		if(GameManager.I.AppendFileManager.IsError || load_type == AppendFileManager.LoadResult.Unavailable)
		{
			stage.addChild(LoadingErrorMc);
			return State.Finish;
		}


		switch(load_type)
		{
		case AppendFileManager.LoadResult.Download:
			// A Download result with the manager already idle needs no loading screen; otherwise
			// the slideshow and gauge are shown.
			if(GameManager.I.AppendFileManager.State == AppendFileManager.eState.Idle)
			{
				// No stored name means the user has not registered yet, so name entry comes first.
				if(GameManager.I.GameData.User.Name == null || GameManager.I.GameData.User.Name == string.Empty)
				{
					GameManager.I.JumpFadeScene(eScene.NameSet);
				}
				else
				{
					GameManager.I.JumpFadeScene(eScene.HomeMenu);
				}
				return State.Finish;
			}
			else
			{
				JumpLoading();
				return State.Loading;
			}
				
		case AppendFileManager.LoadResult.UseOldVersion:
			//	本来はOFFLINEでの挙動
			if(GameManager.I.GameData.User.Name == null || GameManager.I.GameData.User.Name == string.Empty)
			{
				GameManager.I.JumpFadeScene(eScene.NameSet);
			}
			else
			{
				GameManager.I.JumpFadeScene(eScene.HomeMenu);
			}
			return State.Finish;

		}

		// Any other load result keeps the current state, so JudgeLoad runs again on the next
		// frame.
		return seq;
	}

	void JumpLoading()
	{
		stage.addChild(LoadingMc);
		ct = 0;
		// The next slide is due in 100,000,000 ticks, which is ten seconds.
		PageTime = System.DateTime.Now.Ticks + 100000000L;
	}

	#region 更新ボタン
	void onButtonUpdate(CEvent e)
	{
		UpdateButtonFlag = true;
	}
	#endregion

	#region ロード中ボタン
	void onButtonLoadingError(CEvent e)
	{
		Application.Quit();
	}
	#endregion

	#region スライドショー
	
	/// <summary>
	/// Shows the current slide, then advances. Odd pages 1, 3, 5 and 7 go to frames 2, 4, 6 and 8
	/// and hide the other language's text; even pages show frame slide_page+1. The page then wraps
	/// modulo 8. When offline, 4 becomes 6, so after page 3 the show jumps to page 6 and pages 4
	/// and 5 never appear.
	/// </summary>
	void SetSlideshow()
	{
		if(slide_page == 1)
		{
			LoadingMc.gotoAndStop(2);
			if(Jp)
			{
				NotDrawMC(LoadingMc,"A21_en_the_concept_car_txt");
				NotDrawMC(LoadingMc,"A21_en_discription_txt");
			}
			else
			{
				NotDrawMC(LoadingMc,"A21_jp_the_concept_car_txt");
				NotDrawMC(LoadingMc,"A21_jp_discription_txt");
			}
		}
		else if(slide_page == 3)
		{
			LoadingMc.gotoAndStop(4);
			if(Jp)
			{
				NotDrawMC(LoadingMc,"A21_en_about_this_txt");
				NotDrawMC(LoadingMc,"A21_en_discription2_txt");
			}
			else
			{
				NotDrawMC(LoadingMc,"A21_jp_about_this_txt");
				NotDrawMC(LoadingMc,"A21_jp_discription2_txt");
			}
		}
		else if(slide_page == 5)
		{
			LoadingMc.gotoAndStop(6);
			if(Jp)
			{
				NotDrawMC(LoadingMc,"A21_en_real_time_txt");
				NotDrawMC(LoadingMc,"A21_en_discription3_txt");
			}
			else
			{
				NotDrawMC(LoadingMc,"A21_jp_real_time_txt");
				NotDrawMC(LoadingMc,"A21_jp_discription3_txt");
			}
		}
		else if(slide_page == 7)
		{
			LoadingMc.gotoAndStop(8);
			if(Jp)
			{
				NotDrawMC(LoadingMc,"A21_en_various_txt");
				NotDrawMC(LoadingMc,"A21_en_discription4_txt");
			}
			else
			{
				NotDrawMC(LoadingMc,"A21_jp_various_txt");
				NotDrawMC(LoadingMc,"A21_jp_discription4_txt");
			}
		}
		else
		{
			LoadingMc.gotoAndStop(slide_page+1);
		}
		// Hidden on every slide change; Update shows it again while the download is not ready.
		a21_gauge_bar.visible = false;
		slide_page = ( slide_page + 1 ) % 8;
		if(!GameManager.I.GameData.System.UseOnline && slide_page == 4)
		{
			slide_page = 6;
		}
	}
	#endregion




	//	メインMC
	MovieClip SetMainMC(string name)
	{
		return new MovieClip(name);
	}


	//	イベント付き
	MovieClip SetEventMC(MovieClip RootMC,string name , EventDispatcher.EventCallback Enter , EventDispatcher.EventCallback Leave )
	{
		// Finds the named child, registers Enter for clicks through the ButtonEventHandler on this
		// GameObject, and stops the clip on its current frame.
		MovieClip mc = (MovieClip)RootMC.getChildByName(name);
		GetComponent<ButtonEventHandler>().AddButtonEventListener(mc, Enter, "Click");
		mc.stop();
		
		return mc;
	}

	//	イベント付きでないん
	void NotDrawMC(MovieClip RootMC,string name)
	{
		// Stops and hides the named child; used to drop the other language's text.
		MovieClip mc = (MovieClip)RootMC.getChildByName(name);
		mc.stop();
		mc.visible = false;
		return;
	}

	void Update ()
	{
		switch( seq )
		{
		case State.Logo:
			// The title gauge runs for 100 frames before JudgeLoad is asked; after that it is
			// called every frame until the state changes.
			if( ct >= 100 )
			{
				seq = JudgeLoad();
			}
			else
			{
				ct++;
			}
			a1_gauge_bar.visible = true;
			// At ct = 50 the scale is 768*50/25800 ≈ 1.49, and at ct = 100 it reaches 768/258 ≈
			// 2.98.
			a1_gauge_bar.scaleX = 768.0f * ct / ( 25800.0f );
			break;
		case State.Loading:
			// Advances the slideshow every ten seconds.
			if(PageTime > 0)
			{
				if(PageTime <= System.DateTime.Now.Ticks)
				{
					PageTime = System.DateTime.Now.Ticks + 100000000L;
					SetSlideshow();
				}
			}

			// While the append files are not ready, the gauge follows Progress. Once they are
			// ready, an error shows the error dialog; otherwise the completion sound plays and the
			// scene changes.
			if(!GameManager.I.AppendFileManager.IsReady)
			{
				a21_gauge_bar.visible = true;
				// Progress runs 0..1, so the full gauge is 768/258, as the title gauge at ct=100.
				a21_gauge_bar.scaleX = 768f * GameManager.I.AppendFileManager.Progress / 258.0f;
			}
			else if(GameManager.I.AppendFileManager.IsError)
			{
				stage.removeChild(LoadingMc);
				stage.addChild(LoadingErrorMc);
				seq = State.Finish;
			}
			else
			{
				GameManager.I.SoundManager.LoadAndPlaySE("load_complete",true);
				if(GameManager.I.GameData.User.Name == null || GameManager.I.GameData.User.Name == string.Empty)
				{
					GameManager.I.JumpFadeScene(eScene.NameSet);
				}
				else
				{
					GameManager.I.JumpFadeScene(eScene.HomeMenu);
				}
				seq = State.Finish;
			}

			break;
		case State.Finish:
			break;
		}
	}
}
