using UnityEngine;
using System.Collections;
using Alvanix.rLib;

public struct TutorialSceneData : rISceneData {
	public int courseNo;
	public int carID;

	public TutorialSceneData(int course, int car) {
		this.courseNo = course;
		this.carID = car;
	}
}

public class TutorialScene : MonoBehaviour, rIScene {

	protected object _data;

	void Awake() {
        GameManager.CreateInstance();
	}

	void OnDestroy() {
		rSoundManager.I.DefaultAudioSource = null;
	}

	/// <summary>
	/// シーン更新
	/// </summary>
	/// <param name="delta">デルタタイム</param>
	public virtual bool UpdateScene (float delta) {
		return true;
	}

	/// <summary>
	/// ロード
	/// </summary>
	/// <param name="data">引数</param>
	public virtual bool Load (object data) {
		_data = data;
		return true;
	}

	/// <summary>
	/// アンロード
	/// </summary>
	public virtual bool Unload () {
		Destroy(this);
		return true;
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public virtual bool Pause () {
        return true;
	}

	/// <summary>
	/// 再開
	/// </summary>
	public virtual bool Restart () {
		return true;
	}

	/// <summary>
	/// 退避データ
	/// </summary>
	public virtual object Backup () {
		return null;
	}

	IEnumerator Start() {
		//シーン初期化待機
		while (Application.isLoadingLevel) {
			yield return 0;
		}

		TutorialSceneData data;
		if (_data is TutorialSceneData) {
			data = (TutorialSceneData)_data;
		}
		else {
			// Without scene data, car 0 is used; as in the single race, the illumination manager
			// takes the car ID plus one.
			data = new TutorialSceneData(-1, 0);
		}

		//車の選択
		var im = FindObjectOfType(typeof(IlluminationManager)) as IlluminationManager;
		im.Change(data.carID + 1);

		//データロード待機
		foreach (var loader in FindObjectsOfType(typeof(AppendFileLoader)) as AppendFileLoader[]) {
			while (!loader.IsReady) {
				yield return 0;
			}
		}

		// Ready shows the HUD and sets the car and course names before the race starts.
		RaceManager rm = FindObjectOfType(typeof(RaceManager)) as RaceManager;
		rm.Ready();

		GameManager.I.Fade.FadeIn(1.0f);
		GameManager.I.LoadingIcon = false;
		while (GameManager.I.Fade.IsBusy) {
			yield return 0;
		}

		rm.StartRace();
	}

}
