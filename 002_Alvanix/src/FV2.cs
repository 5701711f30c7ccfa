/*
 * Connects the game to an online player service: it registers the player, links Twitter and
 * Facebook accounts, renames the player, syncs unlocked illuminations, sends push device tokens,
 * and posts records, shake counts and ranking queries. Replies from WWW coroutines, from the
 * blocking commonReqest and from the Twitter/Facebook callbacks all go through OpenJsonData.
 * OpenJsonData copies the keys it knows into private fields and into GameManager's user data, and
 * it sets IsError when a reply has an "err" key. Multi-step flows repeat one pattern: clear the
 * reply fields with AllParamInit, start a request, then poll each frame until the awaited field
 * fills or Exception/IsError is set. Most flows lower fv2_AccessEnd while they run and raise it
 * when they end, and callers poll GetAccessEnd to wait for that.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

using UniShare;
using UniShare.Json;

public class FV2 : MonoBehaviour {

	private string fv2_uuid = string.Empty;
	private int fv2_id = -1;
	private string fv2_nickname = string.Empty;
	/// <summary>
	/// -1 means no illumination value has arrived since the last AllParamInit.
	/// </summary>
	private int fv2_illmination = -1;
	private string fv2_icon_url = string.Empty;
	/// <summary>
	/// AllParamInit does not reset the two linked-account ids, so they keep the last values a reply
	/// gave. An empty id makes the matching auth flow run the full authorize-and-link step.
	/// </summary>
	private string fv2_twitter_id = string.Empty;
	private string fv2_facebook_id = string.Empty;
	private string fv2_status = string.Empty;
	private int fv2_shake = 0;
	private int fv2_finish = 0;
	private bool fv2_login = false;
	private bool fv2_collected = false;
	private int fv2_total = 0;
	
	// 通信終了フラグ
	public bool fv2_AccessEnd = true;
	/// <summary>
	/// Lowered just before an authorize request and raised by onOauthUpdateReturn. While it is true
	/// and fv2_login is false, the auth loops treat the authorization as declined or failed and
	/// stop.
	/// </summary>
	private bool fv2_OauthReturn = true;
	
	//世界ランキングの値
	private string fv2_rank = "0";
	/// <summary>
	/// Filled by index from a "ranking" reply. Slots beyond the length of a newer, shorter reply
	/// keep their older entries.
	/// </summary>
	private RankingData[] fv2_rank_info = new RankingData[100];
	
	// Error
	public System.Exception Exception { get; set; }
	/// <summary>
	/// Set by OpenJsonData when a reply has "err" and by _SendDeviceToken when it has no token to
	/// send. AllParamInit clears it.
	/// </summary>
	public bool				IsError { get; set; }
	
	// シングルトン用変数
    private static FV2 s_instance = null;
	
	// ECP通知
	private ECPNManager ECPN;
	
	/// <summary>
	/// True once a reply with status "OK" has arrived or a request has stored an Exception.
	/// </summary>
	private bool IsCompleteRequest {
		get { return fv2_status == "OK" || Exception != null; }
	}
	
	/// <summary>
	/// Finds the first FV2 in the scene on first use and caches it. It returns null when the scene
	/// has none.
	/// </summary>
	public static FV2 instance
	{
	    get
		{
	        if (s_instance == null) {
	            s_instance = FindObjectOfType(typeof(FV2)) as FV2;
	        }

	        return s_instance;
	    }
	}
	
	// Use this for initialization
	void Awake() {
		// Looked up once here. _SendDeviceToken calls it without a null check, so an ECPNManager
		// has to be in the scene when Awake runs.
		ECPN = FindObjectOfType(typeof(ECPNManager)) as ECPNManager;
	}
	
	/// <summary>
	/// Clears every reply-derived field so a polling loop can spot a fresh reply by a field turning
	/// non-empty again. It keeps the linked ids, fv2_login, fv2_OauthReturn and fv2_rank_info.
	/// </summary>
	private void AllParamInit(){
		fv2_uuid = string.Empty;
		fv2_id = -1;
		fv2_nickname = string.Empty;
		fv2_illmination = -1;
		fv2_icon_url = string.Empty;
		fv2_status = string.Empty;
		fv2_shake = 0;
		fv2_finish = 0;
		fv2_rank = "0";
		fv2_collected = false;
		fv2_total = 0;
		
		Exception = null;
		IsError = false;
	}
	public void TwitterAuth(){
		AllParamInit();
		StartCoroutine("_TwitterAuth");
	}
	/// <summary>
	/// Four stages: if no Twitter id is linked, get or authorize an OAuth token; make sure the
	/// player has a GUID; link with TwitterSet. Then, always, set the icon and fetch user data.
	/// Each stage waits on its own reply field and quits early on Exception or IsError.
	/// </summary>
	private IEnumerator _TwitterAuth(){
		
		fv2_AccessEnd = false;
		if(fv2_twitter_id == string.Empty) {

			// An empty token means none is stored, so the user is sent through Authorize.
			string accessToken = Twitter.instance.GetOAuthToken();
			//oauthtoken不正
			if(accessToken == string.Empty){
				fv2_OauthReturn = false;
				Twitter.instance.Authorize();
				while(accessToken == string.Empty){
					accessToken = Twitter.instance.GetOAuthTokenCheck();
					// Quits when the OAuth callback has come back without a login, or when an
					// error reply arrived.
					if((fv2_OauthReturn &&!fv2_login) || IsError){
						fv2_AccessEnd = true;
						yield break;
					}
					yield return 0;
				}
			}else{
				fv2_login = true;
			}
			
			//uuid不正
			string uuid = GameManager.I.GameData.User.GUID;
			// With no GUID, registration runs first. The loop waits until OpenJsonData writes the
			// reply's uuid into GameData.User.GUID.
			if(uuid == string.Empty || uuid == null){
				Register(GameManager.I.GameData.User.Name);
				while(uuid == string.Empty || uuid == null){
					if(Exception != null || IsError){
						fv2_AccessEnd = true;
						yield break;
					}
					uuid = GameManager.I.GameData.User.GUID;
					yield return 0;
				}
			}
			
			// Clears fv2_status so the loop below waits for TwitterSet's reply and not a status
			// left by an earlier request.
			AllParamInit();
			Twitter.instance.TwitterSet( GameManager.I.GameData.User.GUID);
			while(fv2_status == string.Empty){
				
				if(Exception != null || IsError){
					// An error reply drops the stored token, so the next attempt authorizes again.
					if(IsError){
						Twitter.instance.ResetOAuthToken();
					}
					fv2_AccessEnd = true;
					yield break;
				}
				yield return 0;
			}
			
			// Needed because the loop also ends when a reply carries both "status" and "err".
			// OpenJsonData sets fv2_status and IsError from that one reply.
			if(Exception != null || IsError){
				if(IsError){
					Twitter.instance.ResetOAuthToken();
				}
				fv2_AccessEnd = true;
				yield break;
			}
		}else{
			// The account is already linked, so authorization and linking are skipped and the flow
			// goes straight to the icon step.
			fv2_login = true;
		}
		
		AllParamInit();
		Twitter.instance.SetIcon(GameManager.I.GameData.User.GUID, "twitter");
		while(fv2_status == string.Empty){
			if(Exception != null || IsError){
				fv2_AccessEnd = true;
				yield break;
			}
			yield return 0;
		}
		
		if(Exception != null || IsError){
			fv2_AccessEnd = true;
			yield break;
		}
		
		// The user data are fetched through Facebook.instance.GetUserData here as well. The loop
		// waits for icon_url, so a reply without it keeps waiting until an error arrives.
		AllParamInit();
		Facebook.instance.GetUserData(GameManager.I.GameData.User.UserID, GameManager.I.GameData.User.GUID);
		while(fv2_icon_url == string.Empty){
			if(Exception != null || IsError){
				fv2_AccessEnd = true;
				yield break;
			}
			yield return 0;
		}
		fv2_AccessEnd = true;
	}
	
	public void FacebookAuth(){
		AllParamInit();
		StartCoroutine("_FacebookAuth");
	}
	/// <summary>
	/// Same stages as _TwitterAuth. The token is polled with GetAccessToken, and on an error reply
	/// ResetAccessToken drops it.
	/// </summary>
	private IEnumerator _FacebookAuth(){
		
		fv2_AccessEnd = false;
		if(fv2_facebook_id == string.Empty) {
			//oauth未取得
			string accessToken = Facebook.instance.GetAccessToken();
			//oauthtoken不正
			if(accessToken == string.Empty){
				fv2_OauthReturn = false;
				Facebook.instance.Authorize();
				while(accessToken == string.Empty){
					accessToken = Facebook.instance.GetAccessToken();
					if((fv2_OauthReturn &&!fv2_login) || IsError){
						fv2_AccessEnd = true;
						yield break;
					}
					yield return 0;
				}
			}else{
				fv2_login = true;
			}
			
			//uuid不正
			string uuid = GameManager.I.GameData.User.GUID;
			if(uuid == string.Empty || uuid == null){
				Register(GameManager.I.GameData.User.Name);
				while(uuid == string.Empty || uuid == null){
					if(Exception != null || IsError){
						fv2_AccessEnd = true;
						yield break;
					}
					uuid = GameManager.I.GameData.User.GUID;
					yield return 0;
				}
			}
			
			AllParamInit();
			Facebook.instance.FacebookSet(GameManager.I.GameData.User.GUID);
			while(fv2_status == string.Empty){
				
				if(Exception != null || IsError){
					if(IsError){
						Facebook.instance.ResetAccessToken();
					}
					fv2_AccessEnd = true;
					yield break;
				}
				yield return 0;
			}
			if(Exception != null || IsError){
				if(IsError){
					Facebook.instance.ResetAccessToken();
				}
				fv2_AccessEnd = true;
				yield break;
			}
		}else{
			fv2_login = true;
		}
		
		AllParamInit();
		Facebook.instance.SetIcon(GameManager.I.GameData.User.GUID, "facebook");
		while(fv2_status == string.Empty){
			if(Exception != null || IsError){
				fv2_AccessEnd = true;
				yield break;
			}
			yield return 0;
		}
		
		if(Exception != null || IsError){
			fv2_AccessEnd = true;
			yield break;
		}
		
		AllParamInit();
		Facebook.instance.GetUserData(GameManager.I.GameData.User.UserID, GameManager.I.GameData.User.GUID);
		while(fv2_icon_url == string.Empty){
			if(Exception != null || IsError){
				fv2_AccessEnd = true;
				yield break;
			}
			yield return 0;
		}
		fv2_AccessEnd = true;
	}
	
	//名前編集
	public void ChangeNickname(string new_nickname){
		AllParamInit();
		StartCoroutine(_ChangeNickname(new_nickname));
	}
	/// <summary>
	/// The rename is sent through Twitter.instance.Rename, and the reply fields are cleared first
	/// so an old status cannot end the wait.
	/// </summary>
	private IEnumerator _ChangeNickname(string new_nickname){
		
		fv2_AccessEnd = false;
		AllParamInit();
		Twitter.instance.Rename(GameManager.I.GameData.User.GUID, new_nickname);
		// Waits until a reply carrying "status" arrives or the request fails.
		while(fv2_status == string.Empty && Exception == null && !IsError){
			yield return 0;
		}
		fv2_AccessEnd = true;
	}
	
	//プレイヤーのデータを取得
	public void GetUserData(){
		AllParamInit();
		StartCoroutine("_GetUserData");
		
		Debug.Log(OpenPlatformBase.USER_PROFILE_GET + "?uuid=" + GameManager.I.GameData.User.GUID + "&id=" + GameManager.I.GameData.User.UserID);
	}
	
	/// <summary>
	/// Does not touch fv2_AccessEnd. On a WWW error nothing is stored and Exception stays null, so
	/// callers have to watch the fields this reply fills.
	/// </summary>
	private IEnumerator _GetUserData(){
		WWW www = new WWW(OpenPlatformBase.USER_PROFILE_GET + "?uuid=" + GameManager.I.GameData.User.GUID + "&id=" + GameManager.I.GameData.User.UserID);
		yield return www;
		if(www.error == null) {
			OpenJsonData(www.text);
		}
	}
	
	//カーイルミネーション変更
	public void SetIllumination(int illumi){
		// Fire-and-forget: it neither resets fields nor changes fv2_AccessEnd. The reply lands
		// through OpenJsonData, and a WWW error is stored in Exception.
		string uuid = "uuid=" + GameManager.I.GameData.User.GUID;
		string illumination = "&illumination=" + illumi;
		commonReqestAsync(OpenPlatformBase.SET_ILLUMINATION, uuid + illumination);
	}
	
	public void UnlockIllumination(int id) {
		AllParamInit();
		StartCoroutine("_UnlockIlluminations", id);
	}

	private IEnumerator _UnlockIlluminations(int id)
	{
		fv2_AccessEnd = false;
		// Callers pass the array index k from the "illuminations" reply, and it is sent as k+1.
		// For example, index 0 is posted as illumination=1.
		byte[] postdata = System.Text.Encoding.ASCII.GetBytes(string.Format("uuid={0}&illumination={1}", GameManager.I.GameData.User.GUID, (id + 1)));
		WWW www = new WWW(OpenPlatformBase.UNLOCK_ILLUMINATION, postdata);
		yield return www;
		if(www.error == null) {
			OpenJsonData(www.text);
		}
		fv2_AccessEnd = true;
	}
	
	//プレイヤーがアンロック済みのカー一覧を取得
	public void GetIlluminations() {
		AllParamInit();
		StartCoroutine("_GetIlluminations");
	}
	/// <summary>
	/// Every non-zero entry of the server's illuminations array is granted locally with GetCar(k).
	/// Zero entries for which IsAvailableCar(k) is true are queued and then unlocked one after
	/// another.
	/// </summary>
	private IEnumerator _GetIlluminations() {
		fv2_AccessEnd = false;
		byte[] postdata = System.Text.Encoding.ASCII.GetBytes("uuid=" + GameManager.I.GameData.User.GUID);
		WWW www = new WWW(OpenPlatformBase.GET_ILLUMINATIONS, postdata);
		yield return www;
		
		List<int>	getCars			= new List<int>();
		if(www.error == null) {
			Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
			if(json != null && json.ContainsKey("illuminations")) {
				var illuminations = json["illuminations"] as int[];
				for(int k = 0; k < illuminations.Length; ++k) {
					if(illuminations[k] != 0) {
						GameManager.I.GameData.User.GetCar(k);
					}
					else {
						if(GameManager.I.GameData.User.IsAvailableCar(k)) {
							//もし未解除のかつトロフィーを持っているカーがあれば解除を促す
							getCars.Add(k);
						}
					}
				}
			}
		}
		
		// Raised before the unlocks so the wait below sees each unlock's own false-then-true
		// cycle. A caller polling GetAccessEnd can see true here and false again during each
		// unlock.
		fv2_AccessEnd = true;
		foreach(int id in getCars) {
			UnlockIllumination(id);
			
			// UnlockIllumination's coroutine runs to its first yield inside StartCoroutine.
			// fv2_AccessEnd is therefore already false when this check runs, and the loop waits
			// for that unlock to finish.
			while(!GetAccessEnd()) {
				yield return 0;
			}
		}
	}
	
	//トロフィーを持っているのにカーがアンロックされていないならアンロック
	public void CheckIlluminations() {
		AllParamInit();
		StartCoroutine("_CheckIlluminations");
	}
	/// <summary>
	/// Same as _GetIlluminations, except that it only pushes unlocks for available cars. It grants
	/// nothing locally for entries that are already unlocked.
	/// </summary>
	private IEnumerator _CheckIlluminations() {
		fv2_AccessEnd = false;
		byte[] postdata = System.Text.Encoding.ASCII.GetBytes("uuid=" + GameManager.I.GameData.User.GUID);
		WWW www = new WWW(OpenPlatformBase.GET_ILLUMINATIONS, postdata);
		yield return www;
		
		List<int>	getCars			= new List<int>();
		if(www.error == null) {
			Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
			if(json != null && json.ContainsKey("illuminations")) {
				var illuminations = json["illuminations"] as int[];
				for(int k = 0; k < illuminations.Length; ++k) {
					if(illuminations[k] == 0) {
						if(GameManager.I.GameData.User.IsAvailableCar(k)) {
							//もし未解除のかつトロフィーを持っているカーがあれば解除を促す
							getCars.Add(k);
						}
					}
				}
			}
		}
		
		fv2_AccessEnd = true;
		foreach(int id in getCars) {
			UnlockIllumination(id);
			
			while(!GetAccessEnd()) {
				yield return 0;
			}
		}
	}
	
	//プレイヤー名を登録
	public void Register(string name){
		StartCoroutine(_Register(name));
	}
	/// <summary>
	/// Posts the URL-escaped nickname. The wait ends once OpenJsonData has copied the reply's "id"
	/// and "uuid" into GameData.User.
	/// </summary>
	private IEnumerator _Register(string name){
		fv2_AccessEnd = false;
		AllParamInit();
		string postData = "nickname=" + WWW.EscapeURL(name);
		commonReqestAsync(OpenPlatformBase.REGISTER_PLAYER, postData);
		// Done once OpenJsonData has stored both id and uuid, or once the request fails.
		while((GameManager.I.GameData.User.UserID == 0 || GameManager.I.GameData.User.GUID == string.Empty) && Exception == null && !IsError){
				yield return 0;
		}
		
		fv2_AccessEnd = true;
	}
	
	//ECP通知トークン送信
	public void SendDeviceToken(){
		// Runs only while the Change bit is set in NotificationState. That bit is cleared after a
		// successful send.
		if ((GameManager.I.GameData.User.NotificationState & Mirarix.UserData.eNotificationState.Change) != Mirarix.UserData.eNotificationState.None) {
			StartCoroutine(_SendDeviceToken());
		}
	}
	private IEnumerator _SendDeviceToken() {
		// Waits for any running flow to release fv2_AccessEnd. This flow lowers the flag too, and
		// its AllParamInit would wipe that flow's reply fields.
		while(!fv2_AccessEnd) {
			yield return 0;
		}
		
		fv2_AccessEnd = false;
		
		// 通知設定時は改めてトークンを取得
		if ((GameManager.I.GameData.User.NotificationState & Mirarix.UserData.eNotificationState.Turn) != Mirarix.UserData.eNotificationState.None) {
			ECPN.RequestDeviceToken();
			// Gives the new token up to 5 seconds of frame time. On timeout it goes on and can
			// fall back to the stored token.
			var timeout = 5f;
			while(ECPN.GetDevToken() == string.Empty) {
				timeout -= Time.deltaTime;
				if(timeout < 0.0f) {
					break;
				}
				yield return 0;
			}
		}
		// 解除時は解除
		else {
			// 通知解除時は待たない
			ECPN.RequestUnregisterDevice();
		}
		
		// Returns null for a missing or empty token so the ?? below falls back to the stored
		// DeviceToken.
		Func<byte[]> getDeviceToken = () => {
			if(string.IsNullOrEmpty(ECPN.GetDevToken())) {
				return null;
			}
			
			return System.Text.Encoding.ASCII.GetBytes(ECPN.GetDevToken());
		};
		
		if(!string.IsNullOrEmpty(GameManager.I.GameData.User.GUID)) {	
			if(null != getDeviceToken() || null != GameManager.I.GameData.User.DeviceToken) {
				string uuid = "uuid=" + GameManager.I.GameData.User.GUID;
				string device_type = "&device_type=android";
				byte[] devicetoken = getDeviceToken() ?? GameManager.I.GameData.User.DeviceToken;
				
				// Percent-encodes every byte of the token. For example, bytes 0x1A,0x2B become
				// "1A-2B" from BitConverter and then "%1A%2B".
				string sdevicetoken = "%" + BitConverter.ToString(devicetoken).Replace('-', '%');
				string device_token = "&device_token=" + sdevicetoken;
				// 通知解除label取得
				string delete = "&delete=" + ((GameManager.I.GameData.User.NotificationState & Mirarix.UserData.eNotificationState.Turn) == Mirarix.UserData.eNotificationState.None);
				
				AllParamInit();
				// For example: uuid=…&device_type=android&device_token=%1A%2B&delete=False. The
				// delete value is "True" when the Turn bit is clear.
				string postdata = uuid + device_type + device_token + delete;
				WWW www = new WWW(OpenPlatformBase.REGISTER_DEVICE, System.Text.Encoding.ASCII.GetBytes (postdata));
				yield return www;
				
				OpenJsonData(www.text);
				
				// status判定による送信成功判定
				if(!IsError && (fv2_status == "OK")) {
					// The Change flag is cleared only after an "OK" reply, so a failed send is
					// retried on the next call.
					// The token sent is kept, the stored one when no new one arrived; a withdrawal keeps none.
					GameManager.I.GameData.User.DeviceToken = getDeviceToken() ?? ((GameManager.I.GameData.User.NotificationState & Mirarix.UserData.eNotificationState.Turn) != Mirarix.UserData.eNotificationState.None ? devicetoken : null);
					GameManager.I.GameData.User.NotificationState &= ~Mirarix.UserData.eNotificationState.Change;
				}
			}
			else { IsError = true; }
		}
		fv2_AccessEnd = true;
	}
	
	/// <summary>
	/// Returns true at once, whatever the outcome. The blocking request runs in the coroutine's
	/// first step, and a failure is left in Exception.
	/// </summary>
	public bool sendOnlineRecord(long milliseconds){
		
		StartCoroutine(_sendOnlineRecord(milliseconds));
		return true;
	}
	
	//Quick/Match/dareVSのレコーディング
	private IEnumerator _sendOnlineRecord(long milliseconds){
		AllParamInit();
		
		string uuid = "uuid=" + GameManager.I.GameData.User.GUID;
		string mili = "&record=" + milliseconds;
		
		Debug.Log ("uuid:" + GameManager.I.GameData.User.GUID);
		Debug.Log ("record:" + milliseconds);
		
		this.commonReqest(OpenPlatformBase.REGISTER_RECORD, uuid + mili);
		yield break;
	}
	
	//プレイヤーの世界ランキングを取得する
	public int GetMyTotalRanking() {
		// Blocking call. AllParamInit sets fv2_rank to "0", so a failed request returns 0.
		AllParamInit();
		
		string uuid = "uuid=" + GameManager.I.GameData.User.GUID;
		commonReqest(OpenPlatformBase.MY_TOTAL_RANK_GET, uuid);
		
		return int.Parse(fv2_rank);
	}
	
	//世界ランキングの情報（トップ100）を取得する
	public bool GetTotalRanking() {
		// Returns before any data arrive. The entries become readable through GetTotalRankData
		// after the reply is parsed.
		StartCoroutine("_GetTotalRanking");
		return true;
	}
	private IEnumerator _GetTotalRanking() {
		WWW www = new WWW(OpenPlatformBase.TOTAL_RANK_GET);
		yield return www;
		OpenJsonData(www.text);
	}

	// シェイクのデータを送信する
	public int sendShakeData(int shake){
		// Blocking call. It returns the "count" from the reply, or 0 when the request failed,
		// because AllParamInit reset it.
		AllParamInit();
		string count = "count=" + shake;
		commonReqest(OpenPlatformBase.SEND_SHAKE, count);
		return fv2_shake;
	}

	// 証明書認証
	private bool OnRemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
	                                                   System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		// Accepts a server certificate only when no SSL policy error is reported.
		return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}
	
	//queryとpostを同時に使用しない事
	//同期request
	private void commonReqest(string url, string postData) {
		// Blocks the calling thread until the whole reply is read. The reply is decoded as ASCII
		// and handed to OpenJsonData, and any exception is stored in Exception and logged.
		try{
			Encoding encoding = Encoding.GetEncoding("ASCII");
			byte[] post = Encoding.ASCII.GetBytes(postData);

			// This callback is process-wide, so it also applies to every later request made
			// through ServicePointManager.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback (OnRemoteCertificateValidationCallback);

			WebRequest req = WebRequest.Create(url);
			req.Method = "POST";
			req.ContentType = "application/x-www-form-urlencoded";
			req.ContentLength = post.Length;
			
			// The body is written only for non-empty data. ContentLength is then 0.
			if (!postData.Equals(string.Empty)) {
				using (Stream stream = req.GetRequestStream()) {
					stream.Write(post, 0, post.Length);
				}
			}
			
			var resp = req.GetResponse();
			var respStream = resp.GetResponseStream();
			StreamReader reader = new StreamReader(respStream, encoding);
			
			string result = reader.ReadToEnd();

			OpenJsonData(result);
			reader.Close();
		}catch (Exception ex) {
			Debug.Log("error=" + (this.Exception = ex));
		}
	}
	
	/// <summary>
	/// The WWW request starts here at once. _commonReqest turns a WWW error string into Exception,
	/// so polling loops that check Exception stop.
	/// </summary>
	private void commonReqestAsync(string url, string postData) {
		StartCoroutine("_commonReqest", new WWW(url, System.Text.Encoding.ASCII.GetBytes(postData)));
	}
	private IEnumerator _commonReqest(WWW www) {
		yield return www;

		if (www.error != null) {
			this.Exception = new System.Exception(www.error);
		}
		else {
			OpenJsonData(www.text);
		}
	}
	//アカウント登録後
	public void onOauthUpdateReturn(PlatformType pType, bool success){
		// Records the result of an authorize request. Raising fv2_OauthReturn lets the auth loops
		// stop when success is false.
		fv2_login = success;
		fv2_OauthReturn = true;
	}
	
	/// <summary>
	/// Replies from the Twitter and Facebook wrappers are parsed here like web replies. An empty
	/// description is ignored, so polling loops keep waiting.
	/// </summary>
	public void onUpdateReturn(ResponseResult res){
		string debugText = res.returnType.ToString() ;
		if (string.IsNullOrEmpty (res.description) == false) {
			if(res.description.Length > 100){
				debugText += res.description.Substring(0,100);
			}else{
				debugText += res.description;
			}
			Debug.Log("res:" + res.description);
			OpenJsonData(res.description);
		}
	}

	// Use this for initialization
	void Start () {
		
		// Subscribes in Start, after every Awake has run, and OnDestroy removes the same handlers.
		if(Facebook.instance != null) {
            Facebook.instance.OnCallBack += onUpdateReturn;
			Facebook.instance.OnOauthCallBack += onOauthUpdateReturn;
			
        }
		
		if(Twitter.instance != null) {
			Twitter.instance.OnCallBack += onUpdateReturn;
			Twitter.instance.OnOauthCallBack += onOauthUpdateReturn;
		}
	}
	
	void OnDestroy() {
		if(Facebook.instance) {
			Facebook.instance.OnCallBack -= onUpdateReturn;
			Facebook.instance.OnOauthCallBack -= onOauthUpdateReturn;
		}
		
		if(Twitter.instance) {
			Twitter.instance.OnCallBack -= onUpdateReturn;
			Twitter.instance.OnOauthCallBack -= onOauthUpdateReturn;
		}
	}

	public int GetIllumination(){
		return fv2_illmination;
	}
	
	public string GetIconUrl(){
		return fv2_icon_url;
	}
	
	public bool GetLogin(){
		return fv2_login;
	}
	
	public bool GetAccessEnd(){
		return fv2_AccessEnd;
	}
	
	public void ResetLogin(){
		fv2_login = false;
	}
	
	public int GetFinishType(){
		return fv2_finish;
	}
	
	public bool GetCollected(){
		return fv2_collected;
	}
	
	public string GetTotalRank() {
		return fv2_rank;
	}
	
	public int GetTotal() {
		return fv2_total;
	}
	
	/// <summary>
	/// Rank is 1-based: rank 1 reads slot 0, and 100 is the highest valid rank. It returns null
	/// outside that range or for an unfilled slot.
	/// </summary>
	public RankingData GetTotalRankData(int rank) {
		if(0 < rank && fv2_rank_info.Length >= rank && fv2_rank_info[rank-1] != null) {
			return fv2_rank_info[rank-1];
		}
		
		return null;
	}
	
	//全ての受信データ
	private void OpenJsonData(string reply){
		// Only keys present in the reply overwrite fields, and absent keys keep their old values.
		// Callers therefore clear fields with AllParamInit before a request. When the reader
		// returns null, nothing is stored.
		Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string, object>>(reply);
		if(json != null){
			if(json.ContainsKey("uuid")) {
				fv2_uuid = json["uuid"].ToString();
				GameManager.I.GameData.User.GUID = json["uuid"].ToString();
			}
			if(json.ContainsKey("id")) {
				fv2_id = Convert.ToInt32(json["id"]);
				GameManager.I.GameData.User.UserID = Convert.ToInt32(json["id"]);
			}
			if(json.ContainsKey("icon_url")) {
				fv2_icon_url = json["icon_url"].ToString();
				GameManager.I.GameData.User.IconUrl = fv2_icon_url;
			}
			if(json.ContainsKey("nickname")) {
				fv2_nickname = json ["nickname"].ToString ();
			}
			if (json.ContainsKey ("illumination")) {
				fv2_illmination = Convert.ToInt32 (json ["illumination"]);
			}
			if (json.ContainsKey ("tw_id")) {
				// A JSON null id clears the link, so the next auth call runs the full
				// authorize-and-link step.
				if(json["tw_id"] == null){
					fv2_twitter_id = string.Empty;
				}else{
					fv2_twitter_id = json ["tw_id"].ToString ();
				}
			}
			if (json.ContainsKey ("fb_id")) {
				if(json["fb_id"] == null){
					fv2_facebook_id = string.Empty;
				}else{
					fv2_facebook_id = json ["fb_id"].ToString ();
				}
			}
			if(json.ContainsKey("status")) {
				fv2_status = json ["status"].ToString ();
			}
			if(json.ContainsKey("count")) {
				fv2_shake = Convert.ToInt32(json ["count"]);
			}
			if(json.ContainsKey("finish")) {
				fv2_finish = Convert.ToInt32(json ["finish"]);
			}
			if(json.ContainsKey("rank")) {
				
				fv2_rank = Convert.ToString(json ["rank"]);
				
			}
			if(json.ContainsKey("collected")) {
				fv2_collected = Convert.ToBoolean(json ["collected"]);
			}
			if(json.ContainsKey("total")) {
				fv2_total = Convert.ToInt32(json ["total"]);
			}
			
			// ranking情報格納
			if(json.ContainsKey("ranking")) {
				Debug.Log("ranking:"+json["ranking"]);
				
				// The "as" cast gives null when "ranking" is not an array of dictionaries, and the
				// table is then left unchanged.
				Dictionary<string, object>[] ranking = json["ranking"] as Dictionary<string, object>[];
				if(ranking != null) {
					for(int i=0; i<ranking.Length; ++i) {
						Dictionary<string, object> entry = ranking[i];
						
						// A fresh RankingData for each slot means fields missing from this entry
						// stay at their defaults rather than keep older values.
						fv2_rank_info[i] = new RankingData();
						
						if(entry.ContainsKey("rank")) {
							fv2_rank_info[i].rank = Convert.ToInt32(entry["rank"]);
						}
						
						if(entry.ContainsKey("user")) {
							Dictionary<string, object> user = entry["user"] as Dictionary<string, object>;
							
							if(user.ContainsKey("id")) {
								fv2_rank_info[i].id = Convert.ToInt32(user["id"]);
							}
							
							if(user.ContainsKey("nickname")) {
								fv2_rank_info[i].nickname = Convert.ToString(user["nickname"]);
							}
							
							if(user.ContainsKey("illmination")) {
								fv2_rank_info[i].illmination = Convert.ToInt32(user["illmination"]);
							}
							
							if(user.ContainsKey("icon")) {
								fv2_rank_info[i].icon = Convert.ToString(user["icon"]);
							}
							
							if(user.ContainsKey("icon_url")) {
								fv2_rank_info[i].icon_url = Convert.ToString(user["icon_url"]);
							}
						}
					}
				}
			}
			
			if(json.ContainsKey("err")) {
				IsError = true;
			}
		}
		
	}
}
