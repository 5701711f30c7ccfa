/*
 * Shows the end-of-event total ranking and then the player's own result. Start fits the stage to
 * the screen, hooks the intro movie's end and starts LoadIcon, which waits for a finish type from
 * FV2, fetches ranking entries and downloads their icons one at a time through connect. When the
 * movie ends, UI_Start builds the list clips, waits for every icon, places one textured quad per
 * entry and starts the timer. Update scrolls the list and the icon camera together, holds, and
 * then starts DispResult, which shows the result clip, grants cars and moves to the Loading scene.
 */
using System;
using System.Collections;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using Alvanix.rLib;
using ServerProcess;
using UnityEngine;

public class ScreenRank : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Number of list slots; the ranking SWF must contain matching children icon001 to icon100 and
	/// name001 to name100.
	/// </summary>
	private static readonly int TOTAL_LIST_LENGHT = 100;
	private static readonly float START_WAIT_TIME = 0f;
	private static readonly float SCROLL_TIME = 7f;
	private static readonly float END_WAIT_TIME = 20f;

	private pumpkin.display.Stage stage;
	public int waitSeconds;
	private int result;
	private pumpkin.display.MovieClip resultBest;
	private pumpkin.display.MovieClip resultGood;
	private pumpkin.display.MovieClip resultNormal;
	private pumpkin.display.MovieClip ON;
	private pumpkin.display.MovieClip onr1_ranking;
	private pumpkin.display.MovieClip[] r_icon = new MovieClip[ScreenRank.TOTAL_LIST_LENGHT];
	private pumpkin.text.TextField[] r_name = new TextField[ScreenRank.TOTAL_LIST_LENGHT];
	/// <summary>
	/// Seconds since scrolling began; a negative value means the timer is idle, which holds until
	/// UI_Start finishes and again once DispResult starts.
	/// </summary>
	private float rank_time = -1f;
	private FV2 fv2;
	private GameObject[] icon_texture = new GameObject[ScreenRank.TOTAL_LIST_LENGHT];
	private Texture[] icon_tex = new Texture[ScreenRank.TOTAL_LIST_LENGHT];
	private bool loadEndFlg;
	/// <summary>
	/// Incremented once per finished download, whether it succeeded or failed; LoadIcon waits for
	/// it to change so that downloads run one at a time.
	/// </summary>
	private int loadEndCount;
	private float all_len;
	public MoviePlayer movieObject;
	public GameObject icon;
	private GameObject IconCamera;

	private void Awake()
	{
		GameManager.CreateInstance();
	}

	private void Start()
	{
		MovieClipOverlayCameraBehaviour.overlayCameraName = "Main Camera";
		this.stage = MovieClipOverlayCameraBehaviour.instance.stage;
		// Stage scale and offset come from the fit rate between the target design size and the
		// actual screen.
		this.stage.scaleX = rGraphics.I.GetScreenFitRate().width;
		this.stage.scaleY = rGraphics.I.GetScreenFitRate().height;
		this.stage.x = rGraphics.I.GetScreenFitRate().x * rGraphics.I.TargetScreenSize.x;
		this.stage.y = rGraphics.I.GetScreenFitRate().y * rGraphics.I.TargetScreenSize.y;
		// The icon camera is the level's root "Camera"; the bare name would also match the camera
		// of the loading overlay, which still shows while the scene changes.
		this.IconCamera = GameObject.Find("/Camera");
		// The ranking UI is built only after the intro movie ends, through OnFinished.
		this.movieObject.OnFinished += new MobileMovieTexture.OnFinished(this.OnFinished);
		this.movieObject.ScreenLayer = LayerMask.NameToLayer("UI");
		base.StartCoroutine(this.LoadIcon());
	}

	private IEnumerator LoadIcon()
	{
		this.fv2 = (FV2)FindObjectOfType(typeof(FV2));
		this.fv2.sendShakeData(0);
		this.result = this.fv2.GetFinishType();
		// Polls each frame until FV2 reports a nonzero finish type; values outside 1 to 3 are
		// later treated as 1 in DispResult.
		while (this.result == 0)
		{
			this.result = this.fv2.GetFinishType();
			yield return 0;
		}
		this.fv2.GetTotalRanking();
		// Ranks are 1-based, and rank 1 arriving is taken as the point at which ranking data can
		// be read.
		RankingData rd = this.fv2.GetTotalRankData(1);
		while (rd == null)
		{
			yield return 0;
			rd = this.fv2.GetTotalRankData(1);
		}
		int i = 0;
        while (i < ScreenRank.TOTAL_LIST_LENGHT)
		{
			// Stops at GetTotal entries, so with 37 ranked players, slots 37 to 99 get no
			// download.
			if (this.fv2.GetTotal() <= i)
			{
				break;
			}
			rd = this.fv2.GetTotalRankData(i + 1);
			while (rd == null)
			{
				rd = this.fv2.GetTotalRankData(i + 1);
				yield return 0;
			}
			// Takes a snapshot of the counter and then waits for connect to raise it, so only one
			// icon download runs at a time.
			int count = this.loadEndCount;
			base.StartCoroutine(this.connect(i, rd.icon_url));
			while (count == this.loadEndCount)
			{
				yield return 0;
			}
			i++;
		}
		// Lets UI_Start go on to place the icons.
		this.loadEndFlg = true;
		yield break;
	}

	private void OnFinished(MobileMovieTexture sender)
	{
		this.movieObject.gameObject.SetActive(false);
		base.StartCoroutine(this.UI_Start());
	}

	private IEnumerator UI_Start()
	{
		this.resultBest = new pumpkin.display.MovieClip("SwfData/R.swf:r_1_1");
		this.resultBest.visible = false;
		this.stage.addChild(this.resultBest);
		this.resultGood = new pumpkin.display.MovieClip("SwfData/R.swf:r_1_3");
		this.resultGood.visible = false;
		this.stage.addChild(this.resultGood);
		this.resultNormal = new pumpkin.display.MovieClip("SwfData/R.swf:r_1_2");
		this.resultNormal.visible = false;
		this.stage.addChild(this.resultNormal);
		this.ON = this.SetMainMC("SwfData/ON_screen.swf:ON_R_1");
		this.stage.addChild(this.ON);
		this.onr1_ranking = this.SetEventMC(this.ON, "onr1_ranking", null, null);
        {
            int i = 0;
            while (i < ScreenRank.TOTAL_LIST_LENGHT)
            {
                // Child names are zero-padded to three digits: i=8 gives icon009, i=9 gives
                // icon010 and i=99 gives icon100.
                if (i + 1 < 10)
                {
                    this.r_icon[i] = this.SetEventMC(this.onr1_ranking, "icon00" + (i + 1), null, null);
                }
                else
                {
                    if (i + 1 < 100)
                    {
                        this.r_icon[i] = this.SetEventMC(this.onr1_ranking, "icon0" + (i + 1), null, null);
                    }
                    else
                    {
                        this.r_icon[i] = this.SetEventMC(this.onr1_ranking, "icon" + (i + 1), null, null);
                    }
                }
                if (i + 1 < 10)
                {
                    this.r_name[i] = this.onr1_ranking.getChildByName("name00" + (i + 1)) as TextField;
                }
                else
                {
                    if (i + 1 < 100)
                    {
                        this.r_name[i] = this.onr1_ranking.getChildByName("name0" + (i + 1)) as TextField;
                    }
                    else
                    {
                        this.r_name[i] = this.onr1_ranking.getChildByName("name" + (i + 1)) as TextField;
                    }
                }
                // Placeholder text shown until the ranking data has been read.
                this.r_name[i].text = "now reading";
                i++;
            }
        }
		// Scroll distance; for example, ON 3000 high, a screen 1080 high and a ranking 2800 high
		// give 1920 + 200 = 2120.
		this.all_len = this.ON.height - rGraphics.I.TargetScreenSize.y + (this.ON.height - this.onr1_ranking.height);
		// The list starts shifted up by the full distance, and Update moves it back down toward y
		// 0.
		this.ON.y = -this.all_len;
		this.ON.visible = false;
        while (!this.loadEndFlg)
        {
            yield return 0;
        }
		{
			int i = 0;
            while (i < ScreenRank.TOTAL_LIST_LENGHT)
            {
                RankingData rd = this.fv2.GetTotalRankData(i + 1);
                if (rd != null)
                {
                    this.r_name[i].text = rd.nickname;
                    // Each quad is placed from its icon clip: x is the negated clip centre, and y
                    // is reflected about the first icon's y, because stage y grows downward while
                    // world y grows upward.
                    this.icon_texture[i] = (UnityEngine.Object.Instantiate(this.icon, new Vector3(-(this.r_icon[i].x + this.r_icon[i].width / 2f), this.onr1_ranking.y + this.r_icon[0].y * 2f - this.r_icon[i].y + this.r_icon[i].height, 0f), Quaternion.Euler(0f, 0f, 0f)) as GameObject);
                    this.icon_texture[i].transform.localScale = new Vector3(this.r_icon[i].width, this.r_icon[i].height, 1f);
                    this.icon_texture[i].renderer.material = new Material(Shader.Find("Unlit/Texture"));
                    // Textures come from connect, either the downloaded image or the default icon.
                    this.icon_texture[i].gameObject.renderer.material.mainTexture = this.icon_tex[i];
                }
                else
                {
                    // Slots without ranking data get no quad and an empty name.
                    this.r_name[i].text = string.Empty;
                }
                i++;
            }
		}
		this.ON.visible = true;
		this.rank_time = 0f;
		// Moves the icon camera by the same initial offset as the list, so the quads line up with
		// the shifted slots.
		this.IconCamera.transform.Translate(0f, -this.all_len, 0f);
	}

	private IEnumerator connect(int index, string url)
	{
		WWW www = new WWW(url + "?size=50");
		yield return www;
		if (www.error == null)
		{
			this.icon_tex[index] = www.texture;
		}
		else
		{
			// On any download error the built-in default icon is used instead.
			this.icon_tex[index] = (Resources.Load("default_icon/i05") as Texture2D);
		}
		www.Dispose();
		// Counted after both outcomes, so LoadIcon's wait also ends when a download fails.
		this.loadEndCount++;
		yield break;
	}

	private IEnumerator DispResult()
	{
		GameManager.I.Fade.FadeOut(1f);
		yield return new WaitForSeconds(1f);
		int i = 0;
		while (i < this.icon_texture.Length)
		{
			if (this.icon_texture[i] != null)
			{
				this.icon_texture[i].SetActive(false);
			}
			i++;
		}
		this.ON.visible = false;
		// Finish types outside 1 to 3 fall back to 1, the normal result.
		if (this.result < 1 || this.result > 3)
		{
			this.result = 1;
		}
		if (this.result == 1)
		{
			this.resultNormal.visible = true;
			GameManager.I.GameData.User.GetCar(eCarID.RRRCAR1993);
		}
		else
		{
			if (this.result == 2)
			{
				this.resultGood.visible = true;
				GameManager.I.GameData.User.GetCar(eCarID.RRRCAR9);
			}
			else
			{
				this.resultBest.visible = true;
				GameManager.I.GameData.User.GetCar(eCarID.RRRCAR90);
			}
		}
		// Placing first in the championship also grants LAZER, in addition to the result car.
		if (GameManager.I.GameData.Temporary.ChampshipRanking == 1)
		{
			GameManager.I.GameData.User.GetCar(eCarID.LAZER);
		}
		GameManager.I.Fade.FadeIn(1f);
		yield return new WaitForSeconds(1f);
		// After the fade-in, the result stays on screen for 1 second plus waitSeconds.
		yield return new WaitForSeconds((float)this.waitSeconds);
		GameManager.I.JumpFadeScene(eScene.Loading);
		yield break;
	}

	private void Update()
	{
		if (this.rank_time >= 0f)
		{
			this.rank_time += Time.deltaTime;
			// The scroll window runs from START_WAIT_TIME to START_WAIT_TIME + SCROLL_TIME, which
			// is 0 to 7 seconds.
			if (this.rank_time >= ScreenRank.START_WAIT_TIME && this.rank_time <= ScreenRank.START_WAIT_TIME + ScreenRank.SCROLL_TIME)
			{
				// Each frame moves its share of all_len, and over 7 seconds the steps add up to
				// about all_len; for example, 2120 at 60 fps moves about 5.05 per frame.
				float step = this.all_len * Time.deltaTime / ScreenRank.SCROLL_TIME;
				this.ON.y += step;
				// The camera moves by the same step, so the 3D icon quads follow the list.
				this.IconCamera.transform.Translate(0f, step, 0f);
			}
			// After 0 + 7 + 20 = 27 seconds the timer is set idle and DispResult starts once.
			if (this.rank_time >= ScreenRank.START_WAIT_TIME + ScreenRank.SCROLL_TIME + ScreenRank.END_WAIT_TIME)
			{
				this.rank_time = -1f;
				base.StartCoroutine(this.DispResult());
			}
		}
		if (this.ON != null)
		{
			// Clips ON to the screen-sized area currently in view, offset by -ON.y in its own
			// coordinates.
			this.ON.clipRect = new Rect(0f, -this.ON.y, this.ON.width + rGraphics.I.TargetScreenSize.x, rGraphics.I.TargetScreenSize.y);
		}
	}

	private MovieClip SetMainMC(string name)
	{
		return new MovieClip(name);
	}

	private MovieClip SetEventMC(MovieClip RootMC, string name, EventDispatcher.EventCallback Enter, EventDispatcher.EventCallback Leave)
	{
		// The named child must exist and be a MovieClip, otherwise the cast fails.
		MovieClip movieClip = (MovieClip)RootMC.getChildByName(name);
		if (Enter != null)
		{
			movieClip.addEventListener(MouseEvent.CLICK, Enter);
			// Enter handles click, move and enter events, while Leave handles only leave.
			movieClip.addEventListener(MouseEvent.MOUSE_MOVE, Enter);
			movieClip.addEventListener(MouseEvent.MOUSE_ENTER, Enter);
		}
		if (Leave != null)
		{
			movieClip.addEventListener(MouseEvent.MOUSE_LEAVE, Leave);
		}
		// Stops the clip on its current frame so it does not play on.
		movieClip.stop();
		return movieClip;
	}

	private void OnGUI()
	{
	}
}
