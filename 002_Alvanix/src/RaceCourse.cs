/*
 * Describes a course: road, wall, start point and goal collider, plus a name and target time. It
 * registers itself on the RaceManager in Awake, which hooks up goal-trigger handling and puts any
 * goal collider on the Wall layer, and unregisters in OnDestroy.
 */
using UnityEngine;
using Alvanix.rLib;

public class RaceCourse : MonoBehaviour
{
    public Transform road;
    public Transform wall;
    public Transform startPoint;
    public Collider goalPoint;

    public string Name
    {
        get;
        set;
    }

    public int TargetTime
    {
        get;
        set;
    }

    public Transform StartPoint
    {
        get
        {
            return this.startPoint;
        }
        protected set
        {
            this.startPoint = value;
        }
    }

    public int StageNo
    {
        get
        {
            // The stage number is the run of digits that ends the object name: Course_03 gives 3.
            // The name needs at least one trailing digit with a non-digit before them, or indexing
            // or parsing fails.
            var name = this.gameObject.name;
            int length = name.Length -1;
            while (char.IsDigit(name[length]))
            {
                length--;
            }
            return int.Parse(name.Substring(length+1));
        }
    }


    #region UNITY

    void Awake()
    {
        RaceManager module = FindObjectOfType(typeof(RaceManager)) as RaceManager;
        module.Regist(this);
        if (goalPoint)
        {
            goalPoint.gameObject.layer = LayerMask.NameToLayer("Wall");
        }
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        // The manager is looked up again and checked, since it may already be destroyed when the
        // scene unloads.
        RaceManager module = FindObjectOfType(typeof(RaceManager)) as RaceManager;
        if (module)
        {
            module.Remove(this);
        }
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
