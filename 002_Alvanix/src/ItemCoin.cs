/*
 * A coin pickup that adds to the player's coin count and buys back time scaled by ScoreScale.
 */
using UnityEngine;
using Alvanix.rLib;


public class ItemCoin : MirarixItem
{
	public float addTime;

    public override bool GetItem(RaceCar player)
    {
        player.GetCoinNum++;
        // Time counts elapsed seconds and TimeRemain is TimeLimit minus Time, so subtracting adds
        // remaining time: addTime 2 under a ScoreScale of 2 gives back 4 seconds.
        player.Time -= (this.addTime * player.ScoreScale);
        base.GetItem(player);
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
