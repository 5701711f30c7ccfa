using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RaceCar))]
public class SkyChanger : MonoBehaviour {
	
	private bool goal_flg;
	private ThreadedComponent tc;
	private FV2 fv2;
	private SkyChanger skyc;
	private int gotoJump;
	private long GolaTime;
	private int distTIme;
	private int GoalRank;
	private int sendCount;
	private CourseSwitch _course;
	
	private ThirdCarNetwork _carNetwork;
	
	// Use this for initialization
	void Awake() {
		goal_flg = false;
		gotoJump = 0;
		GolaTime = 86400000;
		GoalRank = PhotonNetwork.playerList.Length;
		GameManager.I.GameData.Temporary.JoinNum = PhotonNetwork.playerList.Length;
		GameManager.I.GameData.Temporary.ChampshipRanking = PhotonNetwork.playerList.Length;
		GameManager.I.GameData.Temporary.ChampshipTime = 86400000;
		sendCount = 0;
	}
	
	private IEnumerator Start () {
		_course = FindObjectOfType(typeof(CourseSwitch)) as CourseSwitch;
		while(_course == null){
			yield return 0;
			_course = FindObjectOfType(typeof(CourseSwitch)) as CourseSwitch;
		}
		
		_carNetwork = GetComponent<ThirdCarNetwork>();
		tc = GetComponent<ThreadedComponent>();
		fv2 = FindObjectOfType(typeof(FV2)) as FV2;

		if(_carNetwork.IsMyCar()){
			StartCoroutine(LoopProc());
		}
		StartCoroutine(TimerEvent());
	}

	private IEnumerator LoopProc(){
		long endTime = ServerProcess.TimeServerContact.I.GetSceneTime(ServerProcess.eDataCenterID.FV2_CourseJump) + GameManager.I.GameData.System.RaceTimeLimit;
		if( endTime > ServerProcess.TimeServerContact.I.GetNowTime()){
			yield return new WaitForSeconds( (endTime - ServerProcess.TimeServerContact.I.GetNowTime()) / 1000.0f );
		}
		gotoJump = 1;
		yield break;
	}
	
	void OnDestroy() {
		
	}
	
	void Update() {
		
	}
	
	private IEnumerator TimerEvent()
	{
		while(true){
			yield return new WaitForSeconds(0.05f);
			
#if (!UNITY_IPHONE) && (!UNITY_ANDROID)
			HitChanger();
#endif
			if(gotoJump == 0){
				GameObject[] cars;
				cars = GameObject.FindGameObjectsWithTag("NetworkPlayer");

				//マルチプレイの場合
				int max = cars.Length;
				
				int count = 0;

				for (int i = 0; i < max; i++) {
					skyc = cars[i].GetComponent<SkyChanger>();
					if(skyc.GoalCheck()){
						count++;
					}
				}
				RaceCar car = GetComponentInChildren<RaceCar>();
				SkyChanger sc = null;
				if(_carNetwork != null){
					if(_carNetwork.IsMyCar()){
						sc = _carNetwork.GetComponent<SkyChanger>();
						if(sc.GoalCheck()){
							GoalRank = count;
							GameManager.I.GameData.Temporary.ChampshipRanking = count;
							GolaTime = (long)(car.Time * 1000);
							gotoJump = 3;
						}
					} 
				}
			}else if(gotoJump == 1){
				if(SetRank(GoalRank, GolaTime)){
					gotoJump = 2;
				}
				
			}else if(gotoJump == 2){
				GameManager.I.GameData.Temporary.ChampshipTime = GolaTime;
				
				PhotonNetwork.Destroy(_carNetwork.photonView);
				PhotonNetwork.LeaveRoom();
				PhotonNetwork.Disconnect();
				GameManager.I.GameData.Temporary.JoinFlg = false;
				PhotonNetwork.playerName = string.Empty;
				PlayerPrefs.SetString("playerName",PhotonNetwork.playerName);
				GameManager.I.JumpFadeScene( eScene.Course_Jump );
                gotoJump = 3;
            }
		}
	}
	
	void FixedUpdate()
	{
		
	}
	
	private bool SetRank(int count, long time) {
		sendCount ++;
		fv2.sendOnlineRecord(time);
		return true;
	}
	void LateUpdate()
	{
		
	}
	
	void OnTriggerEnter(Collider other) {
		
	}
	
	void OnTriggerExit(Collider other) {
		
	}
	
	void OnTriggerStay(Collider other) {
		
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		
	}
	
	void OnCollisionExit(Collision collisionInfo) {
		
	}
	
	void OnCollisionStay(Collision collisionInfo) {
		
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		
	}
	
	void OnGUI() {
		
	}
	
	void OnApplicationQuit()
	{
		
	}
	
	void OnApplicationPause(bool pause)
	{
		
	}
	
	void OnApplicationFocus(bool pause)
	{
		
	}

	public bool GoalCheck() {
		return goal_flg;
	}

	private void HitChanger(){
		if(_carNetwork == null){
			return;
		}
		
		int max = _course.changer.Length;
		
		MirarixDriver targetDrive = GetComponent<MirarixDriver>();
		Vector3 carPos = targetDrive.frontWheelCollider.transform.TransformPoint( targetDrive.frontWheelCollider.center );
		Ray ray;
		float dis = 3.0f;
		Collider thisCollider;
		RaycastHit raycastHit;
		for (int i = 0; i < max; i++) {

			ray = new Ray(carPos, targetDrive.transform.forward);
			thisCollider = _course.changer[i].collider;
			if( thisCollider.Raycast(ray, out raycastHit, dis) ){
				ChangeSky(i, max);
				break;
			}
			
			ray = new Ray(carPos - targetDrive.transform.right * 1.0f + targetDrive.transform.up * 1.0f, targetDrive.transform.right);
			if( thisCollider.Raycast(ray, out raycastHit, dis) ){
				ChangeSky(i, max);
				break;
			}
			
			ray = new Ray(carPos + targetDrive.transform.right * 1.0f + targetDrive.transform.up * 1.0f, -targetDrive.transform.right);
			if( thisCollider.Raycast(ray, out raycastHit, dis) ){
				ChangeSky(i, max);
				break;
			}
		}
		
	}
	
	private void ChangeSky(int changerIndex, int max){
		ChangeRenderer(changerIndex, max);
	}
	
	private void ChangeRenderer(int changerIndex, int max) {
#if UNITY_EDITOR
		GetComponent<MirarixDriver>().running = false;
#endif
		if (changerIndex == (max - 1)) {
			GetComponent<MirarixDriver>().running = false;
			return;
		}else if(changerIndex == max - 2){
			goal_flg = true;
		}
		if(_carNetwork.IsMyCar()&& (changerIndex != max - 2)){
			_ChangeRenderer(_course.deleter[changerIndex], false);
			int distPunctuation = _course.disperPunctuation;
			for (int i= (changerIndex + 1) * distPunctuation; i < (changerIndex + 1) * distPunctuation + distPunctuation; i++) {
				_ChangeRenderer(_course.disper[i], true);
			}
			tc.ChangeStart();
		}
	}
	
	private void _ChangeRenderer(GameObject go, bool active) {
		//スレッドかますよ
		tc.add(go, active);
	}


}
