/*
 * Keeps a static list of route managers that can be looked up by ID. On Start, each manager
 * collects the scene-root points named "/folder/prefix_1", "_2" and so on, stopping at the first
 * missing number. Each point is turned to face the next one, and the last is turned back toward
 * the first.
 */
using System.Collections.Generic;

using UnityEngine;

public class AIWaypointEditor : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances: Awake adds to it and OnDestroy removes from it.
	/// </summary>
	private static List<AIWaypointEditor> WaypointEditorList = new List<AIWaypointEditor>();

    public int ID;
    public string folderName = "Waypoints";
	public string preName = "Waypoint";
	public Material waypointMaterial;
	public int speed = 100;
	public bool batchCreating = false;
	
	public List<Transform> Waypoints {get; protected set; }
	
	private void Awake()
	{
		Waypoints = new List<Transform>();
        WaypointEditorList.Add(this);
	}
	
	private void Start()
	{
		GetWaypointNames();
		FillWaypointList();
	}

    private void OnDestroy()
    {
        WaypointEditorList.Remove(this);
    }

    public static AIWaypointEditor GetWaypointEditor(int id)
    {
        // Returns the first registered match, or null if no manager has that ID.
        return WaypointEditorList.Find(e => e.ID == id);
    }
	
	private void GetWaypointNames()
	{	
	}
	
	private void FillWaypointList()
	{
		Waypoints.Clear();

        var found = true;
        var counter = 1;

        var waypointName = string.Format("/{0}/{1}_", folderName, preName);

        // count waypoints
        while (found)
        {
            var path = waypointName + counter.ToString();

            var go = GameObject.Find(path);

            if (go != null)
            {
                Waypoints.Add(go.transform);
                
                counter += 1;
            }
            else
            {
                found = false;
            }

            // Orient the waypoints so they each will
            // look at the next as the car drives
            if (counter > 2 && found)
            {
                // Once point n is found, counter is n+1, so counter-2 names the previous point.
                // For example, finding _3 turns _2 toward _3.
                var prevPath = waypointName + (counter - 2).ToString();
                var pre = GameObject.Find(prevPath);
                pre.transform.LookAt(go.transform);
            }

            // Finally, orient the last waypoint
            // to look at the 'start' waypoint
            if (counter > 2 && !found)
            {
                // On a miss, counter is one past the last point found. The counter > 2 check means
                // at least two points exist before the last one is turned toward _1.
                var lastPath = waypointName + (counter - 1).ToString();
                var curr = GameObject.Find(lastPath);

                var start = waypointName + "1";
                var first = GameObject.Find(start);

                curr.transform.LookAt(first.transform);
            }
        }
	}
}
