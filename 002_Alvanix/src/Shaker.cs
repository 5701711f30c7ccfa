/*
 * On the client that owns the photonView, sums accelerometer changes of at least 0.5 into
 * shakeParam each physics step, and streams the total through Photon so that every client's
 * GetShakeParam returns the owner's value.
 */
using UnityEngine;

public class Shaker : Photon.MonoBehaviour {

	private float lastAccel;			// 計算用の加速度の数値を保持する変数
	private float shakeParam;		// シェイクした数値をカウントする為の変数
	
	private bool isMine;

	// Use this for initialization
	void Start () {
		if(photonView.isMine){
			isMine = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void FixedUpdate() {
        if(isMine){
			float accel = Input.acceleration.magnitude-1;
			float accelChange = Mathf.Abs(accel-lastAccel);
			if(accelChange < 0.5){
				accelChange = 0;
			}
			shakeParam += accelChange;
			lastAccel = accel;
		}
	}

	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {

		if(stream.isWriting){
			stream.SendNext(shakeParam);
		}else{
			// Remote copies replace their value with the received total instead of adding to it.
			shakeParam = (float)stream.ReceiveNext();
		}
	}

	public float GetShakeParam(){
		return shakeParam;
	}

}
