/*
 * A magnet pickup that spawns a Magnet child on the player. The child carries a trigger
 * SphereCollider and an ItemGather set up with this item's range, speed and time.
 */
using UnityEngine;
using Alvanix.rLib;


public class ItemMagnet : MirarixItem
{
    public float range;
    public float speed;
    public float time;

    public override bool GetItem(RaceCar player)
    {
        base.GetItem(player);

        player.RaceManager.HUD.GetItem(name, point, time);
        var gatherObj = rUnityUtility.CreateGameObject("Magnet", player.transform);
        // The gatherer copies this item's tag, and ItemGather only pulls colliders with that same
        // tag; its layer follows the player's.
        gatherObj.tag = this.tag;
        gatherObj.layer = player.gameObject.layer;
        // The collider goes on before ItemGather, whose RequireComponent would otherwise add its
        // own, so isTrigger is set on the collider ItemGather uses.
        var collider = gatherObj.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        var gather = gatherObj.AddComponent<ItemGather>();
        gather.speed = this.speed;
        gather.range = this.range;
        gather.time = this.time;
        // Returning true lets RaceCar destroy this pickup; the Magnet child lives on until its own
        // timer ends.
        return true;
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
