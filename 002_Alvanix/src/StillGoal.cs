/*
 * Holds the race camera still at the goal. Goal is attached to the goal event of the RaceManager
 * on the same GameObject. It plays the goal sound, disables CarSmoothFollow and BehindCamera on
 * the manager's camera, and keeps putting the camera back at the position it had at the goal.
 */
using System.Collections;
using System.Collections.Generic;
using Alvanix.rLib;
using UnityEngine;

public class StillGoal : MonoBehaviour
{
    private RaceManager _manager;

    private bool Goal(IEnumerable<RaceCar> cars)
    {
        rUnityUtility.StartCoroutine(GoalProc, cars);
        return true;
    }

    private IEnumerator GoalProc(IEnumerable<RaceCar> cars)
    {
        GameManager.I.SoundManager.LoadAndPlaySE("goal",true);

        Camera camera = _manager.Camera;
        Vector3 pos = camera.transform.position;

        if (camera.GetComponent<CarSmoothFollow>())
        {
            camera.GetComponent<CarSmoothFollow>().enabled = false;
        }
        if (camera.GetComponent<BehindCamera>())
        {
            camera.GetComponent<BehindCamera>().enabled = false;
        }

        // The hold only ends once the fade has fully faded out and is no longer busy.
        while (!GameManager.I.Fade.IsFadeOut || GameManager.I.Fade.IsBusy)
        {
            yield return 0;
            // The position is restored after every frame's yield, so it overrides anything else
            // that moved the camera during that frame.
            camera.transform.position = pos;
        }
    }

    void Awake()
    {
        _manager = GetComponent<RaceManager>();
    }

	/// <summary>
	/// 開始処理(最初に Update が呼ばれる前に呼ばれます)
	/// </summary>
    void Start()
    {
        _manager.GoalEventHandler += Goal;
    }

    /// <summary>
    /// 破棄前通知
    /// </summary>
    void OnDestroy()
    {
        // The handler is removed from the same manager it was added to in Start.
        _manager.GoalEventHandler -= Goal;
    }
}
