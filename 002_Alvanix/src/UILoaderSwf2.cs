/*
 * Shows a loader animation, hides the message clips for whichever language the system does not
 * use, then fits the animation to the overlay's camera. Visible toggles the object and playback
 * only when the value changes.
 */
using UnityEngine;
using System;
using Pathfinding.Serialization.JsonFx;
using Alvanix.rLib;
using Alvanix;
using Alvanix.CosmosGame;

public class UILoaderSwf2 : MonoBehaviour
{
	pumpkin.display.Stage stage;
	pumpkin.display.MovieClip LoaderMc;
	
	public string[] jp_message = new string[1];
	public string[] en_message = new string[1];
	
	public bool Visible{
		set{
			// Repeat calls with the same value do nothing, and LoaderMc stays null until Start, so
			// showing earlier only activates the object.
			if(_visible != value){
				gameObject.SetActive(value);
				if(LoaderMc != null){
					if(value){
						LoaderMc.play();
					}else{
						LoaderMc.stop();
					}
				}
				_visible = value;
			}
		}
	}
	bool _visible;
	
	void Awake ()
	{
		GameManager.CreateInstance();
	}
	void Start ()
	{
		//アニメーションの再生
		MovieClipBehaviour swf = transform.FindChild("MovieClip").GetComponent<MovieClipBehaviour>();
		LoaderMc = swf.movieClip;
		
		// Every language but Japanese counts as English: Japanese hides the en_message clips, and
		// anything else hides the jp_message clips.
		bool japanese = Application.systemLanguage.ToString().Equals("Japanese");
		if( japanese ){
			for( int i =0; i<en_message.Length; ++i ){
				pumpkin.display.MovieClip en = (pumpkin.display.MovieClip)LoaderMc.getChildByName(en_message[i]);
				en.visible = false;
			}
		}
		else{
			for( int i =0; i<jp_message.Length; ++i ){
				pumpkin.display.MovieClip jp = (pumpkin.display.MovieClip)LoaderMc.getChildByName(jp_message[i]);
				jp.visible = false;
			}
		}
		//サイズの再計算
		swf.calcOthoScale(transform.FindChild("Camera").camera);
		swf.transform.position = new Vector3(-rGraphics.I.TargetScreenSize.x / 2 * swf.transform.localScale.x,
			rGraphics.I.TargetScreenSize.y / 2 * swf.transform.localScale.y);
	}
}
