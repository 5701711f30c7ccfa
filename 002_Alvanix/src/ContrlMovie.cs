using UnityEngine;

public class ContrlMovie : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Starts the pictogram clip once the scene loads.
		animation.Play("Cut_3_jump_pict");
	}
}
