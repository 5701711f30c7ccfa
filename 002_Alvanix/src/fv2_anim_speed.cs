/*
 * Exposes a single anim_speed float as a component field that can be set in the inspector.
 */
using UnityEngine;

public class fv2_anim_speed : MonoBehaviour {

	public float anim_speed;
	void Start () {

	}
	
	void Update () {

	}
}
