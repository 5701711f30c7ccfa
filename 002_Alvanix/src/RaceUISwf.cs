/*
 * Builds the race HUD from a SWF symbol on the overlay camera's stage and drives it from outside
 * through setters. Start scales the stage, creates the root clip, and fetches named children, each
 * hidden by GetChild, then keeps the authored text of several fields as format strings. SetMode
 * then shows and clears the fields for the scene, and the other setters write text or toggle
 * visibility. GetItem starts a timer that Update counts down to hide the gem text. Start must run
 * before SetMode or any setter, because they dereference the fields it fills.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;

public class RaceUISwf: MonoBehaviour
{
	MovieClip rootMC = null;

	eScene _mode;
	MovieClip goalMC;
	MovieClip clearMC;
	MovieClip failedMC;
	MovieClip assistMC;
	MovieClip userIconMC;
	MovieClip centerLineMC;
	TextField getGemTF;
	TextField timeTF;
	TextField carTF;
	TextField scoreTF;
	TextField courseTF;
	TextField targetTimeTF;
	TextField trialTimeTF;
	TextField userTF;
	TextField rankTF;
	TextField countDownTF;
	TextField entrantsTF;
	DisplayObject tutorialD;
	DisplayObject rankD;
	DisplayObject userIconFrame;
	DisplayObject speedmeter;
	DisplayObject tachometer;
	DisplayObject live;
	string targetTimeText;
	string trialTimeText;
	string illuminationText;
	string rankText;
	string getItemText;

	/// <summary>
	/// Seconds the gem text stays up; Update counts it down while it is zero or more, and once it
	/// drops below zero it stops changing.
	/// </summary>
	float _getItemTime = 0;

	public bool Visible {set {rootMC.visible = value;}}

	public void SetMode(eScene mode)
	{
		// Fields start hidden, and SetMode only turns on those the mode needs, so a field shown by
		// an earlier mode stays shown unless a case here hides it.
		_mode = mode;
		this.timeTF.visible = true;
		this.timeTF.text = null;
		this.centerLineMC.visible = true;

		switch (mode)
		{
		case eScene.RaceSolo:
			scoreTF.visible = false;
			courseTF.visible = true;
			targetTimeTF.visible = true;
			scoreTF.text = null;
			courseTF.text = null;
			targetTimeTF.text = null;
			carTF.visible = true;
			carTF.text = null;
			break;
		case eScene.RaceMulti:
			targetTimeTF.visible = false;
			trialTimeTF.visible = false;
			rankD.visible = true;
			rankTF.visible = true;
			targetTimeTF.text = null;
			rankTF.text = null;
			live.visible = true;
			entrantsTF.visible = true;
			entrantsTF.text = null;
			break;
		case eScene.Tutorial:
			scoreTF.visible = true;
			tutorialD.visible = true;
			scoreTF.text = null;
			break;
		}
	}

	public void SetCountDown(float time)
	{
		// Rounds up, so 2.3 shows "3" and only 2.0 shows "2".
		countDownTF.text = Mathf.CeilToInt(time).ToString();
	}

	public void SetCountDown(bool onoff)
	{
		countDownTF.visible = onoff;
	}

	public void SetTime(float time)
	{
		if (_mode == eScene.RaceMulti)
		{
			// Multi-player clamps negatives to zero, while other modes keep the sign and turn the
			// text red, so -1.24 shows "-1.2".
			time = 0f <= time ? time : 0f;
		}
		else
		{
			if (time < 0f)
			{
				timeTF.colorTransform = UnityEngine.Color.red;
			}
			else
			{
				timeTF.colorTransform = UnityEngine.Color.white;
			}
		}
		timeTF.text = string.Format("{0:f1}", time);
	}

	public void SetScore(int score)
	{
		// For example, 1234567 shows as 1,234,567 where the current culture groups digits with
		// commas.
		scoreTF.text = string.Format("{0:#,0}", score);
	}

	public void SetCarName(string name)
	{
		carTF.text = string.Format(illuminationText, name);
	}

	public void SetCourseName(string name)
	{
		this.courseTF.text = name;
	}

	public void SetTargetTime(int time)
	{
		if (_mode == eScene.RaceSolo)
		{
			// The time is in seconds, split into minutes and seconds for the authored format, so
			// 125 gives 2 and 5; other modes write to trialTimeTF instead.
			this.targetTimeTF.text = string.Format(targetTimeText, time/60, time%60);
		}
		else
		{
			this.trialTimeTF.text = string.Format(trialTimeText, time/60, time%60);
		}
	}

	public void GetItem(string name, float point, float time)
	{
		// Update hides the text about this many seconds later, for example 2 seconds after
		// GetItem(name, point, 2).
		_getItemTime = time;
		getGemTF.visible = true;
		getGemTF.text = name;
	}

	public bool AssistFunction	{set { assistMC.visible  = value;}}
	public bool ClearLabel		{set { clearMC.visible  = value;}}
	public bool GoalLabel		{set { goalMC.visible   = value;}}
	public bool FailLabel		{set { failedMC.visible = value;}}
	public float Speed			{set {}}
	public float Tachometer		{set {}}

	public float Lean
	{set {this.centerLineMC.rotation = -value;}}
	public void SetRank(int rank, int number)
	{
		rankTF.text = string.Format(rankText, rank, number);
	}
	public bool RankVisible
	{
		set {rankTF.visible = value;}
	}

	public void SetNumberOfEntrants(int number)
	{
		entrantsTF.text = string.Format("{0:#,0} PLAYERS JOINED!", number);
		// Passing a negative count hides the field; because entrantsTF and getGemTF are the same
		// field, the item timer in Update can hide it too.
		entrantsTF.visible = 0 <= number;
	}

	void Awake()
	{
		// Awake runs before any Start, so the camera name is set before Start reads the overlay
		// instance's stage.
		GameManager.CreateInstance();
		MovieClipOverlayCameraBehaviour.overlayCameraName = "HUDCamera";
	}

	// Use this for initialization
	void Start ()
	{
		Stage stage = MovieClipOverlayCameraBehaviour.instance.stage;
		//レターボックスで画面描画の底上げ
		stage.scaleX = Alvanix.rLib.rGraphics.I.GetScreenFitRate().width;
		stage.scaleY = Alvanix.rLib.rGraphics.I.GetScreenFitRate().height;
		// The fit rate's x and y are multiplied by the target screen size to give the stage
		// offset.
		stage.x = Alvanix.rLib.rGraphics.I.GetScreenFitRate().x * Alvanix.rLib.rGraphics.I.TargetScreenSize.x;
		stage.y = Alvanix.rLib.rGraphics.I.GetScreenFitRate().y * Alvanix.rLib.rGraphics.I.TargetScreenSize.y;
		rootMC = new MovieClip("SwfData/race_ui.swf:ON_G_1");
		stage.addChild(rootMC);
		centerLineMC = GetChild<MovieClip>("race_center_line");
		goalMC = GetChild<MovieClip>("on_g_goal");
		clearMC = GetChild<MovieClip>("on_g_cleared");
		failedMC = GetChild<MovieClip>("on_g_faild");
		assistMC = GetChild<MovieClip>("on_g_drive_assist_active");
		MovieClip icon = GetChild<MovieClip>("on_g_drive_assist_active_icon");
		// Each assist icon is shown and moved into assistMC, so AssistFunction shows or hides all
		// three together, while ChangeParent keeps each one where it appeared on screen.
		icon.visible = true;
		MovieClipUtility.ChangeParent(assistMC, icon);
		icon = GetChild<MovieClip>("assist_left");
		icon.visible = true;
		MovieClipUtility.ChangeParent(assistMC, icon);
		icon = GetChild<MovieClip>("assist_right");
		icon.visible = true;
		MovieClipUtility.ChangeParent(assistMC, icon);
		userIconMC = GetChild<MovieClip>("on_g_user_icon_frame");
		getGemTF = GetChild<TextField>("race_gemtext");
		timeTF = GetChild<TextField>("on_g_time_num_dtext");
		carTF = GetChild<TextField>("on_g_illumination_dtext");
		scoreTF = GetChild<TextField>("on_g_score_dtext");
		courseTF = GetChild<TextField>("on_g_stage_dtext");
		targetTimeTF = GetChild<TextField>("on_g_target_time_dtext");
		trialTimeTF = GetChild<TextField>("on_g_trial_time_dtext");
		userTF = GetChild<TextField>("on_g_user_name_dtext", userIconMC);
		rankTF = GetChild<TextField>("on_g_position_num_dtext");
		countDownTF = GetChild<TextField>("on_g_countdown_num_dtext");
		// Entrant count and picked-up item name share one field.
		entrantsTF = getGemTF;
		tutorialD = GetChild<DisplayObject>("on_g_tutorial_dtext");
		// rankD is the same child as countDownTF, so RaceMulti's rankD.visible makes the countdown
		// visible.
		rankD = GetChild<DisplayObject>("on_g_countdown_num_dtext");
		live = GetChild<DisplayObject>("onlive");

		// The authored text is read here, before any setter overwrites it, so later calls still
		// have the original format strings.
		targetTimeText	= targetTimeTF.text;
		trialTimeText	= trialTimeTF.text;
		illuminationText= carTF.text;
		rankText		= rankTF.text;
		getItemText		= getGemTF.text;
	}

	void Update()
	{
		// アイテムの情報ウィンドウの表示判定
		if (0f <= this._getItemTime)
		{
			this._getItemTime -= Time.deltaTime;
			if (this._getItemTime <= 0f)
			{
				this.getGemTF.visible = false;
			}
		}
	}

	T GetChild<T>(string name) where T : DisplayObject
	{
		T d = rootMC.getChildByName<T>(name);
		// Every child fetched here starts hidden, so SetMode and the setters decide what appears.
		d.visible = false;
		return d;
	}

	T GetChild<T>(string name, DisplayObject parent) where T : DisplayObject
	{
		// Searches under the given parent instead of the root, as for the user name inside the
		// user icon frame.
		T d = parent.getChildByName<T>(name);
		d.visible = false;
		return d;
	}
}
