/*
 * Shows a loader animation, playing it only while visible and stopping it while hidden. Awake
 * takes the clip and starts hidden, and Start fits it to the overlay's camera.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using Alvanix.rLib;
using Alvanix;
using Alvanix.CosmosGame;

public class UILoaderSwf : MonoBehaviour
{
	pumpkin.display.Stage stage;
	pumpkin.display.MovieClip LoaderMc;
	
	public bool Visible{
		set{
			// Enable acts as a veto: with Enable false, setting Visible true still deactivates the
			// object and stops the clip.
			bool visible = value & Enable;
			gameObject.SetActive(visible);
			if(visible)
			{
				LoaderMc.play();
			}
			else
			{
				LoaderMc.stop();
			}
		}
	}
	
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
			rGraphics.I.TargetScreenSize.y / 2 * swf.transform.localScale.y, 0);
		
	}

	
}
