/*
 * Bobs the object up and down; each frame adds 0.05·sin(4t) to its current y position.
 */
using UnityEngine;

public class Text_sin : MonoBehaviour {
	void Update () {
		transform.position = new Vector3(transform.position.x,transform.position.y + 0.05f * Mathf.Sin(Time.time*4),transform.position.z);
	}
}
