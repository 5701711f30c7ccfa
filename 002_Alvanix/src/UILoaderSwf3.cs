/*
 * Shows a loader animation with the top-ranked player's nickname and downloaded icon. Start fits
 * the clip and icon to the screen and requests the total ranking; if rank 1 is already there, its
 * icon download begins, otherwise a default icon shows. Update polls for rank 1 and applies the
 * name and icon once the download ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using Alvanix.rLib;
using Alvanix;
using Alvanix.CosmosGame;
public class UILoaderSwf3 : MonoBehaviour
{
	pumpkin.text.TextField jumper_name;
	
	FV2[] fv2;
	GameObject UserIcon;

	Texture icon_tex;
	bool RankingLoadEnd;
	bool TexLoadEnd;
	bool SetEnd;
	RankingData rd;
	pumpkin.display.Stage stage;
	pumpkin.display.MovieClip LoaderMc;
	
	public bool Visible{
		set{
			// Only the object is toggled and the clip's playback is left alone, and Enable false
			// keeps the overlay hidden.
			bool visible = value & Enable;
			gameObject.SetActive(visible);
		}}
	
	public bool Enable{get;set;}
	
	void Awake ()
	{
		GameManager.CreateInstance();
		//アニメーションの再生
		MovieClipBehaviour swf = transform.FindChild("MovieClip").GetComponent<MovieClipBehaviour>();
		LoaderMc = swf.movieClip;
		Enable = true;
		Visible = false;
	}
	
	void Start ()
	{
		//サイズの再計算
		MovieClipBehaviour swf = transform.FindChild("MovieClip").GetComponent<MovieClipBehaviour>();
		swf.calcOthoScale(transform.FindChild("Camera").camera);
		swf.transform.position = new Vector3(-rGraphics.I.TargetScreenSize.x / 2 * swf.transform.localScale.x,
			rGraphics.I.TargetScreenSize.y / 2 * swf.transform.localScale.y, 0.01f);

		jumper_name = (pumpkin.text.TextField)swf.movieClip.getChildByName("jumper_name");
		RankingLoadEnd = false;
		TexLoadEnd = false;
		SetEnd = false;

		fv2 = FindObjectsOfType(typeof(FV2)) as FV2[];
		
		fv2[0].GetTotalRanking();
		
		rd = fv2[0].GetTotalRankData(1);
		
		UserIcon = GameObject.Find("User_icon");
		// The icon is 88 units square and sits 96 units right of and below the clip's origin, all
		// scaled by the clip's own scale.
		UserIcon.transform.localScale = new Vector3(88 * swf.transform.localScale.x, 88 * swf.transform.localScale.y, swf.transform.localScale.z);
		UserIcon.transform.position = new Vector3((-rGraphics.I.TargetScreenSize.x / 2 + 96) * swf.transform.localScale.x,
			(rGraphics.I.TargetScreenSize.y / 2 - 96) * swf.transform.localScale.y, 0);
				
		if(rd != null)
		{
			RankingLoadEnd = true;
			StartCoroutine(connect(rd.icon_url));
		}
		else
		{
			jumper_name.text = string.Empty;
			UserIcon.renderer.material = new Material(Shader.Find("Unlit/Texture"));
			UserIcon.renderer.material.mainTexture = Resources.Load("default_icon/i05") as Texture2D;
		}
	}
	
	IEnumerator connect(string url)
	{
		TexLoadEnd = false;
		WWW www = new WWW(url);
		yield return www;
		
		// Only a successful download marks the texture ready; on error the name and icon are left
		// as they are.
		if (www.error == null)
		{
			
			icon_tex = www.texture;
			TexLoadEnd = true;
			
		}
	}

	
	void Update() {
		if(fv2 == null)	return;
		if(!SetEnd)
		{
			if(!RankingLoadEnd)
			{
				rd = fv2[0].GetTotalRankData(1);
				if(rd != null)
				{
					RankingLoadEnd = true;
					StartCoroutine(connect(rd.icon_url));
				}
			}
			
			if(TexLoadEnd)
			{
				// rd is non-null here, because TexLoadEnd only becomes true after a download
				// started from a non-null rd.
				jumper_name.text = rd.nickname;
				UserIcon.renderer.material.mainTexture = icon_tex;
				SetEnd = true;
			}
		}
	}
}
