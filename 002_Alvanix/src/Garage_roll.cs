/*
 * Once anim_start is set, directly or through Anim_start, spins the three FV2 objects about Y at
 * roll_speed degrees per second.
 */
using UnityEngine;

public class Garage_roll : MonoBehaviour {
	public bool anim_start;
	public GameObject[] FV2 = new GameObject[3];
	public float roll_speed;
	
	void Update () {
		if(anim_start == true){
			for(int i = 0; i < 3; i++){
				FV2[i].transform.Rotate(new Vector3(0, Time.deltaTime * roll_speed, 0));
			}
		}
	}
	void Anim_start(){
		anim_start = true;
	}
}
