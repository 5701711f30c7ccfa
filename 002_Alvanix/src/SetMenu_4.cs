/*
 * Runs the settings screen as a set of swf clips, built once in Start, of which only one at a time
 * is on the stage. Seq_change swaps the clip in currentDisplay and does each screen's setup:
 * starting the avatar coroutine, rendering the QR texture, or starting a social login. Requests
 * such as login and nickname change go through fv2[0] and return right away. Flags like
 * ChangeIconFlag and RegiFlag record what is pending, and Update polls fv2[0] each frame to finish
 * them. Update also reads server times to open the event-join dialog or jump to the garage, and
 * OnGUI draws the name field over the swf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvanix.rLib;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.geom;
using Mirarix;
using ServerProcess;
using UniShare.Json;

public class SetMenu_4 : MonoBehaviour, iSwfMenu
{
    /// <summary>
    /// Screens of this menu, kept in now_seq; any value without a branch in Seq_change leaves the
    /// stage without a clip.
    /// </summary>
    enum SetMenuSeq
    {
        NONE,
        SET_MAIN,
        CHANGE_NAME,
        CHANGE_NAME_END,
        EXPERIENCE,
        ALERT_JOIN_DIALOG,
        ERROR_DIALOG,
        TOP_RANKING,
        OTHERS_RANKING,
        FACEBOOK,
        TWITTER
    }

    //globals

	public GameObject icon;

    /// <summary>
    /// Name being edited: OnGUI copies the keyboard text here, onButtonSetNameCheck validates it,
    /// and Update stores it in the user data once the server call ends without error.
    /// </summary>
    private string input_text = string.Empty;

    private Stage stage = null;

    private MovieClip BGMc		= null;
    private MovieClip SetMenuMc = null;
    private MovieClip ChangeNameMc = null;
    private MovieClip ChangeNameEndMc = null;
    private MovieClip ExperienceMc = null;
    private MovieClip facebook_btn = null;
    private MovieClip twitter_btn = null;
    private MovieClip EventJoinMc = null;
    private MovieClip ErrorDiaMc = null;

    private MovieClip	s12_check_mark = null;
    private MovieClip	s12_facebook_no_act_btn = null;
    private MovieClip	s12_twitter_no_act_btn = null;
    private MovieClip	s12_facebook_act_btn = null;
    private MovieClip	s12_twitter_act_btn = null;
    private MovieClip	s12_facebook_no_act_txt = null;
    private MovieClip	s12_twitter_no_act_txt = null;
    private MovieClip	s12_facebook_act_txt = null;
    private MovieClip	s12_twitter_act_txt = null;
    private MovieClip	s3_facebook_btn = null;
    private MovieClip	s3_twitter_btn = null;
    private MovieClip	s21_ok_btn = null;
    private MovieClip	s21_error_text = null;
    private MovieClip	s21_error_text2 = null;
    private MovieClip	CALyes_btn = null;
    private MovieClip	CALno_btn = null;
    private MovieClip	CALstart_btn = null;
    private TextField	s12_name_dtext = null;
    private TextField	s21_name_dtext = null;

    /// <summary>
    /// Starts as NONE (the first enum value) until the Visible setter calls onSetMenu and moves it
    /// to SET_MAIN.
    /// </summary>
    private SetMenuSeq	now_seq;
    /// <summary>
    /// Screen to return to when the join dialog closes, saved by Seq_change when that dialog opens.
    /// </summary>
    private SetMenuSeq	alert_pos_seq = SetMenuSeq.NONE;
    /// <summary>
    /// Screen to return to after the error dialog's OK, saved by Seq_change when that dialog opens.
    /// </summary>
    private SetMenuSeq	error_pos_seq = SetMenuSeq.NONE;
    private int			calib_seq = 0;
    private int			calib_ct = 0;

    /// <summary>
    /// Pending link choice, 1 for Facebook and 2 for Twitter; it is copied to the user's SNSSetFlag
    /// only after Update sees a successful login.
    /// </summary>
    private int			snsSetFlag = 0;
    /// <summary>
    /// Layout passed to SetModel after a login; Seq_change always sets it to 0 before starting
    /// authentication.
    /// </summary>
    private int			ModelLayout = 0;

    /// <summary>
    /// -1 means no camera setting has been saved yet, so hiding the screen before ever showing it
    /// leaves the camera alone.
    /// </summary>
    private CameraClearFlags prevCameraFlag = (CameraClearFlags)(-1);

    private rVector2i min_gravity;
    private rVector2i max_gravity;

    //style
    private GUIStyle		style;
    private long CtTime = 0;

    FV2[] fv2 = null;

    GameObject UserIcon = null;

    /// <summary>
    /// Quad that shows the QR texture on the EXPERIENCE screen; its renderer is enabled only while
    /// that screen is current.
    /// </summary>
    Transform		Barcode = null;

    /// <summary>
    /// Showing activates the parent object, adds the background and returns to the main screen.
    /// Hiding removes every clip and restores the camera.
    /// </summary>
    public bool Visible
    {
        set
        {
            this.transform.parent.gameObject.SetActive( value );
            if( value )
            {
                stage.addChild( BGMc );
                onSetMenu(false);
                // The old clear flags are saved before being overwritten, so the hide branch can
                // put them back.
                this.prevCameraFlag = Camera.main.clearFlags;
                Camera.main.clearFlags = CameraClearFlags.SolidColor;
                // The tap and shake counts at this moment become baselines; Update counts new taps
                // and shakes against them for the bonus cars.
                tap_ct = GameManager.I.MirarixInput.TapCount;
                shake_ct = GameManager.I.MirarixInput.ShakeCount;

                HomeJumpFlag = false;
                ChangeIconFlag = false;
                GoHomeFlag = false;
            }
            else
            {
                stage.removeChild( BGMc );
                // Removal is skipped when no clip is current, and the field is cleared so a later
                // Seq_change starts from an empty stage.
                if( currentDisplay != null )
                {
                    stage.removeChild( currentDisplay );
                }
                currentDisplay = null;
                // Only a value saved by the show branch is restored; the -1 starting value fails
                // this test.
                if( 0 <= (int)this.prevCameraFlag )
                {
                    Camera.main.clearFlags = this.prevCameraFlag;
                }
            }
        }
    }


    void Awake()
    {
        // Registers under "Setting" with the HomeMenuManager, and creates the time server instance
        // that Update reads through TimeServerContact.I every frame.
        menuManager = GameObject.Find( "MenuManager" ).GetComponent<HomeMenuManager>();
        menuManager.Regist("Setting", this);
        TimeServerContact.CreateInstance();
    }

    // Use this for initialization
    void Start()
    {
        // The QR quad gets its own unlit material, so assigning its texture later changes no
        // shared material.
        Barcode = transform.Find( "Barcode" );
        Barcode.renderer.material = new Material(Shader.Find("Unlit/Texture"));
        // Turns an offset of 256 from the left and 272 from the top into screen-centred
        // coordinates with y pointing up. Half the quad's scale is added so the offset marks its
        // top-left corner.
        Barcode.transform.position = new Vector3( 256-rGraphics.I.TargetScreenSize.x/2+Barcode.localScale.x/2, rGraphics.I.TargetScreenSize.y/2-272-Barcode.localScale.y/2, 0 );
        // True only when the device language is Japanese; each screen then hides one of its two
        // text variants and binds taps to the variant it keeps.
        Jp = Application.systemLanguage.ToString().Equals("Japanese");

        stage			= MovieClipOverlayCameraBehaviour.instance.stage;

        //s12
        BGMc		= SetMainMC ("SwfData/bgset.swf:bgset");
        SetMenuMc	= SetMainMC ("SwfData/S.swf:S_1_2");

        stage.addChild( SetMenuMc );
        currentDisplay = SetMenuMc;

        SetEventMC( SetMenuMc, "s12_cancel_btn", onButtonReturnHome, null, "cancel" );
        s12_check_mark = SetEventMC( SetMenuMc, "s12_check_mark", onButtonCheckMark, null, "Click" );
        SetEventMC( SetMenuMc, "s12_check_frame", onButtonCheckMark, null, "Click" );
        SetEventMC( SetMenuMc, "s12_name_change_btn", onButtonChangeName, null, "Click" );
        s12_facebook_no_act_btn = (MovieClip)SetMenuMc.getChildByName("s12_facebook_no_act_btn");
        s12_twitter_no_act_btn = (MovieClip)SetMenuMc.getChildByName("s12_twitter_no_act_btn");
        s12_facebook_act_btn = SetEventMC( SetMenuMc, "s12_facebook_act_btn", onButtonFacebook, null, "Click" );
        s12_twitter_act_btn = SetEventMC( SetMenuMc, "s12_twitter_act_btn", onButtonTwitter, null, "Click" );
        SetEventMC( SetMenuMc, "s12_experience_btn", onButtonExperience, null, "Click" );
        s12_name_dtext = (TextField)SetMenuMc.getChildByName("s12_name_dtext");
        // The tick starts visible only when the stored notification state has the Use bit set.
        s12_check_mark.visible = 0 != ((int)(GameManager.I.GameData.User.NotificationState & Mirarix.UserData.eNotificationState.Use));

        if (Jp) {
            NotDrawMC(SetMenuMc, "s12_en_check_txt");
            NotDrawMC(SetMenuMc, "s12_en_name_change_txt");
            NotDrawMC(SetMenuMc, "s12_en_facebook_no_act_txt");
            NotDrawMC(SetMenuMc, "s12_en_twitter_no_act_txt");
            NotDrawMC(SetMenuMc, "s12_en_facebook_act_txt");
            NotDrawMC(SetMenuMc, "s12_en_twitter_act_txt");
            NotDrawMC(SetMenuMc, "s12_en_experience_txt");
            s12_facebook_no_act_txt = (MovieClip)SetMenuMc.getChildByName("s12_jp_facebook_no_act_txt");
            s12_twitter_no_act_txt = (MovieClip)SetMenuMc.getChildByName("s12_jp_twitter_no_act_txt");
            SetEventMC( SetMenuMc, "s12_jp_name_change_txt", onButtonChangeName, null, "Click" );
            SetEventMC( SetMenuMc, "s12_jp_experience_txt", onButtonExperience, null, "Click" );
            s12_facebook_act_txt = SetEventMC( SetMenuMc, "s12_jp_facebook_act_txt", onButtonFacebook, null, "Click" );
            s12_twitter_act_txt = SetEventMC( SetMenuMc, "s12_jp_twitter_act_txt", onButtonTwitter, null, "Click" );
        } else {
            NotDrawMC(SetMenuMc, "s12_jp_check_txt");
            NotDrawMC(SetMenuMc, "s12_jp_name_change_txt");
            NotDrawMC(SetMenuMc, "s12_jp_facebook_no_act_txt");
            NotDrawMC(SetMenuMc, "s12_jp_twitter_no_act_txt");
            NotDrawMC(SetMenuMc, "s12_jp_facebook_act_txt");
            NotDrawMC(SetMenuMc, "s12_jp_twitter_act_txt");
            NotDrawMC(SetMenuMc, "s12_jp_experience_txt");
            s12_facebook_no_act_txt = (MovieClip)SetMenuMc.getChildByName("s12_en_facebook_no_act_txt");
            s12_twitter_no_act_txt = (MovieClip)SetMenuMc.getChildByName("s12_en_twitter_no_act_txt");
            SetEventMC( SetMenuMc, "s12_en_name_change_txt", onButtonChangeName, null, "Click" );
            SetEventMC( SetMenuMc, "s12_en_experience_txt", onButtonExperience, null, "Click" );
            s12_facebook_act_txt = SetEventMC( SetMenuMc, "s12_en_facebook_act_txt", onButtonFacebook, null, "Click" );
            s12_twitter_act_txt = SetEventMC( SetMenuMc, "s12_en_twitter_act_txt", onButtonTwitter, null, "Click" );
        }

        // First pass over the link buttons; Seq_change repeats it on every return to the main
        // screen, and Update does after a successful login.
        SetSNSButton();

        //s21
        ChangeNameMc = SetMainMC("SwfData/S.swf:S_2_1");
        s21_ok_btn = SetEventMC( ChangeNameMc, "s21_ok_btn", onButtonSetNameCheck, null, "Click" );
        SetEventMC( ChangeNameMc, "s21_cancel_btn", onButtonSetMenu, null, "cancel" );
        s21_name_dtext = (TextField)ChangeNameMc.getChildByName("s21_name_dtext");

        if (Jp) {
            NotDrawMC(ChangeNameMc, "s21_en_title_text");
            NotDrawMC(ChangeNameMc, "s21_en_mes_text");
            NotDrawMC(ChangeNameMc, "s21_en_error_text2");
            // s21_error_text is looked up only in the Japanese branch and stays null otherwise, so
            // every later use is guarded by Jp.
            s21_error_text = (MovieClip)ChangeNameMc.getChildByName("s21_jp_error_text");
            s21_error_text2 = (MovieClip)ChangeNameMc.getChildByName("s21_jp_error_text2");
        } else {
            NotDrawMC(ChangeNameMc, "s21_jp_title_text");
            NotDrawMC(ChangeNameMc, "s21_jp_mes_text");
            NotDrawMC(ChangeNameMc, "s21_jp_error_text");
            NotDrawMC(ChangeNameMc, "s21_jp_error_text2");
            s21_error_text2 = (MovieClip)ChangeNameMc.getChildByName("s21_en_error_text2");
        }
        if (Jp) {
            s21_error_text.visible = false;
        }
        s21_error_text2.visible = false;

        //s22
        ChangeNameEndMc = SetMainMC("SwfData/S.swf:S_2_2");
        SetEventMC( ChangeNameEndMc, "s22_ok_btn", onButtonSetMenu, null, "Click" );
        SetEventMC( ChangeNameEndMc, "s22_cancel_btn", onButtonSetMenu, null, "cancel" );

        if (Jp) {
            NotDrawMC(ChangeNameEndMc, "s22_en_title_text");
            NotDrawMC(ChangeNameEndMc, "s22_en_mes1_text");
            NotDrawMC(ChangeNameEndMc, "s22_en_mes2_text");
        } else {
            NotDrawMC(ChangeNameEndMc, "s22_jp_title_text");
            NotDrawMC(ChangeNameEndMc, "s22_jp_mes1_text");
            NotDrawMC(ChangeNameEndMc, "s22_jp_mes2_text");
        }

        //s4
        ExperienceMc = SetMainMC("SwfData/S.swf:S_4");
        SetEventMC( ExperienceMc, "s4_cancel_btn", onButtonSetMenu, null, "cancel" );
        TextField PassCode_dText = ExperienceMc.getChildByName<TextField>("s4_passcode_dtext");
        // Splits UserID into a hyphenated pass code: 1234567 gives 123 and 4567, shown as
        // "123-4567", and 5 gives "000-0005". D3 only sets a minimum, so IDs of eight or more
        // digits give a longer first part.
        PassCode_dText.text = String.Format("{0:D3}-{1:D4}", GameManager.I.GameData.User.UserID / 10000, GameManager.I.GameData.User.UserID % 10000);

        if (Jp) {
            NotDrawMC(ExperienceMc, "s4_en_title_text");
            NotDrawMC(ExperienceMc, "s4_en_mes1_text");
            NotDrawMC(ExperienceMc, "s4_en_mes2_text");
        } else {
            NotDrawMC(ExperienceMc, "s4_jp_title_text");
            NotDrawMC(ExperienceMc, "s4_jp_mes1_text");
            NotDrawMC(ExperienceMc, "s4_jp_mes2_text");
        }

        //d1
        EventJoinMc = SetMainMC("SwfData/D.swf:D_1");
        SetEventMC( EventJoinMc, "d1_join_btn", onButtonAlertJoin, null, "Click" );
        SetEventMC( EventJoinMc, "d1_cancel_btn", onButtonAlertCancel, null, "cancel" );

        if (Jp) {
            NotDrawMC(EventJoinMc, "d1_en_mes_text");
        } else {
            NotDrawMC(EventJoinMc, "d1_jp_mes_text");
        }
        //e1
        ErrorDiaMc = SetMainMC("SwfData/E.swf:E_1");
        SetEventMC( ErrorDiaMc, "e1_ok_btn", onButtonRedo, null, "Click" );

        if (Jp) {
            NotDrawMC(ErrorDiaMc, "e1_en_mes_text");
        } else {
            NotDrawMC(ErrorDiaMc, "e1_jp_mes_text");
        }

        // Avatar state: no icon object and no texture yet, and InitIconFlag lets Update start the
        // first avatar download once an icon URL exists.
        ObjSet			= false;
        TexLoadEnd		= false;
        InitIconFlag	= true;
        ChangeIconFlag	= false;

        s12_name_dtext.text = GameManager.I.GameData.User.Name;

        robby = FindObjectOfType(typeof(RobbyManager)) as RobbyManager;

        style = new GUIStyle();

        // Only the first FV2 found is ever used, so all server requests in this class go through
        // fv2[0].
        fv2 = FindObjectsOfType(typeof(FV2)) as FV2[];
        // The flag is still set after this call, so the first Update issues one more GetUserData
        // and then clears it.
        GetUserDataFlag = true;
        fv2[0].GetUserData();

    }



    void onButtonReturnHome( CEvent e )
    {
        onHomeMenu();
    }

    bool GoHomeFlag = false;
    /// <summary>
    /// GoHomeFlag lets only the first request through; later taps return at once until the Visible
    /// setter clears the flag on the next show.
    /// </summary>
    void onHomeMenu( )
    {
        if (GoHomeFlag) {
            return;
        }

        GoHomeFlag = true;

        rUnityUtility.SafeDestroy( ref UserIcon );

        rUnityUtility.StartCoroutine( new rUnityUtility.UnityThread(CheckIllumi_And_GoHome) );
    }

    /// <summary>
    /// Requests the illuminations and waits, one frame per loop, until fv2_AccessEnd is set; only
    /// then does control pass back to the home menu.
    /// </summary>
    IEnumerator CheckIllumi_And_GoHome() {
        fv2[0].GetIlluminations();
        while( !fv2[0].fv2_AccessEnd ) {
            yield return 0;
        }

        menuManager.GoHomeMenu(true);
    }

    /// <summary>
    /// Checks the typed name before sending it. RegiFlag blocks a second send while one is pending,
    /// and Update finishes the request by polling fv2[0].
    /// </summary>
    void onButtonSetNameCheck( CEvent e )
    {
        if (RegiFlag) {
            return;
        }

        // Empty or null input shows the second error text; in Japanese the over-length text is
        // hidden first so only one message shows.
        if (input_text == null || input_text.Length == 0) {
            if (Jp) {
                s21_error_text.visible = false;
            }
            s21_error_text2.visible = true;
        }
        else if (12 < input_text.Length) {
            if (Jp) {
                s21_error_text.visible = true;
                s21_error_text2.visible = false;
            } else {
                s21_error_text2.visible = true;
            }
        }
        else
        {
            if (Jp) {
                s21_error_text.visible = false;
            }
            s21_error_text2.visible = false;
            // The OK button is hidden until Update sees the request end, whether it succeeds or
            // fails.
            RegiFlag = true;
            fv2[0].ChangeNickname( input_text );
            s21_ok_btn.visible = false;
        }
    }



    void onButtonSetMenu( CEvent e )
    {
        onSetMenu( true );
    }


    void onSetMenu( bool SE )
    {
        Seq_change( SetMenuSeq.SET_MAIN, 0, SE );
    }


    void onButtonChangeName( CEvent e )
    {
        keyboard = null;
        Seq_change( SetMenuSeq.CHANGE_NAME, 0, true );
    }

    void onButtonFacebook( CEvent e )
    {
		if (!ChangeIconFlag) {
			Seq_change( SetMenuSeq.FACEBOOK, 0, true );
		}
    }

    void onButtonTwitter( CEvent e )
    {
		if (!ChangeIconFlag) {
			Seq_change( SetMenuSeq.TWITTER, 0, true );
		}
    }

    void onButtonExperience( CEvent e )
    {
        Seq_change( SetMenuSeq.EXPERIENCE, 0, true );
    }

    /// <summary>
    /// Marks the user as joining and starts the race room, then closes the dialog back to the
    /// screen that was current when it opened.
    /// </summary>
    void onButtonAlertJoin( CEvent e )
    {
        GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.SET_JOIN;
        robby.ProcessStart( RoomMode.Race );
        Seq_change( alert_pos_seq, 0, true );
    }

    void onButtonAlertCancel( CEvent e )
    {
        Seq_change( alert_pos_seq, 0, true );
    }

    /// <summary>
    /// Switches screens. It tidies up after the old screen, removes its clip, stops any running
    /// SetModel, then adds and sets up the new screen and records it in now_seq.
    /// </summary>
    void Seq_change( SetMenuSeq change_seq, int sub_seq, bool SE )
    {
		// The avatar is destroyed when leaving the main screen, but kept when starting a Facebook
		// or Twitter login, which stays on the main screen.
		if( now_seq == SetMenuSeq.SET_MAIN && change_seq != SetMenuSeq.FACEBOOK && change_seq != SetMenuSeq.TWITTER ) {
			rUnityUtility.SafeDestroy( ref UserIcon );
		} else if( now_seq == SetMenuSeq.EXPERIENCE ) {
			Barcode.renderer.enabled = false;
		}
        stage.removeChild( currentDisplay );
        currentDisplay = null;
        // Stopping SetModel here prevents an avatar wait started for the old screen from building
        // an icon over a different one.
        rUnityUtility.StopCoroutine( new rUnityUtility.UnityThread<int>(SetModel) );

        if( change_seq == SetMenuSeq.SET_MAIN )
        {
            stage.addChild( SetMenuMc );
            currentDisplay = SetMenuMc;
            // Rebuilds the avatar in layout 0; SetModel waits until no download is running, so it
            // uses the newest texture.
            rUnityUtility.StartCoroutine( new rUnityUtility.UnityThread<int>(SetModel), 0 );
            SetSNSButton();
        }
        else if( change_seq == SetMenuSeq.CHANGE_NAME )
        {
            stage.addChild( ChangeNameMc );
            currentDisplay = ChangeNameMc;
            // The field starts with the current name, and the swf text is cleared because OnGUI
            // draws input_text in its place. With a null name the previous input is kept.
            if (GameManager.I.GameData.User.Name != null) {
                input_text = GameManager.I.GameData.User.Name;
                s21_name_dtext.text = String.Empty;
            }
        }
        else if( change_seq == SetMenuSeq.CHANGE_NAME_END )
        {
            stage.addChild( ChangeNameEndMc );
            currentDisplay = ChangeNameEndMc;
            style = new GUIStyle();
        }
        else if( change_seq == SetMenuSeq.FACEBOOK ) {
            stage.addChild( SetMenuMc );
            // The login runs from the main screen, so the stored screen becomes SET_MAIN;
            // ChangeIconFlag makes Update poll the result and blocks both link buttons until it
            // ends.
            change_seq = SetMenuSeq.SET_MAIN;
            currentDisplay = SetMenuMc;
            snsSetFlag = 1;
            ModelLayout = 0;
            ChangeIconFlag = true;
            fv2[0].FacebookAuth();
        }
        else if( change_seq == SetMenuSeq.TWITTER ) {
            stage.addChild( SetMenuMc );
            currentDisplay = SetMenuMc;
            change_seq = SetMenuSeq.SET_MAIN;
            snsSetFlag = 2;
            ModelLayout = 0;
            ChangeIconFlag = true;
            fv2[0].TwitterAuth();
        }
		else if( change_seq == SetMenuSeq.EXPERIENCE ) {
			// Encodes the user's name and ID as JSON into a QR texture on the Barcode quad, for
			// example {"name":"Ken","id":1234567}.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("name", GameManager.I.GameData.User.Name);
			dict.Add("id", GameManager.I.GameData.User.UserID);
			string json = UniShare.Json.JsonConvert.SerializeObject(dict);
			QRCode.Codec.QRCodeEncoder encoder = new QRCode.Codec.QRCodeEncoder();
			// The encoder asks for data files by name, which are read from the Resources folder
			// under QR/. Any extension is dropped first because Resources.Load takes paths without
			// one. A missing file or one that is not a TextAsset gives null.
			encoder.LoaderFunc = (string fname)=>{
				UnityEngine.Object o;
				if( 0 <= fname.IndexOf('.') ) {
					o = Resources.Load("QR/"+fname.Substring(0,fname.IndexOf('.')));
				} else {
					o = Resources.Load("QR/"+fname);
				}
				if( o is TextAsset ) {
					return new System.IO.MemoryStream( (o as TextAsset).bytes );
				}
				return null;
			};
			Texture2D tex = encoder.Encode(json);
			Barcode.renderer.material.mainTexture = tex;
			Barcode.renderer.enabled = true;

	        stage.addChild( ExperienceMc );
	        currentDisplay = ExperienceMc;
		}
        else if( change_seq == SetMenuSeq.ALERT_JOIN_DIALOG )
        {
            // Saves the screen under the dialog; Update can open it automatically, so the target
            // is whatever screen was current then.
            alert_pos_seq = now_seq;
            currentDisplay = EventJoinMc;
            stage.addChild( EventJoinMc );
        }
        else if( change_seq == SetMenuSeq.ERROR_DIALOG )
        {
            error_pos_seq = now_seq;
            stage.addChild( ErrorDiaMc );
            currentDisplay = ErrorDiaMc;
        }

        // Set last so the tidy-up checks at the top of the next call still see the previous
        // screen.
        now_seq = change_seq;
    }


    void onButtonRedo( CEvent e )
    {
        // Clearing the exception stops Update from sending the next request's polling straight
        // back into this dialog.
        fv2[0].Exception = null;
        Seq_change( error_pos_seq, 0, true );
    }

    void onButtonMulti( CEvent e )
    {
    }

    void onButtonEnter( CEvent e )
    {
        MovieClip mc = e.currentTarget as MovieClip;
        mc.gotoAndStop( 2 );
    }

    void onButtonLeave( CEvent e )
    {
        MovieClip mc = e.currentTarget as MovieClip;
        mc.gotoAndStop( 1 );
    }

    /// <summary>
    /// Toggles the tick and rewrites the whole notification state: Use or no bits, then
    /// RegisterPermitted is always added. The result is Use|RegisterPermitted or RegisterPermitted
    /// alone.
    /// </summary>
    void onButtonCheckMark( CEvent e )
    {
        s12_check_mark.visible = !s12_check_mark.visible;
        if( s12_check_mark.visible ) {
            GameManager.I.GameData.User.NotificationState = Mirarix.UserData.eNotificationState.Use;
        } else {
            GameManager.I.GameData.User.NotificationState = (Mirarix.UserData.eNotificationState)0;
        }

        GameManager.I.GameData.User.NotificationState |= Mirarix.UserData.eNotificationState.RegisterPermitted;
    }

    /// <summary>
    /// Builds the avatar quad from the icon prefab once the download coroutine reports it is done.
    /// layout chooses the position; any old quad is destroyed first so only one exists.
    /// </summary>
    IEnumerator SetModel(int layout)
    {
        if( ObjSet ) {
            rUnityUtility.SafeDestroy( ref UserIcon );
        }

        // Waits while connect runs; connect clears TexLoadEnd before its first yield, so a
        // download started in the same frame as this coroutine is always waited for.
        while( !TexLoadEnd ) {
            yield return 0;
        }

        // Quad size in screen units, matching the size=184 query that Update adds to the icon URL.
        // Layout 0 centres it 188+92=280 from the left and 228+92=320 from the top.
        float size = 184;
        if( layout == 0 ) {
            UserIcon = Instantiate(icon, new Vector3(188-rGraphics.I.TargetScreenSize.x/2+size/2,228-rGraphics.I.TargetScreenSize.y/2+size/2, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
            UserIcon.transform.localScale = new Vector3(size, size, 1);
        } else if( layout == 1 ) {
            // Layout 1 puts the quad's centre 188 from the left and 214+92+92=398 from the top.
            UserIcon = Instantiate(icon, new Vector3(188-rGraphics.I.TargetScreenSize.x/2, 214+size/2-rGraphics.I.TargetScreenSize.y/2+size/2, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
            UserIcon.transform.localScale = new Vector3(size, size, 1);
        }

        UserIcon.transform.parent   = transform;
        UserIcon.renderer.material  = new Material(Shader.Find("Unlit/Texture"));
        UserIcon.gameObject.renderer.material.mainTexture = icon_tex;


        ObjSet = true;
    }

    /// <summary>
    /// Downloads the image at url into icon_tex. TexLoadEnd is false during the download and true
    /// afterwards even on failure, so SetModel never waits forever.
    /// </summary>
    IEnumerator connect(string url)
    {
        TexLoadEnd = false;

        WWW www = new WWW( url );
        yield return www;

        // On error the previous texture, possibly null, is left in place.
        if( www.error == null )
        {
            icon_tex = www.texture;
        }
        TexLoadEnd = true;
    }

    private Texture icon_tex;
    private bool ObjSet;
    private bool TexLoadEnd;
    private bool InitIconFlag;
    private bool ChangeIconFlag;
    private bool GetUserDataFlag;
    private bool RegiFlag;
    private bool HomeJumpFlag;

    private bool Jp;

    private TouchScreenKeyboard keyboard;

    RobbyManager		robby				= null;

    int tap_ct;
    int shake_ct;

    HomeMenuManager menuManager;

    /// <summary>
    /// Picks visible button and text clips from the stored link state: with 0 both services show
    /// their act clips. With 1 Facebook shows its no_act clips, and with 2 Twitter does. Other
    /// values change nothing.
    /// </summary>
    private void SetSNSButton()
    {
        if( GameManager.I.GameData.User.SNSSetFlag == 0 ) {
            s12_facebook_no_act_btn.visible = false;
            s12_twitter_no_act_btn.visible = false;
            s12_facebook_act_btn.visible = true;
            s12_twitter_act_btn.visible = true;
            s12_facebook_no_act_txt.visible = false;
            s12_twitter_no_act_txt.visible = false;
            s12_facebook_act_txt.visible = true;
            s12_twitter_act_txt.visible = true;

        }
        else if( GameManager.I.GameData.User.SNSSetFlag == 1 ) {
            s12_facebook_no_act_btn.visible = true;
            s12_twitter_no_act_btn.visible = false;
            s12_facebook_act_btn.visible = false;
            s12_twitter_act_btn.visible = true;
            s12_facebook_no_act_txt.visible = true;
            s12_twitter_no_act_txt.visible = false;
            s12_facebook_act_txt.visible = false;
            s12_twitter_act_txt.visible = true;
        }
        else if( GameManager.I.GameData.User.SNSSetFlag == 2 ) {
            s12_facebook_no_act_btn.visible = false;
            s12_twitter_no_act_btn.visible = true;
            s12_facebook_act_btn.visible = true;
            s12_twitter_act_btn.visible = false;
            s12_facebook_no_act_txt.visible = false;
            s12_twitter_no_act_txt.visible = true;
            s12_facebook_act_txt.visible = true;
            s12_twitter_act_txt.visible = false;
        }
    }


    private MovieClip SetMainMC( string name )
    {
        return new MovieClip( name );
    }

    /// <summary>
    /// Looks up a child clip, registers Enter as its tap callback with the se string through the
    /// menu manager's button handler, and stops its timeline so it stays on its current frame.
    /// </summary>
    private MovieClip SetEventMC( MovieClip RootMC, string name,
                                  pumpkin.events.EventDispatcher.EventCallback Enter,
                                  pumpkin.events.EventDispatcher.EventCallback Leave,
                                  string se = "Click" )
    {
        MovieClip mc = (MovieClip)RootMC.getChildByName(name);
        menuManager.ButtonEventHandler.AddButtonEventListener(mc, Enter, se);

        mc.stop();

        return mc;
    }


    /// <summary>
    /// Hides one language variant of a text clip and stops its timeline.
    /// </summary>
    private void NotDrawMC( MovieClip RootMC, string name )
    {
        MovieClip mc = (MovieClip)RootMC.getChildByName(name);
        mc.stop();
        mc.visible = false;
    }

    /// <summary>
    /// Once per frame, finishes pending server work, grants the tap and shake bonus cars, and opens
    /// or closes the event dialog. It also moves to the garage when the movie time comes.
    /// </summary>
    void Update()
    {
        // Consumes the flag Start left set, so this request is issued on one frame only.
        if( GetUserDataFlag ) {
            GetUserDataFlag = false;
            fv2[0].GetUserData();
        }
        // Starts the first avatar download once, as soon as the user data has a non-empty icon
        // URL; InitIconFlag is cleared so later frames do nothing.
        if( InitIconFlag && GameManager.I.GameData.User.IconUrl != null && GameManager.I.GameData.User.IconUrl != string.Empty ) {
            InitIconFlag = false;
            StartCoroutine( connect( GameManager.I.GameData.User.IconUrl+"?size=184" ) );
        }
        // Polls a pending Facebook or Twitter login; an exception or error flag opens the error
        // dialog and ends polling on this frame.
        if( ChangeIconFlag ) {
            if( fv2[0].Exception != null || fv2[0].IsError ) {
                ChangeIconFlag = false;
                Seq_change( SetMenuSeq.ERROR_DIALOG, 0, false );
                return;
            }
            else if( fv2[0].GetAccessEnd() ) {
                ChangeIconFlag = false;
                if( fv2[0].GetLogin() ) {
                    fv2[0].ResetLogin();
                    // Only after a confirmed login does the pending choice become the stored link
                    // state, the avatar reload start and car 1 get granted if the user lacks it.
                    GameManager.I.GameData.User.SNSSetFlag = snsSetFlag;
                    StartCoroutine( connect( GameManager.I.GameData.User.IconUrl+"?size=184" ) );
                    if( !GameManager.I.GameData.User.IsAvailableCar(1) ) {
                        GameManager.I.GameData.User.GetCar(1);
                    }
                    rUnityUtility.StartCoroutine( new rUnityUtility.UnityThread<int>(SetModel), ModelLayout );
                    SetSNSButton();
                }
            }
        }
        // Polls a pending name change. An exception opens the error dialog, a server error shows
        // the second error text in place, and only a clean end commits input_text and opens the
        // confirmation screen.
        if( RegiFlag ) {
            if( fv2[0].Exception != null ) {
                RegiFlag = false;
                Seq_change( SetMenuSeq.ERROR_DIALOG, 0, false );
                s21_ok_btn.visible = true;
                return;
            }
            else if( fv2[0].IsError ) {
                if( Jp ) {
                    s21_error_text.visible = false;
                }
                s21_error_text2.visible = true;
                RegiFlag = false;
                s21_ok_btn.visible = true;
                return;
            }
            else if( fv2[0].GetAccessEnd() ) {
                RegiFlag = false;
                GameManager.I.GameData.User.Name = input_text;
                s12_name_dtext.text = GameManager.I.GameData.User.Name;
                Seq_change( SetMenuSeq.CHANGE_NAME_END, 0, true );
                s21_ok_btn.visible = true;
            }
        }

        // Local clock ticks are compared with MotorshowEndTime, and the other four values come
        // from the time server and are compared with each other.
        long ticks = System.DateTime.Now.Ticks;
        long SceneStart = TimeServerContact.I.GetSceneTime(1);
        long App_Deadline = TimeServerContact.I.GetAppDeadline();
        long Now_Time = TimeServerContact.I.GetNowTime();
        long MovieStart = TimeServerContact.I.GetMovieStart();


        if( now_seq == SetMenuSeq.SET_MAIN ) {
            // Counts taps and shakes since the screen was last shown. With a baseline of 100 taps,
            // reaching 130 meets the 30 needed for car 27; car 29 needs 108 shakes.
            if( GameManager.I.MirarixInput.TapCount-tap_ct >= 30 ) {
                GameManager.I.GameData.User.GetCar(27);
            }
            if( GameManager.I.MirarixInput.ShakeCount-shake_ct >= 108 ) {
                GameManager.I.GameData.User.GetCar(29);
            }
        } else if( now_seq == SetMenuSeq.ALERT_JOIN_DIALOG ) {
            // The join dialog closes itself back to the saved screen once the application deadline
            // has been reached.
            if( App_Deadline-Now_Time <= 0 ) {
                Seq_change( alert_pos_seq, 0, true );
            }
        }

        // Opens the join dialog at most once per user, tracked by AlertDialogFlag. It needs the
        // motor-show end time passed on the local clock and a non-zero scene start before now,
        // with now still before the deadline. It never opens over the error dialog.
        if( ( now_seq != SetMenuSeq.ERROR_DIALOG && now_seq != SetMenuSeq.ALERT_JOIN_DIALOG ) &&
            !GameManager.I.GameData.User.AlertDialogFlag &&
            GameManager.I.GameData.System.MotorshowEndTime < ticks && ( SceneStart < Now_Time && Now_Time < App_Deadline && SceneStart != 0 ) )
        {
            GameManager.I.GameData.User.AlertDialogFlag = true;
            Seq_change( SetMenuSeq.ALERT_JOIN_DIALOG, 0, false );
        }

        // After the movie start time, a user marked as joined is sent to the garage once;
        // HomeJumpFlag is cleared again each time the screen is shown.
        if( MovieStart != 0 && MovieStart <= Now_Time ) {
            if( GameManager.I.GameData.Temporary.JoinFlg ) {
                if( !HomeJumpFlag ) {
                    HomeJumpFlag = true;
                    menuManager.ChangeMenu( "Garage", true );
                }
            }
        }
    }

    /// <summary>
    /// Draws the editable name field, which the swf cannot provide, only on the CHANGE_NAME screen.
    /// </summary>
    void OnGUI(){

        rRect rate = rGraphics.I.GetScreenFitRate();

        // Scales and offsets GUI drawing by the screen fit rate so the fixed rectangle below stays
        // over the swf layout; the matrix is reset at the end.
        GUI.matrix = Matrix4x4.TRS( new Vector3(rate.x*rGraphics.I.TargetScreenSize.x, rate.y*rGraphics.I.TargetScreenSize.y, 0), Quaternion.identity, new Vector3(rate.width, rate.height, 1) );

        //-----------------------------------------名前
        if( now_seq == SetMenuSeq.CHANGE_NAME ) {
            style = GUI.skin.textField;
            style.fontSize = 48;
            style.normal.textColor = Color.white;
            style.font = GameManager.I.Font;
            style.fontSize = 39;
            style.alignment = TextAnchor.MiddleCenter;
            Rect myRect = new Rect(188, 372, 760, 88);
            // The field is a button drawn in text-field style; a tap opens the device keyboard
            // seeded with the current input.
            bool isPush = GUI.Button ( myRect  , input_text, style );
            if( isPush )
                keyboard = TouchScreenKeyboard.Open( input_text, TouchScreenKeyboardType.EmailAddress );

            // The keyboard's text is copied every GUI pass, so input_text follows typing live and
            // keeps the last text after the keyboard closes.
            if( keyboard != null ) {
                input_text = keyboard.text;
            }
        }

        GUI.matrix = Matrix4x4.identity;
    }


    /// <summary>
    /// The clip now on the stage; Seq_change and the Visible setter remove it before adding
    /// another, keeping one screen clip on the stage at a time.
    /// </summary>
    private pumpkin.display.DisplayObject currentDisplay = null;
}
