/*
 * Runs one race: cars and the course register themselves, Ready fills the HUD, and StartRace
 * places and starts the cars. While the race runs, Update re-sorts a ranking array by waypoint
 * progress every frame. A TriggerChecker on the course goal routes trigger enters through the
 * required TriggerManager into the GoalRace overload. That overload ends the car's race and, for
 * the player, the whole race. CarList keeps registration order; _carRanking is a copy rebuilt on
 * each register or remove and then sorted in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// レース全体の司令塔
/// 
/// コース、車をセットしておくと、
/// あとは勝手にレースが進行します。
/// トリガーの管理もここです。
/// 
/// </summary>
[RequireComponent(typeof(TriggerManager))]
public class RaceManager : MonoBehaviour
{
	private Camera _mainCamera;
    /// <summary>
    /// Set by GoalRace so the goal handler fires once per race; StartRace clears it.
    /// </summary>
    bool _goaled;
    /// <summary>
    /// While true, Update sorts _carRanking; set by StartRace and cleared at the goal.
    /// </summary>
    bool _start;
    RaceCar[] _carRanking;


    /// <summary>
    /// Start handlers can veto the start by returning false; goal handler results are ignored.
    /// </summary>
    public event Func<IEnumerable<RaceCar>, bool> StartEventHandler;
    public event Func<IEnumerable<RaceCar>, bool> GoalEventHandler;


    public List<RaceCar> CarList
    {
        get;
        protected set;
    }
    public int CarNumber
    {
        get
        {
            return (this.CarList != null) ? CarList.Count : 0;
        }
    }

    public RaceCourse Course
    {
        get;
        protected set;
    }

    public Camera Camera
    {
        get;
        protected set;
    }

    public RaceCar Player
    {
        get
        {
            return this.CarList.Find((car) => 
            {
                return car.type == RaceCar.Type.Player;
            });
        }
    }

    public ItemManager ItemManager
    {
        get;
        set;
    }

    public int GlobalCarNumber
    {
        get;
        set;
    }

    public RaceHUD HUD
    {
        get;
        protected set;
    }

    public void Regist(RaceCar car)
    {
        if (!this.CarList.Contains(car))
        {
            this.CarList.Add(car);
            // The ranking is rebuilt in registration order and re-sorted only by the next Update
            // while the race runs.
            this._carRanking = this.CarList.ToArray();
        }
    }

    public void Remove(RaceCar car)
    {
        if (this.CarList.Remove(car))
        {
            this._carRanking = this.CarList.ToArray();
        }
    }

	public void Regist(RaceCourse course)
	{
		// Registering a new course unhooks the previous one first; registering the same course
		// again does nothing.
		if (this.Course != course)
		{
			if (this.Course != null)
			{
				this.Remove(this.Course);
			}
			this.Course = course;
			if (course.goalPoint)
			{
				//goalのtriggerは必ず回収するようにする
				var checker = course.goalPoint.gameObject.AddComponent<TriggerChecker>();
				// The checker reports into this object's TriggerManager, whose enter handler is
				// GoalRace.
				checker.SetManager(this.GetComponent<TriggerManager>());
			}
		}
	}

	public void Remove(RaceCourse course)
	{
		if (this.Course == course)
		{
			this.Course = null;
			if (course.goalPoint)
			{
				Alvanix.rLib.rUnityUtility.SafeDestroy(
					course.goalPoint.GetComponent<TriggerChecker>());
			}
		}
	}

    public void Ready()
    {
        var db = GameManager.I.Database;
        this.HUD.SetMode((eScene)GameManager.I.SceneManager.CurrentSceneNo);
        // CarID is 1-based; ids outside the database, such as 0 giving index -1, fall back to car
        // 0.
        int index = this.Player.CarID - 1;//free:1 index:0
        if (index < 0 || db.Car.Count <= index)
            index = 0;
        this.HUD.SetCarName(db.Car[index].Name);

        this.HUD.SetCourseName(Course.Name);
        this.HUD.SetTargetTime(Course.TargetTime);
    }

	/// <summary>
	/// レース開始処理
	/// </summary>
    public void StartRace()
    {
        this._goaled = false;

        //スタート位置にみんなを移動する
        if (0 < this.CarList.Count)
        {
            // Only the first registered car is moved to the start point; the others keep their
            // placed positions.
            if (this.Course.StartPoint)
            {
                this.CarList[0].transform.position = this.Course.StartPoint.position;
                this.CarList[0].transform.rotation = this.Course.StartPoint.rotation;
            }

            this.CarList.ForEach((car) => 
            {
                car.TimeLimit = this.Course.TargetTime;
            });
        }

        bool result = true;
        if (this.StartEventHandler != null)
        {
            // Handlers are called one by one so every one runs and every result counts; invoking
            // the multicast delegate directly would return only the last handler's result. Any
            // false leaves the cars unstarted, though _start is still set and ranking still runs.
            foreach (Func<IEnumerable<RaceCar>, bool> handler in this.StartEventHandler.GetInvocationList())
            {
                result &= handler(this.CarList);
            }
        }
        if (result)
        {
            this.CarList.ForEach((car) => 
            {
                car.StartRace();
            });
        }

        this._start = true;
    }

	/// <summary>
	/// レース終了処理
	/// </summary>
    public void GoalRace()
    {
        if (!_goaled)
        {
            if (this.GoalEventHandler != null)
            {
                // Runs once per race because of _goaled; its return value is not used.
                this.GoalEventHandler(this.CarList);
            }
            this._goaled = true;
            this._start = false;
        }
    }

	/// <summary>
	/// ゴール通過判定
	/// </summary>
	public bool GoalRace(TriggerChecker trigger, Collider other)
	{
		//个人终点通过
	    RaceCar car = other.GetComponent<RaceCar>();
		// Colliders without a RaceCar on their own object are ignored and reported as false.
		if (!car)
		{
            return false;
		}
		car.GoalRace();
        if (car.type == RaceCar.Type.Player)
        {
            this.GoalRace();
        }
		return true;
	}

    /// <summary>
    /// Returns the 1-based position in the last sorted ranking, or 0 if there is no ranking or the
    /// car is not in it.
    /// </summary>
    public int GetRank(RaceCar car)
    {
        if (this._carRanking == null)
            return 0;
        return Array.IndexOf(this._carRanking, car)+1;
       
    }

    public int GetGlobalRank(RaceCar car)
    {
        if(this.CarNumber <=0)
            return 0;
        var rank = this.GetRank(car);
        // Scales the local rank to a global field: per is how many global cars each local place
        // stands for. The result is pulled toward the front by up to per, by how near the car is
        // to the one ahead versus the one behind. The leader and the last car use 100 squared as
        // the missing gap. Example: 100 global, 4 local, rank 2, squared gaps 100 ahead and 300
        // behind give per 25, allRank 50, and 50 minus 18.75 gives 31, inside the clamp 25..50.
        var per = (float)this.GlobalCarNumber / (float)this.CarNumber;
        var allRank = (int)(per * rank);
        float dis = 100f;
        var distFront = (rank==1) ? dis*dis : Vector3.SqrMagnitude(this._carRanking[rank-2].transform.position - car.transform.position);
        var distBack = (rank == this.CarNumber) ? dis*dis : Vector3.SqrMagnitude(this._carRanking[rank].transform.position - car.transform.position);

        var adjustedRank = (int)((allRank) - ((per * distBack) / (distFront + distBack)));
		
        return Mathf.Clamp(adjustedRank, (int)(allRank-per), allRank);
    }

    #region UNITY
	void Awake()
	{
		GameManager.CreateInstance();

        this.CarList = new List<RaceCar>();
		
		this._mainCamera = Camera.main;
		
		
		TriggerManager trigManager = this.GetComponent<TriggerManager>();
		if (trigManager)
		{
			// Goal detection comes only through this subscription; OnDestroy removes it.
			trigManager.OnTriggerEnterHandler += this.GoalRace;
		}

        this.Camera = this._mainCamera;
        
		// Requires a scene object named HUD that has a RaceHUD.
		this.HUD = GameObject.Find("HUD").GetComponent<RaceHUD>();
    }

	void Start()
	{
	}

	void OnDestroy()
	{
		TriggerManager trigManager = this.GetComponent<TriggerManager>();
		if (trigManager)
		{
			trigManager.OnTriggerEnterHandler -= this.GoalRace;
		}
    }

    void Update()
    {
        if (this._start && this._carRanking != null)
        {
            // Sorted in place each frame: cars on a later waypoint rank first. Ties go to the car
            // closer to the next waypoint, or to the goal collider past the last one. The
            // difference is multiplied by 1000 so 0.25 units becomes 250 rather than truncating to
            // 0.
            Array.Sort(this._carRanking, (a, b) =>
            {
                var aPoint = a.Driver.AIDriver.currentWaypoint;
                var bPoint = b.Driver.AIDriver.currentWaypoint;

                if (aPoint != bPoint)
                {
                    return bPoint - aPoint;
                }
                var aAI = a.Driver.AIDriver;
                if ((aPoint + 1) < aAI.waypoints.Count)
                {
                    // The next waypoint is taken from a's list and used for both cars.
                    Transform waypoint = a.Driver.AIDriver.waypoints[aPoint + 1];
                    return (int)((Vector3.Magnitude(a.transform.position - waypoint.transform.position) - Vector3.Magnitude(b.transform.position - waypoint.transform.position)) * 1000f);
                }
                else
                {
                    return (int)((Vector3.Magnitude(a.transform.position - Course.goalPoint.transform.position) - Vector3.Magnitude(b.transform.position - Course.goalPoint.transform.position)) * 1000f);
                }
            });
        }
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
