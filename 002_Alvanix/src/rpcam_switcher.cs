using UnityEngine;

/// <summary>
/// On trigger entry it stores the entering object, makes the trigger solid and swaps precam for
/// cam. Update then aims cam at that object while Lookat is set.
/// </summary>
public class rpcam_switcher : MonoBehaviour {

	public GameObject cam;
	public GameObject precam;
	public GameObject car;
	public bool Lookat;

	void OnTriggerEnter(Collider other)
	{
		car = other.gameObject;
		collider.isTrigger = false;
		precam.SetActive(false);
		cam.SetActive(true);
	}

	void Update()
	{
		if(Lookat == true && car != null)
		{
			cam.transform.LookAt(car.transform);
		}
	}

}
