/*
 * Holds one racer's state for the RaceManager: timing, score multiplier, coin count and whether it
 * is racing. It registers with the RaceManager in Start and removes itself in OnDestroy.
 * RaceManager.StartRace calls StartRace, and the goal trigger path calls GoalRace. Only a Player
 * car advances its clock and feeds the HUD each frame. Items are applied through GetItem, which
 * destroys an item only when the item asks for it.
 */
using System;
using System.Collections.Generic;
using Alvanix.rLib;
using UnityEngine;

public class RaceCar : MonoBehaviour
{
    public RaceManager RaceManager
    {
        get;
        protected set;
    }
    public MirarixDriver Driver
    {
        get;
        protected set;
    }

    public float TimeLimit
    {
        get;
        set;
    }
    public float TimeRemain
    {
        get
        {
            // Remaining time is the limit minus elapsed: a limit of 60 after 45 seconds leaves 15,
            // and coins lower Time to raise it.
            return (this.TimeLimit) - this.Time;
        }
    }
    public float Time
    {
        get;
        set;
    }
    public int Score
    {
        get;
        set;
    }
    /// <summary>
    /// Multiplier on coin time bonuses; starts at 1 in Awake and is changed by ItemDouble.
    /// </summary>
    public float ScoreScale
    {
        get;
        set;
    }
    /// <summary>
    /// 1-based car id; RaceManager.Ready subtracts one to index Database.Car.
    /// </summary>
    public int CarID
    {
        get;
        set;
    }
    public int GetCoinNum
    {
        get;
        set;
    }

    public bool IsOnRace
    {
        get;
        protected set;
    }
    public bool IsResulting
    {
        get;
        protected set;
    }

    public enum Type
    {
        Player,       // プレイヤー
        CPU,          // CPU
        Network,      // ネットワーク
    }

    public Type type;

    public void StartRace()
    {
        this.IsOnRace = true;
        this.Time = 0f;
		this.Driver.running = true;
        // The waypoint reset matters for the ranking, which RaceManager sorts by each car's
        // current waypoint.
        this.Driver.AIDriver.ResetCurrentWaypoint();
    }

    public void GoalRace()
    {
        // Clearing IsOnRace stops the player's clock and HUD updates in Update.
        this.IsOnRace = false;
    }

    public void GetItem(MirarixItem item)
    {
        // Items return true to be destroyed now; ItemDouble returns false to stay alive while its
        // effect lasts.
        if(item.GetItem(this))
            rUnityUtility.SafeDestroy(item.gameObject);
    }

    #region UNITY

    void Awake()
    {
        this.ScoreScale = 1f;
        this.RaceManager = FindObjectOfType(typeof(RaceManager)) as RaceManager;
        this.Driver = this.GetComponent<MirarixDriver>();

        // Non-player cars switch off an active SplinePathWaypoints path and its display.
        if (this.type != Type.Player)
        {
            SplinePathWaypoints path = this.GetComponent<SplinePathWaypoints>();
            if (path && path.active)
            {
                path.active = false;
                path.show = false;
            }
        }
    }

    void Start()
    {
        if (this.RaceManager != null)
        {
            // Registration waits for Start, so RaceManager.Awake, which creates CarList, has
            // already run for objects loaded with the scene.
            this.RaceManager.Regist(this);
        }
    }

    void OnDestroy()
    {
        if (this.RaceManager != null)
        {
            this.RaceManager.Remove(this);
        }
    }


    void Update()
    {
        if (this.IsOnRace)
        {
            if (this.type == Type.Player)
            {
                // Time advances only for the player, so CPU and network cars keep Time at zero.
                this.Time += UnityEngine.Time.deltaTime;
                this.RaceManager.HUD.SetTime(this.TimeRemain);
                this.RaceManager.HUD.SetScore(this.Score);
                this.RaceManager.HUD.Speed = this.Driver.Speed;
                this.RaceManager.HUD.Tachometer = this.Driver.Pitch;
                this.RaceManager.HUD.Lean = this.Driver.SteerLean;
                // Assist shows whenever the driver reports any wall hit state other than No.
                this.RaceManager.HUD.AssistFunction = (MirarixDriver.WallHit.No != this.Driver.HitState);
            }
        }
    }

	void FixedUpdate()
	{
	}

    void LateUpdate()
    {
    }
    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }
    void OnTriggerStay(Collider other)
    {
    }
    void OnCollisionEnter( Collision collisionInfo )
    {
    }
    void OnCollisionExit( Collision collisionInfo )
    {
    }
    void OnCollisionStay( Collision collisionInfo )
    {
    }
    void OnControllerColliderHit( ControllerColliderHit hit )
    {
    }

    void OnGUI()
    {
    }

    void OnWillRenderObject()
    {
    }
    void OnRenderImage( RenderTexture source, RenderTexture destination )
    {
    }
    void OnPreCull()
    {
    }
    void OnPreRender()
    {
    }
    void OnPostRender()
    {
    }
    void OnBecameVisible()
    {
    }
    void OnBecameInvisible()
    {
    }
    void OnApplicationQuit()
    {
    }

    void OnApplicationPause( bool pause )
    {
    }

    void OnApplicationFocus( bool pause )
    {
    }

    #endregion
}
