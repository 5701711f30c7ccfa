/*
 * Base for scenes driven through rIScene: the default members just return true, Load keeps the
 * data, and Unity's Start waits until any level load finishes before calling LoadProcess, but only
 * if Load ran first with non-null data.
 */
using UnityEngine;
using Alvanix.rLib;
using System.Collections;

public abstract class UnityScene : MonoBehaviour , rIScene
{
	protected object _data;			// シーンのデータ
	
	public virtual void Awake(){
		
	}
	
	public virtual bool UpdateScene(float delta){
		return true;
	}
	
	public virtual bool Load( object data ){
		_data = data;
		return true;
	}
	
	public virtual bool Unload(){
		// Destroys only this component, not its GameObject.
		Destroy(this);
		return true;
	}
	
	public virtual bool Pause(){
		return true;
	}
	
	public virtual bool Restart(){
		return true;
	}
	
	public virtual object Backup(){
		return null;
	}
	
	protected abstract void LoadProcess();
	
	IEnumerator Start(){
		if( _data != null ) {
			while( Application.isLoadingLevel ) {
				yield return 0;
			}
			
			LoadProcess();
		}
	}
}
