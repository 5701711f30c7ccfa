using Alvanix.rLib;
using UnityEngine;

/// <summary>
/// ローリングスタートホイールクラス
/// </summary>
public class RollingStart : MonoBehaviour
{
    #region inspector member
    public Collider switchPoint;
    #endregion

    #region public member
    /// <summary>
    /// 分岐コースマネージャの設定
    /// </summary>
    public CourseSwitch Course { get; set; }
    #endregion

    #region public function
    /// <summary>
    /// チェックポイントイン
    /// </summary>
    public bool OnCheckPointIn(Collider point, RaceCar car)
    {
        // Looks up the driver on the entering car and, when one is present, hands control back to
        // manual input.
        MirarixDriver driver = car ? car.GetComponent<MirarixDriver>() : null;
        // A collider without a RaceCar, or a car without a MirarixDriver, skips the switch to
        // manual rather than failing.
        if (driver)
        {
            driver.DriveType = MirarixDriver.eDriveType.Manual;
        }
        // Always reports the car as accepted; callers get no rejection path from this checkpoint.
        return true;
    }

    /// <summary>
    /// チェックポイントアウト
    /// </summary>
    public bool OnCheckPointOut(Collider point, RaceCar car)
    {
        // Leaving the checkpoint changes nothing and is always accepted.
        return true;
    }
    #endregion

    #region private function
    /// <summary>
    /// 起動処理(開始時に１度だけ呼ばれます)
    /// </summary>
    void Awake()
    {

    }

	/// <summary>
	/// 開始処理(最初に Update が呼ばれる前に呼ばれます)
	/// </summary>
    void Start()
    {

    }

	/// <summary>
	/// 破棄前通知
	/// </summary>
    void OnDestroy()
    {
        
    }

	/// <summary>
	/// フレーム更新
	/// </summary>
    void Update()
    {

    }

	/// <summary>
	/// フレーム更新<lateupdate>
	/// </summary>
    void LateUpdate()
    {

    }
	#endregion

	#region イベントコールバック関数
	/// <summary>
	/// 衝突検知<開始時> 
	/// </summary>
	/// <param name="other">衝突した相手のコライダー</param>
    void OnTriggerEnter(Collider other)
    {
        // Passes this object's own collider as the checkpoint, not the entering one; a collider
        // without a RaceCar passes null as the car.
        OnCheckPointIn(collider, other.GetComponent<RaceCar>());
    }

	/// <summary>
	/// 衝突検知<終了時> 
	/// </summary>
	/// <param name="other">衝突した相手のコライダー</param>
    void OnTriggerExit(Collider other)
    {
        // Same pairing as on enter: own collider as the checkpoint, entering object's RaceCar
        // (possibly null) as the car.
        OnCheckPointOut(collider, other.GetComponent<RaceCar>());
    }

	/// <summary>
	/// 衝突検知<継続中> 
	/// </summary>
	/// <param name="other">衝突した相手のコライダー</param>
    void OnTriggerStay(Collider other)
    {

    }

    void OnCollisionEnter(Collision collisionInfo)
    {

    }

    void OnCollisionExit(Collision collisionInfo)
    {

    }

    void OnCollisionStay(Collision collisionInfo)
    {

    }

	#endregion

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
