/*
 * Hands each networked car's camera child, the one tagged MainCamera, to pairs of rpcam_switcher
 * objects. SetCameraProcess starts a coroutine that polls every frame until the number of
 * NetworkPlayer-tagged objects equals the room's player count minus one. It then walks Cameras two
 * at a time: the even entry gets the car camera as cam, and the next entry gets it as precam.
 */
using UnityEngine;
using System.Collections;

public class ScreenCameraSetter : Photon.MonoBehaviour {

	public GameObject[] Cameras;

	public void SetCameraProcess(){

		StartCoroutine(_SetCameraProcess());
	}
	private IEnumerator _SetCameraProcess(){
		GameObject[] cars;
		//マルチプレイヤー：車数
		cars = GameObject.FindGameObjectsWithTag("NetworkPlayer");
		
		while(cars.Length != PhotonNetwork.room.playerCount-1){
			cars = GameObject.FindGameObjectsWithTag("NetworkPlayer");
			yield return 0;
		}

		int count = 0;

		for (int i = 0; cars.Length > 0 && i < Cameras.Length; i+=2) {
			
			rpcam_switcher switcher = Cameras[i].GetComponent<rpcam_switcher>();
			for (int j = 0; j < cars[count].transform.childCount; j++) {
				if(cars[count].transform.GetChild(j).gameObject.tag == "MainCamera"){
					
					switcher.cam = cars[count].transform.GetChild(j).gameObject;
				}
			}
			
			if( (i+1) < Cameras.Length){
				switcher = Cameras[i+1].GetComponent<rpcam_switcher>();
				for (int j = 0; j < cars[count].transform.childCount; j++) {
					if(cars[count].transform.GetChild(j).gameObject.tag == "MainCamera"){
						switcher.precam = cars[count].transform.GetChild(j).gameObject;
					}
				}
			}
			count++;
			// Cars are reused in rotation; for example, 6 cameras with 2 cars take cars 0, 1, 0.
			if( count >= cars.Length ) count = 0;
		}

		yield break;
	}
}
