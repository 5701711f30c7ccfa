/*
 * Runs the nickname entry scene. Start builds the name screen and an error dialog, and OnGUI draws
 * a tappable name box that opens the touch keyboard and copies its text into input_text.
 * onButtonTitle checks the name and starts registration through FV2. Update then polls FV2 through
 * three flags in order: RegiFlag while registering, DeviceTokenFlag while the device token is
 * sent, and SceneChangeFlag once the name is stored and the home scene is requested. A
 * registration exception swaps in the error dialog until onButtonRedo restores the name screen.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

public class NameSet_2 : MonoBehaviour
{
	Stage stage;

	MovieClip BGMc;
	MovieClip NameSetMc;
	MovieClip ErrorDiaMc;
	MovieClip a31_ok_btn;
	MovieClip a31_error_text;
	MovieClip a31_error_text2;
	MovieClip a31_input_name_text;

	string input_text = string.Empty;
	GUIStyle style;
	FV2 fv2;

	/// <summary>
	/// True from a valid OK press until registration ends; it blocks further presses.
	/// </summary>
	bool RegiFlag;
	/// <summary>
	/// While true, OnGUI draws no name box, so the keyboard cannot be opened behind the error
	/// dialog.
	/// </summary>
	bool ErrorFlag;
	bool DeviceTokenFlag;
	bool SceneChangeFlag;

	// Use this for initialization
	void Awake ()
	{
		GameManager.CreateInstance();
	}

	TouchScreenKeyboard keyboard;

	void Start ()
	{
		bool Jp = ( Application.systemLanguage.ToString().Equals("Japanese") ) ? true : false;
		
		//	表示キャンバスを取得
		stage = MovieClipOverlayCameraBehaviour.instance.stage;

		//	スケール
		stage.scaleX = Alvanix.rLib.rGraphics.I.GetScreenFitRate().width;
		stage.scaleY = Alvanix.rLib.rGraphics.I.GetScreenFitRate().height;
		
		//	座標
		stage.x = Alvanix.rLib.rGraphics.I.GetScreenFitRate().x * Alvanix.rLib.rGraphics.I.TargetScreenSize.x;
		// Together with the line above, offsets the stage by the fit origin in target-screen
		// units, the same offset the GUI matrix in OnGUI uses.
		stage.y = Alvanix.rLib.rGraphics.I.GetScreenFitRate().y * Alvanix.rLib.rGraphics.I.TargetScreenSize.y;


		BGMc = SetMainMC("SwfData/bgset.swf:bgset");
		stage.addChild(BGMc);

		NameSetMc = SetMainMC("SwfData/A.swf:A_3_1");
		stage.addChild(NameSetMc);
		a31_ok_btn = SetEventMC(NameSetMc,"a31_ok_btn",onButtonTitle,null);
		a31_input_name_text = (MovieClip)NameSetMc.getChildByName("a31_input_name_text");
		if(Jp)
		{
			NotDrawMC(NameSetMc,"a31_en_input_nickname_txt");
			NotDrawMC(NameSetMc,"a31_en_discription_txt");
			NotDrawMC(NameSetMc,"a31_en_error_text");
			NotDrawMC(NameSetMc,"a31_en_error_text2");
			a31_error_text = (MovieClip)NameSetMc.getChildByName("a31_jp_error_text");
			a31_error_text2 = (MovieClip)NameSetMc.getChildByName("a31_jp_error_text2");
			
		}
		else
		{
			NotDrawMC(NameSetMc,"A31_jp_input_name");
			NotDrawMC(NameSetMc,"A31_jp_discription_txt");
			NotDrawMC(NameSetMc,"a31_jp_error_text");
			NotDrawMC(NameSetMc,"a31_jp_error_text2");
			a31_error_text = (MovieClip)NameSetMc.getChildByName("a31_en_error_text");
			a31_error_text2 = (MovieClip)NameSetMc.getChildByName("a31_en_error_text2");

		}
		// Both error texts start hidden; onButtonTitle and Update show one of them.
		a31_error_text.visible = false;
		a31_error_text2.visible = false;

		
		ErrorDiaMc = SetMainMC("SwfData/E.swf:E_1");
		SetEventMC(ErrorDiaMc,"e1_ok_btn",onButtonRedo,null);

		if(Jp)
		{
			NotDrawMC(ErrorDiaMc,"e1_en_mes_text");
		}
		else
		{
			NotDrawMC(ErrorDiaMc,"e1_jp_mes_text");
		}

		//	高速に作成する必要があるのでOnGUIでやります
		style = new GUIStyle();

		// Found anywhere in the scene, not on this GameObject.
		fv2 = (FindObjectOfType(typeof(FV2)) as FV2);

		GameManager.I.GameData.Temporary.DrawMissionButton = false;
	}

	void onButtonTitle(CEvent e)
	{
		if(RegiFlag)
		{
			return;
		}
		// Names must have 1 to 12 characters. An empty name shows the second error text and a
		// 13-character one shows the first, while "abc" starts registration and hides the OK
		// button.
		if(input_text == null || ( input_text.Length == 0) )
		{
			a31_error_text.visible = false;
			a31_error_text2.visible = true;
		}
		else if(input_text.Length > 12)
		{
			a31_error_text.visible = true;
			a31_error_text2.visible = false;
		}
		else
		{
			a31_error_text.visible = false;
			a31_error_text2.visible = false;
			RegiFlag = true;
			fv2.Register(input_text);
			a31_ok_btn.visible = false;
		}

	}

	void onButtonRedo(CEvent e)
	{
		// Clearing the exception keeps a later registration from being taken as failed at once.
		fv2.Exception = null;
		ErrorFlag = false;
		stage.removeChild(ErrorDiaMc);
		stage.addChild(NameSetMc);
	}
	
	
	MovieClip SetMainMC(string name)
	{
		return new MovieClip(name);
	}
	
	
	MovieClip SetEventMC(MovieClip RootMC,string name , EventDispatcher.EventCallback Enter , EventDispatcher.EventCallback Leave )
	{
		MovieClip mc = (MovieClip)RootMC.getChildByName(name);
		GetComponent<ButtonEventHandler>().AddButtonEventListener( mc, Enter, "Click" );
		mc.stop();
		return mc;
	}
	
	void NotDrawMC(MovieClip RootMC,string name)
	{
		MovieClip mc = (MovieClip)RootMC.getChildByName(name);
		mc.stop();
		mc.visible = false;
		return;
	}




	// Update is called once per frame
	void Update ()
	{
		if(SceneChangeFlag)
		{
			return;
		}

		// The placeholder text shows only while nothing has been typed.
		a31_input_name_text.visible = string.IsNullOrEmpty(input_text);

		// After the token is sent, the name is stored and the fade to home is started once;
		// SceneChangeFlag then stops all further updates.
		if(DeviceTokenFlag)
		{
			if(!fv2.GetAccessEnd())
			{
				return;
			}		
			GameManager.I.GameData.User.Name = input_text;
			GameManager.I.Fade.IsGUIFade = true;
			GameManager.I.JumpFadeScene(eScene.HomeMenu);
			SceneChangeFlag = true;
			return;
		}

		if(RegiFlag)
		{
			if( fv2.Exception != null )
			{
				stage.removeChild(NameSetMc);
				stage.addChild(ErrorDiaMc);
				RegiFlag = false;
				ErrorFlag = true;
				a31_ok_btn.visible = true;
				return;
			}
			else if(fv2.IsError)
			{
				a31_error_text.visible = false;
				a31_error_text2.visible = true;
				RegiFlag = false;
				a31_ok_btn.visible = true;
				return;
			}
			
			if(!fv2.GetAccessEnd())
			{
				return;
			}




			// Registration has finished; the device token is sent next, and its end is awaited in
			// the branch above.
			fv2.SendDeviceToken();			
			DeviceTokenFlag = true;
		}
	}

	void OnGUI()
	{
		
		Alvanix.rLib.rRect wRect = Alvanix.rLib.rGraphics.I.GetScreenFitRate();
		// Maps GUI coordinates from the target screen onto the fitted area, so the rect below is
		// in target-screen units.
		GUI.matrix = Matrix4x4.TRS (
			new Vector3(wRect.x * Alvanix.rLib.rGraphics.I.TargetScreenSize.x, wRect.y * Alvanix.rLib.rGraphics.I.TargetScreenSize.y, 1f),
			Quaternion.identity,
			new Vector3(wRect.width, wRect.height, 1f));

		if(!ErrorFlag)
		{
			// GUI.skin.textField is the skin's own style object, so these settings also apply to
			// other text fields drawn with it; the later font size of 39 replaces 48.
			style = GUI.skin.textField;
			style.fontSize = 48;
			style.normal.textColor = Color.white;
			style.font = GameManager.I.Font;
			style.fontSize = 39;
			style.alignment = TextAnchor.MiddleCenter;
			Rect wRectName = new Rect(188f, 372f, 760f, 88f);

			bool wPush = GUI.Button(wRectName, input_text, style);
			
			if (wPush){
				keyboard = TouchScreenKeyboard.Open(input_text, TouchScreenKeyboardType.EmailAddress);
			}
			
			// Copies the keyboard text on each GUI call once a keyboard has been opened.
			if( keyboard != null )
			{
				input_text = keyboard.text;
			}
		}

		GUI.matrix = Matrix4x4.identity;
	}
}
