/*
 * Moves the game from the race into the jump sequence at a time set by the server clock. The
 * coroutine waits for GameManager to finish starting up, shows the BPTL2 overlay, and downloads
 * JumpScene.unity3d if no earlier loader exists. It sends the championship time through FV2 and
 * polls the server time until the start moment. It then fades in, loads JumpMode additively and
 * destroys the bundle loader. The Jumper overlay stays until Jump_scene on Course_Jump sets
 * IconDelFlg.
 */
using UnityEngine;
using System.Collections;

public class Couse_Jump : MonoBehaviour
{
	private FV2 fv2 = null;
	private UILoaderSwf _bptl_2 = null;
	private UILoaderSwf3 _Jumper = null;
		
		public void Start ()
		{
				// The time server instance must exist before the coroutine calls GetSceneTime and
				// GetNowTime.
				ServerProcess.TimeServerContact.CreateInstance ();

				StartCoroutine(LoadProess ());
		}
	
		private IEnumerator LoadProess ()
		{
				while(GameManager.I.IsBusy)
						yield return 0;

				_bptl_2 = rUnityUtility.CreatePrefab("Prefabs/UI/BPTL2", gameObject).GetComponent<UILoaderSwf>();
				_bptl_2.Visible = true;
				_Jumper = rUnityUtility.CreatePrefab("Prefabs/UI/Jumper", gameObject).GetComponent<UILoaderSwf3>();

			GameManager.I.LoadingIcon = false;
			GameManager.I.PleaseWait = false;

			string sceneName = "JumpMode";
				
				if (GameManager.I.GameData.Temporary.JumpLoader == null) {	// 次のレースのダウンロード準備が完了していない。
					// ダウンロードして待機
					GameManager.I.GameData.Temporary.JumpLoader = GameManager.I.AppendFileManager.GetAssetBundle ("JumpScene.unity3d");
					while (!GameManager.I.GameData.Temporary.JumpLoader.IsReady) {
						yield return 0;
					}
				}
				AssetBundle bundle = GameManager.I.GameData.Temporary.JumpLoader.AssetBundle;

				fv2 = FindObjectOfType (typeof(FV2)) as FV2;
				fv2.sendOnlineRecord (GameManager.I.GameData.Temporary.ChampshipTime);

			// The start moment is the server's scene time for course jump plus the race time limit
			// plus the jump wait, so every device starts from the same clock.
			long startTime = ServerProcess.TimeServerContact.I.GetSceneTime ( ServerProcess.eDataCenterID.FV2_CourseJump ) + GameManager.I.GameData.System.RaceTimeLimit + GameManager.I.GameData.System.JumpWaitTime;

			while(startTime > ServerProcess.TimeServerContact.I.GetNowTime ())
			{
				yield return new WaitForSeconds (0.01f);
			}
				
				// Fade in
				GameManager.I.Fade.FadeIn (1.0f);

				_bptl_2.Visible = false;
				
				// Additive loading keeps this object and the Jumper overlay alive through the
				// load.
				Application.LoadLevelAdditive (sceneName);
				while(Application.isLoadingLevel)
						yield return 0;

			// The bundle is destroyed only after the additive load has finished, since the scene
			// is read from it.
			rUnityUtility.SafeDestroyImmediate (GameManager.I.GameData.Temporary.JumpLoader);
			rUnityUtility.SafeDestroy (_bptl_2.gameObject);

			_Jumper.Visible = true;

			GameObject go = GameObject.Find ("Course_Jump");
			
			Jump_scene js = go.GetComponent<Jump_scene> ();
			
				while (!js.IconDelFlg) {
						yield return 0;
				}

				_Jumper.Visible = false;
				rUnityUtility.SafeDestroy (_Jumper.gameObject);
		}

	void Update()
	{

	}
	
		void OnApplicationPause(bool pause)
		{
		Debug.LogError ("OnApplicationPause");
				// On resume the server times are synced again, so the start-time wait compares
				// against a fresh clock.
				if (!pause) {				
						ServerProcess.TimeServerContact.I.SyncrGetServerTimes ();
				}
		}
}
