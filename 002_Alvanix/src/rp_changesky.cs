/*
 * When something enters the trigger, shows every view_on object and hides every view_off object.
 */
using UnityEngine;

public class rp_changesky : MonoBehaviour {

	public GameObject[] view_on;
	public GameObject[] view_off;

	void OnTriggerEnter(Collider other)
	{
		// Turning the trigger off keeps later contacts from firing this again.
		collider.isTrigger = false;
		for(int i=0; i<view_on.Length; i++)
		{
			view_on[i].SetActive(true);
		}
		for(int j=0; j<view_off.Length; j++)
		{
			view_off[j].SetActive(false);
		}
	}

}
