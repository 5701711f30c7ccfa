/*
 * Sizes a gauge from a ShakeManager's serverCount. Each frame, once a shaker has been assigned in
 * the inspector or through SetShaker, the local z scale and the texture tiling become size/21
 * times that count, and finishParam is logged. Without a shaker, the gauge keeps the scale set in
 * Start.
 */
using UnityEngine;

public class tamaru : MonoBehaviour {
	public int level;
	public float size = 1;
	public GameObject root;
	public ShakeManager myShaker;

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3 (1, 1f, size / 21 * level);
		
		renderer.material.mainTextureScale = new Vector2 (1, size / 21 * level);
	}
	// Update is called once per frame
	void Update () {

		if (myShaker != null) {
			Debug.Log ("finishParam::" + myShaker.finishParam);
			// With size 1, a count of 21 gives a z scale of 1; a count of 42 gives 2.
			level = myShaker.serverCount;
			transform.localScale = new Vector3 (1, 1f, size / 21 * level);
			
			renderer.material.mainTextureScale = new Vector2 (1, size / 21 * level);
		}
	}

	public void SetShaker(ShakeManager shaker){
		this.myShaker = shaker;
	}
}
