/*
 * A thin front for the race UI: every member forwards to the RaceUISwf on the child named swf, so
 * Awake must run before any call. For the player, RaceCar feeds it time, score, speed, tachometer,
 * lean and the assist flag each frame. RaceManager sets the mode, names and target time in Ready.
 */
using UnityEngine;
using Alvanix.rLib;

public class RaceHUD : MonoBehaviour
{
	/// <summary>
	/// Set once in Awake; Awake throws if there is no child named swf.
	/// </summary>
	RaceUISwf _swf = null;

    /// <summary>
    /// Write-only, like the other properties here; the HUD keeps no state of its own.
    /// </summary>
    public bool Visible
    {
        set
        {
			this._swf.Visible = value;
        }
    }

    public void SetMode(eScene mode)
    {
        this._swf.SetMode(mode);
    }

    public void SetCountDown(float time)
    {
        // A positive time shows the countdown and sets its value; zero or below hides it, so
        // callers can pass the raw remaining count down to zero.
        if (time > 0f)
        {
            this._swf.SetCountDown(true);
            this._swf.SetCountDown(time);
        }
        else
        {
            this._swf.SetCountDown(false);
        }
    }
    public void SetTime(float time)
    {
        this._swf.SetTime(time);
    }
    public void SetScore(int score)
    {
        this._swf.SetScore(score);
    }
    public void SetNumberOfEntrants(int number)
    {
        this._swf.SetNumberOfEntrants(number);
    }
    public void SetCarName(string name)
    {
        this._swf.SetCarName(name);
    }

    public void SetCourseName(string name)
    {
        this._swf.SetCourseName(name);
    }
    public void SetTargetTime(int time)
    {
        this._swf.SetTargetTime(time);
    }

    /// <summary>
    /// time defaults to 1; ItemDouble and ItemMagnet pass their effect duration, and ItemBomb uses
    /// the default.
    /// </summary>
    public void GetItem(string name, float point, float time = 1f)
    {
        this._swf.GetItem(name, point, time);
    }

    public bool AssistFunction 
    {
        set
        {
            this._swf.AssistFunction = value;
        }
    }

    public bool ClearLabel
    {
        set
        {
            this._swf.ClearLabel = value;
        }
    }

    public bool GoalLabel
    {
        set
        {
            this._swf.GoalLabel = value;
        }
    }

    public bool FailLabel
    {
        set
        {
            this._swf.FailLabel = value;
        }
    }


    public float Speed
    {
        set
        {
            this._swf.Speed = value;
        }
    }

    public float Tachometer
    {
        set
        {
            this._swf.Tachometer = value;
        }
    }

    public float Lean
    {
        set
        {
            this._swf.Lean = value;
        }
    }

    public void SetRank(int rank, int number)
    {
        this._swf.SetRank(rank, number);
    }

    public bool RankVisible
    {
        set
        {
            this._swf.RankVisible = value;
        }
    }

    #region UNITY

    void Awake()
	{
		this._swf = this.transform.Find("swf").GetComponent<RaceUISwf>();
	}

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    void LateUpdate()
    {
    }

    void OnGUI()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationFocus(bool pause)
    {
    }
    #endregion
}
