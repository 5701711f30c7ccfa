/*
 * Runs the start of an online race over Photon. Awake lowers the send rate, creates a loading UI
 * and records the room's player count. Start runs WaitPros, which spawns the player's car and
 * loads course 0 through CourseManager. If spawning failed it switches to offline mode. It then
 * waits for the music, every networked player and the server's scheduled start time before
 * starting the race and granting rewards. Update clears the entrant count once the car runs.
 * OnApplicationPause leaves for the jump or home scene on resume.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ネットワーク対戦ゲーム専用のマネージャクラスです。
/// </summary>
public class NetworkGameManager : Photon.MonoBehaviour
{
	/// <summary>
	/// 自機生成用のプレハブです。
	/// </summary>
	public Transform playerPrefab = null;
	
	/// <summary>
	/// カメラの自動追従スクリプトが設定されているカメラです。
	/// </summary>
	public GameObject mainCamera  = null;
	/// <summary>
	/// 自車です。
	/// </summary>
	public GameObject playerCar = null;
	
	private FV2 fv2;

	private int waitFrame;
	private bool gotoHome = false;
	private bool undisp = false;
	private long pauseOutTime = 0;
    //BPTL
    private UILoaderSwf2 _bptl;
	
	public void Awake()
	{
		Debug.Log ("sendRate::"+ PhotonNetwork.sendRate);
		// Sets Photon to send 4 updates per second.
		PhotonNetwork.sendRate = 4;

        _bptl = Alvanix.rLib.rUnityUtility.CreatePrefab("Prefabs/UI/BPTL1", this.gameObject).GetComponent< UILoaderSwf2 >();

		GameManager.I.GameData.Temporary.JoinNum = PhotonNetwork.playerList.Length;
		GameManager.I.GameData.Temporary.ChampshipRanking = PhotonNetwork.playerList.Length;
		GameManager.I.GameData.Temporary.ChampshipTime = 86400000;
	}
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(WaitPros());
    }

    IEnumerator WaitPros()
    {
        _bptl.Visible = true;
        GameManager.I.LoadingIcon = false;
        PhotonNetwork.isMessageQueueRunning = true;
        Debug.LogError("0001");
        // The car is spawned before the course loads. A null result is handled after loading by
        // switching to offline mode and spawning again.
        playerCar = PhotonNetwork.Instantiate("Prefabs/mirarix", transform.position, Quaternion.identity, 0);
        Debug.LogError("0002");
        CourseManager cm = FindObjectOfType(typeof(CourseManager)) as CourseManager;
        // The CourseManager may appear only later, so this polls once per frame until it is found.
        while (cm == null)
        {
            yield return 0;
            cm = FindObjectOfType(typeof(CourseManager)) as CourseManager;
        }

        Debug.LogError("0003");
        cm.LoadCourse(0);

        while (cm.IsLoadingCourse)
            yield return 0;

        Debug.LogError("0004");
        if (playerCar == null)
        {
            SetOfflineMode();
            playerCar = PhotonNetwork.Instantiate("Prefabs/mirarix", transform.position, Quaternion.identity, 0);
        }
        // The camera must target the car before the start, since the BehindCamera setter caches
        // the car's driver.
        SetCamera(playerCar.transform);
        Debug.LogError("0005");
        AppendFileLoader afl = GameManager.I.SoundManager.LoadBGM("fv2_onlinerace");
        while (!afl.IsReady)
            yield return 0;
        Debug.LogError("0006");
        // ネットワーク経由で参加しているであろう全員がロード終了するのを待つ
        while (!PhotonNetwork.offlineMode)
        {
            yield return 0;

            GameObject[] gos = GameObject.FindGameObjectsWithTag("NetworkPlayer");
            int max = gos.Length;
            int count = 0;

            for (int i = 0; i < max; i++)
            {
                if (gos[i].GetComponent<ThirdCarNetwork>().IsLoadEnd() == true)
                    ++count;
            }

            if (count >= gos.Length)
                break;
        }

        if (playerCar == null)
        {
            SetOfflineMode();
            playerCar = PhotonNetwork.Instantiate("Prefabs/mirarix", transform.position, Quaternion.identity, 0);
        }

        ThirdCarNetwork tcn = playerCar.GetComponent<ThirdCarNetwork>();
        tcn.sendTimingFlg = true;

        waitFrame = 0;

        // Polls every 0.05 seconds until server time reaches the scheduled course-jump time, so
        // the race begins from the shared clock.
        while (ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) >
            ServerProcess.TimeServerContact.I.GetNowTime())
        {
            yield return new WaitForSeconds(0.05f);
        }

        // The main camera is switched on only once the start time has passed.
        mainCamera.camera.enabled = true;

        RaceManager rm = FindObjectOfType(typeof(RaceManager)) as RaceManager;

        GameManager.I.Fade.FadeIn(1);
        GameManager.I.PleaseWait = false;
        _bptl.Visible = false;
        Alvanix.rLib.rUnityUtility.SafeDestroy(_bptl.gameObject);
        _bptl = null;
        // The sound is played before the loader is unloaded.
        GameManager.I.SoundManager.PlaySound(afl, null, true, true);
        GameManager.I.SoundManager.Unload(afl);

        undisp = false;

        rm.Course.TargetTime = 117;
        rm.Ready();
        rm.StartRace();
        // Entrant count comes from the time server's join count, not the Photon player list used
        // in Awake.
        rm.GlobalCarNumber = ServerProcess.TimeServerContact.I.GetJoinCount();
        rm.HUD.SetNumberOfEntrants(ServerProcess.TimeServerContact.I.GetJoinCount());

        StartCoroutine(SetRank(rm, playerCar.GetComponent<RaceCar>()));
        GameManager.I.GameData.User.AlertDialogFlag = false;
        GameManager.I.GameData.User.ChampshipJoinFlag = ChampSeq.NOT_JOIN;
        GameManager.I.GameData.User.GetCar(0x13);
        // The guard stops the counter from overflowing. On reaching exactly 3, a second GetCar
        // call runs.
        if (GameManager.I.GameData.User.JoinOnlineNum < int.MaxValue)
            ++GameManager.I.GameData.User.JoinOnlineNum;
        if (GameManager.I.GameData.User.JoinOnlineNum == 3)
            GameManager.I.GameData.User.GetCar(0x18);
    }

    IEnumerator JumpSceneLoad()
    {
        GameManager.I.GameData.Temporary.JumpLoader =
            GameManager.I.AppendFileManager.GetAssetBundle("JumpScene.unity3d");

        while (!GameManager.I.GameData.Temporary.JumpLoader.IsReady)
            yield return 0;
    }

    /// <summary>
    /// Leaves and disconnects, then clears the name and the saved playerName. It then enables
    /// offline mode and restores the name from the user data, using "Anonymous" when that is empty.
    /// </summary>
    void SetOfflineMode()
    {
        //接続を解除
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();

        //フラグ類
        GameManager.I.GameData.Temporary.JoinFlg = false;
        PhotonNetwork.playerName = string.Empty;
        PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);

        //オフラインモードにします
        PhotonNetwork.offlineMode = true;

        GameManager.I.GameData.Temporary.JoinFlg = true;
        PhotonNetwork.playerName = GameManager.I.GameData.User.Name;
        if (PhotonNetwork.playerName == string.Empty)
            PhotonNetwork.playerName = "Anonymous";

    }

    // Update is called once per frame
    public void Update()
    {

        // undisp makes this run once, on the first frame the car's driver is running, after which
        // the entrant display gets -1.
        if (playerCar != null && undisp == false)
        {
            MirarixDriver driver = playerCar.GetComponent<MirarixDriver>();

            if (driver.running)
            {
                RaceManager rm = FindObjectOfType(typeof(RaceManager)) as RaceManager;
                rm.HUD.SetNumberOfEntrants(-1);

                undisp = true;
            }
        }
    }

    void OnDestroy()
    {
    }

    void SetCamera(Transform car)
    {
        // Points both camera scripts at the car and enables them. Either may be absent.
        CarSmoothFollow csf = mainCamera.GetComponent<CarSmoothFollow>();
        if (csf)
        {
            csf.target = car;
			csf.parentRigidbody = car.rigidbody;
            csf.enabled = true;
        }

        BehindCamera bc = mainCamera.GetComponent<BehindCamera>();
        if (bc)
        {
            bc.Target = car;
            bc.enabled = true;
        }
    }

    void OnApplicationPause(bool pause)
    {
        Debug.LogError("OnApplicationPause");

        // On pause it only records the time. On resume it resyncs server time. If that raised no
        // exception and the jump time has passed, it moves to Course_Jump. Otherwise it clears the
        // join state and returns home.
        if (pause == true)
        {
            pauseOutTime = ServerProcess.TimeServerContact.I.GetNowTime();
            return;
        }

        ServerProcess.TimeServerContact.I.SyncrGetServerTimes();
        long nowTime = ServerProcess.TimeServerContact.I.GetNowTime();
        long toTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump);

        if ((ServerProcess.TimeServerContact.I.Exception == null) && (nowTime >= toTime))
        {
            GameManager.I.JumpFadeScene(eScene.Course_Jump);
        }
        else
        {
            GameManager.I.GameData.Temporary.JoinFlg = false;
            PhotonNetwork.playerName = string.Empty;
            PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);
            GameManager.I.JumpFadeScene(eScene.HomeMenu);
            gotoHome = true;
        }
    }

    IEnumerator SetRank(RaceManager rm, RaceCar player)
    {
        // Shows a random rank redrawn every second. It stops once the car reaches waypoint 284 or
        // has less than 20 time remaining, and then hides the rank.
        int number = Alvanix.rLib.rRandom.sCommon.Next(1, rm.GlobalCarNumber);
        int range = 100;
        while (true)
        {
            if (284 <= player.Driver.AIDriver.currentWaypoint)
                break;

            if (player.TimeRemain < 20)
                break;

            rm.HUD.RankVisible = player.IsOnRace;
            rm.HUD.SetRank(number, rm.GlobalCarNumber);
            yield return new WaitForSeconds(1.0f);
            number = Alvanix.rLib.rRandom.sCommon.Next(1, rm.GlobalCarNumber);
        }

        rm.HUD.RankVisible = false;
    }
}
