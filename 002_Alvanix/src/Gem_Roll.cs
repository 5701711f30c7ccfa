/*
 * Spins the object by gem_rot degrees per second on each axis, but updates only while some camera
 * can see its renderer.
 */
using UnityEngine;

public class Gem_Roll : MonoBehaviour {
	public Vector3 gem_rot;
	void Start () {
		enabled = false;
	}
	void Update () {
		transform.Rotate (gem_rot * Time.deltaTime);
	}
	//バーチャルカメラ外になるとレンダリング停止
	void OnBecameVisible () {
		enabled = true;
	}
	void OnBecameInvisible () {
		enabled = false;
	}
}
