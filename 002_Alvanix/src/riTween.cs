/*
 * Chains iTween moves on one object: the static entry points add an riTween component, start the
 * first hashtable's tween with its oncomplete redirected to iTweenNextOnFinish, and keep the rest.
 * Each finish sends the caller's oncomplete message, starts the next hashtable with the same
 * iTween function, and the component removes itself when none remain.
 */
using System;
using System.Collections;

using UnityEngine;

public class riTween : MonoBehaviour {
	public delegate void iTweenDelegater(GameObject go, Hashtable hash);

	private Hashtable[]		_hashes;
	private int				_index;
	private string			_onCompleteFunc;
	private GameObject		_onCompleteTarget;
	private iTweenDelegater	_itween;

	//==================================================
	// QUERIES
	//==================================================
	//--------------------------------------------------
	public static void Tween(iTweenDelegater tweenFunc, GameObject go, params Hashtable[] hashes) {
		riTween tween = AddTween(go, hashes);
		tweenFunc(go, tween.CreateHash(hashes[0], "iTweenNextOnFinish"));
		tween._itween = tweenFunc;
	}
	/**
	@brief	Apply move to component of the object.
	*/
	public static void MoveTo(GameObject go, params Hashtable[] hashes) {
		riTween tween = AddTween(go, hashes);
		iTween.MoveTo(go, tween.CreateHash(hashes[0], "iTweenNextOnFinish"));
		tween._itween = iTween.MoveTo;
	}
	
	/**
	@brief	Apply move by component of the object.
	*/
	public static void MoveBy(GameObject go, params Hashtable[] hashes) {
		riTween tween = AddTween(go, hashes);
		iTween.MoveBy(go, tween.CreateHash(hashes[0], "iTweenNextOnFinish"));
		tween._itween = iTween.MoveBy;
	}

	private void iTweenNextOnFinish() {
		if(_onCompleteFunc!=null) {
			// The finished hashtable's oncompletetarget, kept by CreateHash; a missing one falls
			// back to this object.
			GameObject target = _onCompleteTarget;
			if(target==null) { target = gameObject; }
			target.SendMessage(_onCompleteFunc);
		}
		// With three hashtables the finishes at _index 1 and 2 start hashes 1 and 2, and the
		// finish at 3 destroys the component; a single hashtable is never stored, so it ends after
		// one tween.
		if(_hashes!=null && _index<_hashes.Length) {
			_itween(gameObject, CreateHash(_hashes[_index++], "iTweenNextOnFinish"));
		} else {
			Destroy(this);
		}
	}

	//==================================================
	private static riTween AddTween(GameObject go, Hashtable[] hashes) {
		riTween tween = go.AddComponent<riTween>();
		if(1<hashes.Length) {
			tween._hashes = new Hashtable[hashes.Length];
			hashes.CopyTo(tween._hashes, 0);
		}
		return tween;
	}
	private Hashtable CreateHash(Hashtable hash, string oncomplete) {
		// The caller's hashtable is changed in place: its oncomplete name and target are kept in
		// _onCompleteFunc and _onCompleteTarget and replaced by the chaining callback on this object.
		object complete = hash["oncomplete"];
		_onCompleteFunc = (complete!=null) ? complete.ToString() : null;
		_onCompleteTarget = hash["oncompletetarget"] as GameObject;
		hash.Remove("oncomplete");
		hash.Add("oncomplete", oncomplete);
		hash["oncompletetarget"] = gameObject;
		
		return hash;
	}
	//==================================================
	void Awake() {
		_index = 1;
	}
	// Use this for initialization
	void Start () {
	}
	void OnDestroy () {}
	// Update is called once per frame
	void Update () {
	}
}
