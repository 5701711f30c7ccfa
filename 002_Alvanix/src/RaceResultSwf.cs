/*
 * Shows the race result overlay. StartResult builds the result screen, its OK, Facebook and
 * Twitter buttons, and a share dialog; the caller fills in scores through SetTimeBonus and
 * SetTotalScore and polls IsEnd. A share button stores the share text and a share action in
 * _shareFunc and swaps the result screen for the dialog. While _shareFunc is set, OnGUI draws an
 * editable text area over the dialog. ShareOK runs the action and ShareCancel drops it, and both
 * restore the result screen.
 */
using UnityEngine;
using System;
using pumpkin.display;

public class RaceResultSwf : MonoBehaviour
{
	Stage stage;
	
	MovieClip RaceMc;
	MovieClip dialogMc;
	pumpkin.text.TextField _timeBonus;
	pumpkin.text.TextField _totalScore;
	SwfButton _okButton;
	SwfButton _facebookButton;
	SwfButton _twitterButton;
	Action _shareFunc;
	string _shareText;
	bool _shareToTwitter;

	// Use this for initialization
	void Awake ()
	{
		GameManager.CreateInstance();
		MovieClipOverlayCameraBehaviour.overlayCameraName = "HUDCamera";

	}

	void Start ()
	{
	}

	/// <summary>
	/// Becomes true when OK is pressed; this class never resets it.
	/// </summary>
	public bool IsEnd
	{
		get;
		protected set;
	}

	public Camera Camera
	{
		get
		{
			return MovieClipOverlayCameraBehaviour.instance.camera;
		}
	}

	/// <summary>
	/// Must run before SetTimeBonus or SetTotalScore, which write to the text fields found here.
	/// </summary>
	public void StartResult()
	{
		var raceManager = FindObjectOfType(typeof(RaceManager)) as RaceManager;
		
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		stage.x = Alvanix.rLib.rGraphics.I.GetScreenFitRate().x * Alvanix.rLib.rGraphics.I.TargetScreenSize.x;
		stage.y = Alvanix.rLib.rGraphics.I.GetScreenFitRate().y * Alvanix.rLib.rGraphics.I.TargetScreenSize.y;
		
		RaceMc = new MovieClip( "SwfData/OF.swf:OF_5");
		stage.addChild(RaceMc);
		_timeBonus = RaceMc.getChildByName<pumpkin.text.TextField>("of5_timebonus");
		_totalScore = RaceMc.getChildByName<pumpkin.text.TextField>("of5_score");
		_okButton = new SwfButton(RaceMc,"of5_ok_btn");

		_okButton.AddEventListener(
			this, 
			_ => { 
				IsEnd = true; 
			}
		);
		_facebookButton = new SwfButton(RaceMc,"of5_fw_btn");
		// Each share button is enabled only when its service is bound.
		_facebookButton.Enable = Facebook.instance.IsBinded;
		_facebookButton.AddEventListener(
			this, 
			_ => {
				_shareText = string.Format(
					"[ {0} ] TIME BONUS → {1:#,3} / TOTAL SCORE → {2:#,3}",
					raceManager.Course.Name,
					_timeBonus.text,
					_totalScore.text
				);
				
				// The action reads _shareText when it runs, so any edits made in the text area are
				// what gets shared.
				_shareFunc = () => {
					Facebook.instance.ShareWithImage(
						_shareText,
						null,
						"http://promo.example/",
						null,
						null,
						null
					);
				};
				stage.addChild(dialogMc);
				stage.removeChild(RaceMc);
				_shareToTwitter = false;
			}
		);
		_twitterButton = new SwfButton(RaceMc,"of5_tw_btn");
		_twitterButton.Enable = Twitter.instance.IsBinded;
		_twitterButton.AddEventListener(
			this, 
			_ => {
				_shareText = string.Format(
					"SELROZO FV2 / {0} /  SCORE → {1} >>> http://promo.example/ #fv2",
					raceManager.Course.Name,
					_timeBonus.text,
					_totalScore.text
				);
				
				_shareFunc = () => {
					Twitter.instance.Share(_shareText);
				};
				stage.addChild(dialogMc);
				stage.removeChild(RaceMc);
				// Makes OnGUI limit the text to 140 characters.
				_shareToTwitter = true;
			}
		);
		
		// Both fields stay empty until the setters are called.
		_timeBonus.text = _totalScore.text = string.Empty;
		
		// The dialog is built after the handlers, which only use it when clicked.
		dialogMc = new MovieClip( "SwfData/Share.swf:SHARE_1");

		SwfButton okButton = new SwfButton(dialogMc, "share_ok_btn");
		okButton.AddEventListener(this, ShareOK);
		SwfButton cancelButton = new SwfButton(dialogMc, "share_cancel_btn");
		cancelButton.AddEventListener(this, ShareCancel);
	}



	public void SetScore(long score)
	{
	}

	public void SetTimeBonus(long bonus)
	{
		// Groups digits, so 1234567 becomes 1,234,567 under a culture that uses commas.
		_timeBonus.text = string.Format("{0:#,0}",bonus);
	}
	void ShareOK(pumpkin.events.CEvent ev){
		// Shares the possibly edited text, then clears the action, which also ends the OnGUI text
		// area.
		_shareFunc();
		_shareFunc = null;
		stage.removeChild(dialogMc);
		stage.addChild(RaceMc);
	}

	void ShareCancel(pumpkin.events.CEvent ev){
		_shareFunc = null;
		stage.removeChild(dialogMc);
		stage.addChild(RaceMc);
	}

	public void SetTotalScore(long score)
	{
		_totalScore.text = string.Format("{0:#,0}",score);
	}

	// Update is called once per frame
	void Update ()
	{
	}
	void OnGUI()
	{
		// The text area appears only while a share is pending.
		if(_shareFunc != null)
		{
			GUI.matrix = Matrix4x4.TRS (
				new Vector3(Alvanix.rLib.rGraphics.I.GetScreenFitRate().x * Alvanix.rLib.rGraphics.I.TargetScreenSize.x, Alvanix.rLib.rGraphics.I.GetScreenFitRate().y * Alvanix.rLib.rGraphics.I.TargetScreenSize.y, 1f),
				Quaternion.identity,
				new Vector3(Alvanix.rLib.rGraphics.I.GetScreenFitRate().width, Alvanix.rLib.rGraphics.I.GetScreenFitRate().height, 1f)
			);
			var style = GUI.skin.textArea;
			style.font = GameManager.I.Font;
			style.fontSize = 24;
			
			if(_shareToTwitter){
				// Passing 140 caps the Twitter text at that many characters; the Facebook text has
				// no limit.
				_shareText = GUI.TextArea(new Rect(189f, 276f, 756f, 137f), _shareText, 140);
			}else{
				_shareText = GUI.TextArea(new Rect(189f, 276f, 756f, 137f), _shareText);
			}

		}
	}
}
