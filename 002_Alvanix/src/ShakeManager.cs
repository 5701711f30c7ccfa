/*
 * Measures how hard the device is shaken and reports the result to the first FV2 found, every
 * three seconds. Each frame, while shakeFlg is set and the local user is not first in the total
 * ranking, shakeParam adds the change in acceleration. Each second that amount moves into
 * finishParam, which is capped at 21. Every third second finishParam is sent, serverCount stores
 * the reply (or 4 when FV2 reports an exception), and finishType is read back.
 */
using UnityEngine;

public class ShakeManager : MonoBehaviour {

	FV2[] fv2;					// サーバーコントローラー
	
	private float totalTime;		// 保存終了検知用のフレーム時間のトータル

	private float lastAccel;			// 計算用の加速度の数値を保持する変数
	private float shakeParam;		// シェイクした数値をカウントする為の変数

	private bool topFlg;			// トップのプレイヤーであるかを返す

	public bool shakeFlg;			// シェイクした値をカウントするかのフラグ

	public int finishType = 1;		// ランクが下がる条件になったかを判別、判別後はランク下げ演出が入る
	public float finishParam;		// １秒ごとのシェイク数値に加算されるトータルの変数
	public int count;				// １秒ごとのシェイク数値を保存する為のタイミングを計る為のカウント
	public int serverCount;			// サーバーに送信する際の判断処理変数
	
	// Use this for initialization
	void Start () {
		fv2 = (FV2[])FindObjectsOfType(typeof(FV2));
		fv2[0].GetTotalRanking();
	}
	
	// Update is called once per frame
	void Update () {
		RankingData rnk = fv2[0].GetTotalRankData(1);
		if(rnk != null){
			if(rnk.id == GameManager.I.GameData.User.UserID){
				// Nothing in this class resets topFlg, so once the user is seen as rank 1, shaking
				// stops counting.
				topFlg = true;
			}
		}

		if(shakeFlg){
			if(topFlg == false){
				// Subtracting 1 removes the 1 g that the accelerometer reads at rest.
				float accel = Input.acceleration.magnitude-1;
				float accelChange = Mathf.Abs(accel-lastAccel);
				
				shakeParam += accelChange;
				
				lastAccel = accel;
			}
		}
		else{
			shakeParam = 0;
		}

		totalTime += Time.deltaTime;
		if(totalTime >= 1){
			finishParam += shakeParam;
			shakeParam = 0;

			if(finishParam > 21){
				shakeParam = 0;
				finishParam = 21;
			}
			// Subtracting one second keeps the overshoot; for example, 1.02 s leaves 0.02 s toward
			// the next second.
			totalTime--;
			count++;
		}
		
		if(count >= 3){
			int ret = fv2[0].sendShakeData((int)finishParam);
			if(fv2[0].Exception != null){
				serverCount = 4;
			}else{
				serverCount = ret;
			}

			finishType = fv2[0].GetFinishType();

			// Any value outside 1 to 3 is treated as 1.
			if(finishType < 1 || finishType > 3){
				finishType = 1;
			}
			count-=3;
		}
	
	}
}
