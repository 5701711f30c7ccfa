/*
 * Hides each route point and, if useTrigger is set, makes it a trigger box on layer 2. When a car
 * enters, the point moves that car's driver on to its next target, but only for cars on this
 * point's route that are aiming at this point.
 */
using UnityEngine;

public class AIWaypoint : MonoBehaviour
{
	public bool useTrigger;
	public int speed = 100;
	
	private void Awake()
	{
		renderer.enabled = false;
        if(this.useTrigger)
	    {
            var col = gameObject.GetComponent<BoxCollider>();
		    if(col == null)
		    {
			    var boxcol = gameObject.AddComponent<BoxCollider>();
			    boxcol.isTrigger = true;
                gameObject.layer = 2;
		    }
            else
            {
                col.isTrigger = true;
                gameObject.layer = 2;
            }
	    }
	}

    private void OnTriggerEnter(Collider other)
    {
        if(!this.useTrigger) return;

        var editor =
            other.gameObject.transform.root.gameObject.GetComponentInChildren<AIWaypointEditor>();

        if(editor != null && editor.folderName == gameObject.transform.parent.name)
        {
            var ai = other.gameObject.transform.root.gameObject.GetComponentInChildren<AIDriverController>();
            // The count check guards the index, and the name match makes passing through any other
            // point do nothing.
            if (ai != null && ai.waypoints.Count > ai.currentWaypoint &&
                ai.waypoints[ai.currentWaypoint].gameObject.name == gameObject.name)
            {
                ai.NextWaypoint();
            }
        }
    }
}
