/*
 * Keeps a race car in sync over Photon. The owning client streams position, rotation, name, load
 * flag, illumination ID, timing flag and icon URL, and remote copies ease toward the received pose
 * in Update. Awake decides ownership and switches non-owned cars to network-driven. Start places
 * the owner on a grid slot and starts the illumination and icon coroutines, plus a timer loop that
 * runs every 0.05 s. IsLoadEnd becomes true once every player's car exists, the illumination has
 * been applied and the icon has loaded.
 */
using UnityEngine;
using System.Collections;

public class ThirdCarNetwork : Photon.MonoBehaviour
{
	private string myName					= string.Empty;			// 自分の名前
	private bool isMyCar					= false;				// 自分の車か
	private	bool isLoadEnd					= false;				// 全員がロード終わったか
	public bool sendTimingFlg 				= false;				// 位置情報を送信するタイミングフラグ
	private	int myIllumi					= -1;					// イルミID
	private	bool illumiChangeFlg			= false;				// イルミ変更したか
	
	private TextMesh tmesh					= null;					// 名前
	
	private bool illumiChangeCallFlg		= false;				// イルミ変更を呼んだか
	private bool iconChangeFlg				= false;				// アイコン変更したか
	
	private MeshRenderer mrender			= null;					// メッシュレンダラー
	private string strIcon					= null;					// ユーザーアイコン
	
	/// <summary>
	/// A y of -100 marks "no pose yet", so the first received pose snaps the car into place instead
	/// of easing toward it.
	/// </summary>
	private Vector3 correctPlayerPos 		= new Vector3(0,-100,0);// 同期ポジション
	private Quaternion correctPlayerRot = Quaternion.identity;		// 同期ローテーション
	public GameObject minePlayer			= null;					// 自分
	public GameObject otherPlayer			= null;					// 他人
	
	private void Awake()
	{
		base.gameObject.name += photonView.viewID;
		if (photonView.isMine && !isMyCar) {
			isMyCar = true;
			myName = PhotonNetwork.playerName;
			myIllumi = GameManager.I.GameData.Temporary.UseIllumination;
			
			strIcon = GameManager.I.GameData.User.IconUrl;
		}
		else
		{
			// For cars owned by others, the local RaceCar type, drive type and course-out recovery
			// are switched; their movement comes from the interpolation in Update.
			base.GetComponent<RaceCar>().type = RaceCar.Type.Network;
			base.GetComponent<MirarixDriver>().DriveType = MirarixDriver.eDriveType.External;
			base.GetComponent<MirarixCourseOutRecovery>().enabled = false;
		}
		
		if (isMyCar) {
			tmesh = GetComponentInChildren<TextMesh>();
			tmesh.text = string.Empty;
			
			minePlayer.SetActive (true);
		}
		else {
			otherPlayer.SetActive (true);
		}
		
		
		// The icon stays hidden here; IconLoad shows it only on other players' cars.
		mrender = transform.Find("User_icon").GetComponent<MeshRenderer>();
		mrender.enabled = false;
	}
	
	private void OnDestroy()
	{
	}
	
	void Start()
	{
		float[] initPosX = {0, -3.5f, 3.5f, -7.5f, 7.5f};
		// ownerId is 1-based here: owner 1 gets x 0, 2 gets -3.5 and 5 gets 7.5, while a higher
		// ownerId keeps the scene position.
		if (isMyCar && photonView.ownerId <= initPosX.Length) {
			correctPlayerPos = transform.position = new Vector3(initPosX[photonView.ownerId - 1], 0,0);
		}
		
		if(isMyCar)
		{
			// This marks illumination as already started, so TimerEvent's remote-car branch does
			// not start it a second time.
			illumiChangeCallFlg = true;
			Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(IllumiChange));
			// 画像を取得する
			Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(IconLoad));
		}
		
		// 更新イベント
		Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(TimerEvent));
	}
	
	/// <summary>
	/// 車種
	/// </summary>
	/// <returns></returns>
	private IEnumerator IllumiChange()
	{
		// Polls each frame until an IlluminationManager exists and is ready. It then requests ID
		// myIllumi + 1 (for example 0 becomes 1), waits again if Change returns true, copies the
		// resulting ID to RaceCar.CarID and sets illumiChangeFlg.
		IlluminationManager lm = base.GetComponent<IlluminationManager>();
		while(lm == null || !lm.IsReady)
		{
			yield return 0;
			// ロードチェック
			lm = base.GetComponent<IlluminationManager>();
		}
		
		if (lm.Change(myIllumi + 1)) {
			while(!lm.IsReady)
			{
				// ロードチェック
				lm = base.GetComponent<IlluminationManager>();
				yield return 0;
			}
		}
		
		base.GetComponent<RaceCar>().CarID = lm.ID;
		illumiChangeFlg = true;
	}
	
	/// <summary>
	/// アイコン
	/// </summary>
	/// <returns></returns>
	private IEnumerator IconLoad()
	{
		// Downloads the icon from strIcon; on any download error it uses the bundled default icon.
		// Every call creates a new unlit material.
		WWW www = new WWW (strIcon);
        yield return www;
		
		mrender.renderer.material = new Material(Shader.Find("Unlit/Texture"));
		if(www.error == null)
		{
			// レンダーに画像を張り付ける
			mrender.renderer.material.mainTexture = www.texture;	
		}
		else
		{
	        mrender.renderer.material.mainTexture = Resources.Load("default_icon/i05") as Texture2D;
		}
		
		if (!IsMyCar()) {
			mrender.enabled = true;
		}
		iconChangeFlg = true;
    }
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
		// The write order must match the read order below field for field: position, rotation,
		// name, load flag, illumination, timing flag, icon.
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(myName);
			stream.SendNext(isLoadEnd);
			stream.SendNext(myIllumi);
			stream.SendNext(sendTimingFlg);
			stream.SendNext(strIcon);
		}
		else
		{
			if (correctPlayerPos.y == -100)
			{
				// 初回のみ
				correctPlayerPos = transform.position = (Vector3)stream.ReceiveNext();
				correctPlayerRot = transform.rotation = (Quaternion)stream.ReceiveNext();
			}
			else
			{
				correctPlayerPos = (Vector3)stream.ReceiveNext();
				correctPlayerRot = (Quaternion)stream.ReceiveNext();
			}
			
			myName = (string)stream.ReceiveNext();
			isLoadEnd = (bool)stream.ReceiveNext();
			myIllumi = (int)stream.ReceiveNext();
			sendTimingFlg = (bool)stream.ReceiveNext();
			
			strIcon = (string)stream.ReceiveNext();
		}
    }
	
	/// <summary>
	/// Runs forever, 20 times a second. The owner sets isLoadEnd once the number of
	/// NetworkPlayer-tagged objects equals Photon's player count, and it stays true afterwards.
	/// Remote copies start IllumiChange once a real illumination ID (not -1) has arrived, and start
	/// IconLoad on each tick until an icon has loaded.
	/// </summary>
	IEnumerator TimerEvent()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.05f);
			
			if (photonView.isMine)
			{
				if (!isLoadEnd) {
					// 全員ロードできたかのみ
					GameObject[] gos = GameObject.FindGameObjectsWithTag("NetworkPlayer");
					int playerNum		= gos.Length;							// プレイヤー数
					PhotonPlayer[] playerList = PhotonNetwork.playerList;		// プレイヤーリスト
					int MaxNum			= playerList.Length;					// マックス数
					// 全員プレイヤーがいたら
					isLoadEnd = (playerNum == MaxNum);
				}
			}
			else
			{
				// 自車じゃなかったらイルミネーションの変更
				RaceCar rcar	= base.GetComponent<RaceCar>();
				
				if(!illumiChangeCallFlg && myIllumi != -1)
				{
					illumiChangeCallFlg = true;
					Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(IllumiChange));
				}
				
				// まだ画像変更してない場合はチェックを繰り返す
				if(!iconChangeFlg)
				{
					// 画像を取得する
					Alvanix.rLib.rUnityUtility.StartCoroutine(new Alvanix.rLib.rUnityUtility.UnityThread(IconLoad));
				}
			}
			
			// 自分以外の表示するやつ
			if(!isMyCar)
			{
				tmesh = GetComponentInChildren<TextMesh>();
				// 後に付くので改行しない
				tmesh.text = myName;
				Transform trIcon = transform.Find("User_icon");
				
				GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
				// Only the first active camera is used, so the name label and icon face that
				// camera.
				for (int i = 0; i < cameras.Length; ++i) {
					if (cameras[i].activeSelf) {
						trIcon.rotation = cameras[i].transform.rotation;
						tmesh.transform.rotation = cameras[i].transform.rotation;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 自分の位置からスタートしてしまう人の為の初期位置取得
	/// </summary>
	/// <param name='id'>
	/// 車のid
	/// </param>
	public void SetInitPos(int id)
	{
		float[] initPosX = {0, -3.5f, 3.5f, -7.5f, 7.5f};
		// This takes a 0-based slot, unlike Start's ownerId: id 3 gives x -7.5, and ids outside
		// 0..4 are ignored.
		if(id < 0 || id >= initPosX.Length)
		{
			return;
		}
		correctPlayerPos = transform.position = new Vector3(initPosX[id], 0,0);
	}
	
	void Update()
	{
		if (!photonView.isMine)
		{
			// The blend factor is deltaTime * 2, for example about 0.033 at 60 fps, which closes
			// roughly 3% of the remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 2);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 2);
		}
	}
	
	public bool IsMyCar()
	{
		return isMyCar;
	}
	
	public bool IsLoadEnd()
	{
		return isLoadEnd && illumiChangeFlg && iconChangeFlg;
	}
}
