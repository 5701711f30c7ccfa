/*
 * A bomb pickup that, when taken, collects every active coin under the ItemManager lying within
 * range of the bomb, then completes its own pickup.
 */
using UnityEngine;
using Alvanix.rLib;


public class ItemBomb : MirarixItem
{
	public float range = 0f;
	
    public override bool GetItem(RaceCar player)
    {
        player.RaceManager.HUD.GetItem(name, point);
		var itemList = player.RaceManager.ItemManager.GetAllItems<ItemCoin>();
		System.Array.ForEach(itemList, (coin) => 
		{
            // Distances are compared squared to skip a square root: a range of 5 takes coins
            // closer than 25 squared units.
            float qrange = range*range;
			if (coin != this)
			{
				if ((transform.position - coin.transform.position).sqrMagnitude < qrange)
				{
					// Collecting through RaceCar applies the coin's time bonus and destroys it, as
					// if the player had driven over it.
					player.GetItem(coin);
				}
			}
		});
		base.GetItem(player);
        // Returning true lets RaceCar.GetItem destroy the bomb.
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
