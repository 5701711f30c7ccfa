/*
 * Turns the object to face the main camera each frame, but updates only while some camera can see
 * its renderer.
 */
using UnityEngine;

public class Gem_glow_billboard : MonoBehaviour {
	void Start () {
		enabled = false;
	}
	void Update () {
		transform.LookAt(Camera.main.transform);
	}
	//バーチャルカメラ外になるとレンダリング停止
	void OnBecameVisible () {
		enabled = true;
	}
	void OnBecameInvisible () {
		enabled = false;
	}
}
