using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the top-ranked user's nickname and icon. Start asks the first FV2 for rank 1 data. If data
/// exists, the icon download starts. If not, "????" and a default texture are shown. Update keeps
/// asking until data arrives, then applies the nickname and texture once the download is done, and
/// stops.
/// </summary>
public class TopUser : MonoBehaviour {

	TextMesh	tmesh;
	GameObject	icon;
	Texture		icon_tex;

	bool		RankingLoadEnd;
	bool		TexLoadEnd;
	bool		SetEnd;

	RankingData	rd;
	FV2[]		fv2;

	void Start () {
	
		tmesh = FindObjectOfType(typeof(TextMesh))as TextMesh;
		icon = GameObject.Find("User_icon");

		//頭からFV2が消されて探し出せないのでこうした 10/4
		fv2 = FindObjectsOfType(typeof(FV2)) as FV2[];

		// At least one FV2 must exist, or indexing fv2[0] fails.
		RankingData _rd = fv2[0].GetTotalRankData(1);

		RankingLoadEnd = false;	// FV2が所持しているランキングに自分のランキングがあるか
		TexLoadEnd = false;		// アイコン画像をダウンロードできたか
		SetEnd = false;			// ユーザー情報表示までできたか

		if(_rd != null)
		{
			rd = _rd;
			RankingLoadEnd = true;
			StartCoroutine(connect(_rd.icon_url));
		}
		else	// 自分のランキングがない時はとりあえずデフォルト画像を寝っ貼る
		{
			tmesh.text = "????";

			icon.renderer.material = new Material(Shader.Find("Unlit/Texture"));
			icon.renderer.material.mainTexture = Resources.Load("default_icon/i05")as Texture2D;
		}
	}

	void Update () {
	
		if(!SetEnd)	// まだユーザー情報まで表示できていないなら
		{
			if(!RankingLoadEnd)	// まだランクデータが読み込まれていないなら
			{
				// If data arrives after the default was shown, the downloaded icon and nickname
				// replace it.
				rd = fv2[0].GetTotalRankData(1);

				if(rd != null)	// 受け取りデータがあるならば
				{
					RankingLoadEnd = true;
					StartCoroutine(connect(rd.icon_url));
				}
			}
			if(TexLoadEnd)	// アイコンが割り当てられたなら配置
			{
				tmesh.text = rd.nickname;
				icon.renderer.material.mainTexture = icon_tex;

				SetEnd = true;	// セットが終了
			}
		}
	
	}
	
	IEnumerator connect(string url)
	{
		TexLoadEnd = false;

		WWW www = new WWW(url);
		yield return www;
		
		// On a download error TexLoadEnd stays false, so the user info is never applied.
		if( www.error == null )
		{
			icon_tex = www.texture;
			TexLoadEnd = true;
		}
	}

}
