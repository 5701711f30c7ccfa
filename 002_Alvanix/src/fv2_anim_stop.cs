/*
 * Holds the fv2_move clip in place by setting its speed to 0.
 */
using UnityEngine;

public class fv2_anim_stop : MonoBehaviour {

	void anim_speed_0 () {
		this.animation["fv2_move"].speed = 0;
	}
}
