/*
 * Sets the material's alpha to 1 minus the device's acceleration magnitude; for example, a
 * magnitude of 0.4 gives an alpha of 0.6.
 */
using UnityEngine;

public class UI_flash : MonoBehaviour {
	public float mag;
	public Color flash_a;
	void Update () {
		mag = (Input.acceleration.magnitude - 1) * -1;
		flash_a = new Color (1, 1, 1, mag);
		renderer.material.color = flash_a;
	
	}
}
