/*
 * Runs the pre-race countdown for the RaceManager on the same GameObject. Start subscribes
 * CountDown to the StartEventHandler, and CountDown launches a coroutine. The coroutine plays one
 * countdown sound per whole second, passes the remaining time to the HUD each frame, sends -1 when
 * time runs out and then calls StartRace on every car passed in.
 */
using System.Collections;
using System.Collections.Generic;
using Alvanix.rLib;
using UnityEngine;

/// <summary>
/// スタンディンスタートクラス
/// </summary>
public class StandingStart : MonoBehaviour
{
    /// <summary>
    /// カウントダウン数
    /// </summary>
    public int count;

    private RaceManager _manager;
    private float _timer;

	/// <summary>
	/// カウントダウン
	/// </summary>
	/// <param name="cars">レースカー一覧</param>
    private bool CountDown(IEnumerable<RaceCar> cars)
    {
        rUnityUtility.StartCoroutine(CountDownProc, cars);
        return false;
    }

    private IEnumerator CountDownProc(IEnumerable<RaceCar> cars)
    {
        _timer = this.count;
        int count = this.count;
		// The sound is picked by the remaining whole count, so count must stay within 0 to 3.
		string[] se = new string[]{"countdown_0","countdown_1","countdown_2","countdown_3"}; //カウントダウン用SE

		GameManager.I.SoundManager.LoadAndPlaySE(se[count],true); //SE再生

		// The timer does not decrease during this short wait.
		yield return new WaitForSeconds(0.1f);
        while (true)
        {
            _timer -= Time.deltaTime;

            // Starting from 3, the check plays countdown_2 when the timer drops to 2.1,
            // countdown_1 at 1.1 and countdown_0 at 0.1. At most one sound plays per frame.
            if (Mathf.CeilToInt(_timer - 0.1f) < count)
            {
				GameManager.I.SoundManager.LoadAndPlaySE(se[--count],true); //SE再生
            }
            
            if (_timer <= 0f)
			{
                // At zero the HUD gets -1 instead of a remaining time.
                _manager.HUD.SetCountDown(-1f);
				break;
			}

			if (_timer < 0)
			{
                    _timer = 0;
            }

            _manager.HUD.SetCountDown(_timer);

            yield return 0;
        }

        // Cars only start after the loop ends, when the timer has reached zero.
        foreach (RaceCar car in cars)
        {
            car.StartRace();
        }
    }

	/// <summary>
	/// 起動処理(開始時に１度だけ呼ばれます)
	/// </summary>
	void Awake()
	{
		// Start and OnDestroy both use this reference, so a RaceManager must be on the same
		// GameObject.
		_manager = GetComponent<RaceManager>();
	}
	/// <summary>
	/// 開始処理(最初に Update が呼ばれる前に呼ばれます)
	/// </summary>
    void Start()
    {
        _manager.StartEventHandler += CountDown;
    }

    void OnDestroy()
    {
        _manager.StartEventHandler -= CountDown;
    }

	/// <summary>
	/// フレーム更新
	/// </summary>
	void Update()
    {
    }

    /// <summary>
    /// アプリケーション終了<モバイル機器のみ> 
    /// </summary>
    void OnApplicationQuit()
    {

    }

    /// <summary>
    /// アプリケーション一時停止<モバイル機器のみ> 
    /// </summary>
    /// <param name="pause">一時停止フラグ</param>
    void OnApplicationPause(bool pause)
    {

    }

    /// <summary>
    /// アプリケーションの現在のインスタンスにフォーカスしているかどうか<モバイル機器のみ> 
    /// </summary>
    /// <param name="pause">true の場合は、アプリケーションのウィンドウにポイントされている入力イベントを受け取ります</param>
    void OnApplicationFocus(bool pause)
    {

    }
}
