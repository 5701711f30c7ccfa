/*
 * Stretches a gauge along local z to size/21 times the shake value it reads each frame from
 * SIM_Jump_scene, tiling its texture to match; with size 1, a value of 21 gives full length.
 */
using UnityEngine;

public class SIM_tamaru : MonoBehaviour {
	public int level;
	public float size = 1;
	public GameObject root;
	void Start () {

				transform.localScale = new Vector3 (1, 1f, size / 21 * level);

				renderer.material.mainTextureScale = new Vector2 (1, size / 21 * level);
	}
	void Update () {
		level = root.GetComponent<SIM_Jump_scene>().Shake_Val;
		transform.localScale = new Vector3 (1, 1f, size / 21 * level);
		
		renderer.material.mainTextureScale = new Vector2 (1, size / 21 * level);
	}
}
