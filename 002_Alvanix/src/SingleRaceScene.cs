/*
 * Runs one single-player race. Start waits for GameManager and level loading, then reads the
 * SingleRaceSceneData passed to Load (or uses -1 for course and car), selects the car, loads the
 * course and fills the RaceManager's course name and target time from the database. It then fades
 * in and starts the race. The goal event leads to GoalProc, which shows clear or fail, fades out,
 * stops the drivers, counts the time bonus into the total score, unlocks the next stage after a
 * clear and returns to the home menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alvanix.rLib;
using System.Linq;
using System;

public struct SingleRaceSceneData : rISceneData {
	public int courseNo;
	public int carID;

	public SingleRaceSceneData(int course, int car) {
		this.courseNo = course;
		this.carID = car;
	}
}

public class SingleRaceScene : MonoBehaviour, rIScene {

	protected object _data;
	private RaceManager _manager;
	private GameObject _result;

	void Awake() {
        // Start reads GameManager.I from its first line, so the instance is created here.
        GameManager.CreateInstance();
	}

	void OnDestroy() {
		rSoundManager.I.DefaultAudioSource = null;
		// The RaceManager is found again instead of using _manager, so the handler is removed even
		// if Start ended before setting _manager.
		RaceManager rm = FindObjectOfType(typeof(RaceManager)) as RaceManager;
		if (rm) {
			rm.GoalEventHandler -= OnGoal;
		}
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
		// Load only stores the data. If it has not run by the time Start reads _data, the -1
		// defaults are used.
		_data = data;
		return true;
	}

	/// <summary>
	/// アンロード
	/// </summary>
	public virtual bool Unload () {
		// Only this component is destroyed, not its GameObject.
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
		while (GameManager.I.IsBusy) {
			yield return 0;
		}
		while (Application.isLoadingLevel) {
			yield return 0;
		}

		SingleRaceSceneData data;
		if (_data is SingleRaceSceneData) {
			data = (SingleRaceSceneData)_data;
		}
		else {
			data = new SingleRaceSceneData(-1, -1);
		}

		//車の選択
		var im = FindObjectOfType(typeof(IlluminationManager)) as IlluminationManager;
		// Change takes the car ID plus one, so the default car -1 selects 0.
		im.Change(data.carID + 1);

        im.GetComponent<RaceCar>().CarID = im.ID;

		//リザルト制御
		_result = GameObject.Find("Result");
		// The Result object is found before it is hidden because GameObject.Find does not return
		// inactive objects. GoalProc shows it again later.
		_result.SetActive(false);

		//コース制御
		CourseManager cm = FindObjectOfType(typeof(CourseManager)) as CourseManager;
        // Without a CourseManager nothing below runs and the race never starts.
        if (cm)
        {
            print("SingleRace:" + data.courseNo);
            cm.LoadCourse(data.courseNo);
            while (cm.IsLoadingCourse)
            {
                yield return 0;
            }

            //IllumationManager準備待機
            while (!im.IsReady)
            {
                yield return 0;
            }
            RaceManager rm = FindObjectOfType(typeof(RaceManager)) as RaceManager;
            int cidx = cm.selectCourse;
            // An index out of range falls back to the first entry; for example, -1, or a value
            // equal to Count, reads entry 0.
            if (cidx < 0 || GameManager.I.Database.Course.Count <= cidx)
            {
                cidx = 0;
            }
            Database.CourseData coursedata = GameManager.I.Database.Course[cidx];
            rm.Course.Name = coursedata.Name;
            rm.Course.TargetTime = coursedata.TargetTime;
            rm.Ready();

            GameManager.I.Fade.FadeIn(1.0f);
            GameManager.I.LoadingIcon = false;
            while (GameManager.I.Fade.IsBusy)
            {
                yield return 0;
            }
            _manager = rm;
            // The goal handler is attached before StartRace, so the goal of this race reaches
            // OnGoal.
            rm.GoalEventHandler += OnGoal;
            rm.StartRace();
        }
	}

	private bool OnGoal(IEnumerable<RaceCar> cars) {
		rUnityUtility.StartCoroutine(GoalProc, cars);
		return true;
	}

	private IEnumerator GoalProc(IEnumerable<RaceCar> cars) {
		//リザルト表示
		var player = cars.First(car => car.type == RaceCar.Type.Player);
		// A remaining time of exactly zero still counts as a clear.
		if (0 <= player.TimeRemain) {
			_manager.HUD.ClearLabel = true;
		}
		else {
			_manager.HUD.FailLabel = true;
		}

		float depth = GameManager.I.Fade.Depth;
		// The fade is lowered by 2 during the fade-out. The result camera is set just above it,
		// and the original depth is restored before leaving the scene.
		GameManager.I.Fade.Depth -= 2;
		GameManager.I.Fade.FadeOut(1.0f);
		while (GameManager.I.Fade.IsBusy) {
			yield return 0;
		}

		_manager.CarList.ForEach(car => {car.Driver.running = false;});

		if (player) {
			_manager.HUD.Visible = false;
			_result.SetActive(true);
			var result = _result.GetComponentInChildren<RaceResultSwf>();
			result.Camera.depth = GameManager.I.Fade.Depth + 2;
			result.StartResult();
			result.SetTotalScore(GameManager.I.GameData.User.TotalScore);

			int timebonus = 0;
			if (0 < player.TimeRemain) {
				// The bonus is milliseconds left, rounded to the nearest 100 with 50 rounding up;
				// for example, 7.0567 s gives 7056, remainder 56, bonus 7100.
				timebonus = (int)(player.TimeRemain * 1000);
				int r = timebonus % 100;
				timebonus = timebonus - r + (50 <= r ? 100 : 0);
			}
			result.SetTimeBonus(timebonus);

			yield return new WaitForSeconds(0.5f);

			//スコアカウント
			int total = GameManager.I.GameData.User.TotalScore + timebonus;
			int now = GameManager.I.GameData.User.TotalScore;
			while (true) {
				// The step per frame is three times the whole new total per second, not the bonus.
				// With a total of 10000 and a bonus of 3000, the count finishes in about 0.1 s.
				// Shown values are rounded down to hundreds.
				now += (int)(total * Time.deltaTime * 3);
				if (total <= now) {
					break;
				}
				result.SetTotalScore(now -(now % 100));
				yield return 0;
			}
			// The exact total is shown and saved after the loop, since the last step can
			// overshoot.
			result.SetTotalScore(total);
			GameManager.I.GameData.User.TotalScore = total;
            while (!result.IsEnd) {
                yield return 0;
            }
		}

		//次のコースを解放
		GameManager.I.MissionManager.CheckRace(_manager);
		// After a clear, the next stage is granted only if the user does not already have it.
		if (0 <= _manager.Player.TimeRemain && !GameManager.I.GameData.User.IsAvailableCourse(_manager.Course.StageNo + 1)) {
			GameManager.I.GameData.User.GetCourse(_manager.Course.StageNo + 1);
		}

        GameManager.I.Fade.Depth = depth;
		GameManager.I.JumpFadeScene(eScene.HomeMenu);
	}

}
