/*
 * A timed multiplier pickup: taking it multiplies the player's ScoreScale by scale, hides the item
 * and schedules its destruction after time seconds, when OnDestroy divides the scale back out.
 */
using UnityEngine;
using Alvanix.rLib;


public class ItemDouble : MirarixItem
{
	public float scale = 1f;
	public float time = 0f;

	RaceCar _target;


	
    public override bool GetItem(RaceCar player)
    {
        // Taken once: the hidden object stays a trigger while it times the effect.
        if (this._target) return false;
        base.GetItem(player);

        player.RaceManager.HUD.GetItem(name, point, time);
		player.ScoreScale *= scale;
        this._target = player;
        foreach (var itr in GetComponentsInChildren<Renderer>())
        {
            itr.enabled = false;
        }
		rUnityUtility.SafeDestroy(this.gameObject, this.time);
		// Returning false keeps RaceCar from destroying the object at once; the delayed destroy
		// ends the effect instead.
		return false;
    }

	
    #region UNITY
	
    void Awake()
    {
    }
    void Start()
    {
    }
    void OnDestroy()
    {
		if (this._target)
		{
			// Dividing rather than resetting lets overlapping multipliers unwind one at a time:
			// two scale-2 items give 4, and each end halves it. An object destroyed before being
			// taken leaves ScoreScale alone.
			this._target.ScoreScale /= scale;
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

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }
	
    void OnTriggerExit(Collider other)
    {
    }
	
    void OnTriggerStay(Collider other)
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
