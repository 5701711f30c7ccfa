/*
 * Loads either a whole asset bundle from the local cache or a single asset out of a bundle, and
 * shares each bundle between loaders through AssetBundleManager. A loader without loadFile reads
 * the cached bundle itself. A loader with loadFile finds or creates a bundle-only loader for
 * parentAssetBundle, waits for its IsReady, takes its AssetBundle and then loads the asset
 * asynchronously. IsReady becomes true when the Start coroutine ends, with IsError and ErrorMsg
 * copied from the parent or from the bundle read. Dispose releases the registration and unloads
 * the bundle, and OnDestroy calls it.
 */
using UnityEngine;
using System.Collections;
using Alvanix.rLib;
using System;

public class AppendFileLoader : MonoBehaviour, IDisposable {
	public string parentAssetBundle;
	public string loadFile;
	public bool isInstantiate;
	public Type type;
	public event Func<AppendFileLoader, bool> OnCompleteLoad;
	public AppendFileLoader ParentLoader { get; protected set; }
	
	public bool IsReady { get; protected set; }
	public float Progress {
		get {
			if (ParentLoader) {
				// With a parent, the asset request and the parent each count for half; for
				// example, a request at 0.4 and a parent at 1.0 give 0.2 + 0.5 = 0.7.
				return (_request != null ? _request.progress : 0.0f) / 2.0f + ParentLoader.Progress / 2.0f;
			}
			else {
				return _assetBundleFile != null ? _assetBundleFile.Progress : 0.0f;
			}
		}
	}
	public bool IsError { get; protected set; }
	public string ErrorMsg { get; protected set; }

	public AssetBundle AssetBundle { get; set; }
	public UnityEngine.Object File {
		get { return _loadedAsset; }
	}

	public void Dispose() {
		_request = null;
		if (ParentLoader) {
			// Start releases the parent entry and clears ParentLoader once loading ends, so this
			// release only happens when the loader is disposed while it is still waiting or
			// loading.
			AssetBundleManager.I.Release(ParentLoader.parentAssetBundle);
			ParentLoader = null;
		}
		else if (_registed) {
			_registed = false;
			AssetBundleManager.I.Release(parentAssetBundle);
		}
		if (_loadedAssetBundle) {
			// Only the loader that read the bundle holds _loadedAssetBundle. Loaders that borrow
			// the bundle through AssetBundle never unload it. Unload(false) leaves assets already
			// loaded from the bundle alive.
			_loadedAssetBundle.Unload(false);
			_loadedAssetBundle = null;
		}
		if (_assetBundleFile != null) {
			_assetBundleFile.Dispose();
			_assetBundleFile = null;
		}
	}

	private rFile _assetBundleFile;
	private AssetBundleRequest _request;
	private AssetBundle _loadedAssetBundle;
	private UnityEngine.Object _loadedAsset;
	private bool _created;
	private bool _registed;

	void Awake() {
	}

	IEnumerator Start() {
		AppendFileLoader parent = null;
		if (!AssetBundleManager.I.Contains(parentAssetBundle)) {
			if (!string.IsNullOrEmpty(loadFile)) {
				//親を生成する
				parent = gameObject.AddComponent<AppendFileLoader>();
				parent.parentAssetBundle = parentAssetBundle;
				parent.loadFile = null;
				parent.type = typeof(UnityEngine.Object);
				parent._created = true;
				AssetBundleManager.I.Add(parentAssetBundle, parent);
			}
			else {
				AssetBundleManager.I.Add(parentAssetBundle, this);
				// _registed tells Dispose that this loader owns the manager entry and must release
				// it.
				_registed = true;
			}
		}
		else if (!_created) {
			parent = AssetBundleManager.I.Get(parentAssetBundle);
		}

		ParentLoader = parent;
		if (parent) {
			//親読み込み待機
			while (!parent.IsReady) {
				yield return 0;
			}

			IsError = parent.IsError;
			ErrorMsg = "Parent error: " + parent.ErrorMsg;
			if (!IsError) {
				AssetBundle = parent.AssetBundle;
			}
		}
		// A bundle-only request whose bundle is already registered just reuses the parent's bundle
		// and reads nothing itself.
		if (parent && (string.IsNullOrEmpty(loadFile))) {
			IsReady = true;
			yield break;
		}

		bool destroy = false;
		if (!IsError) {
			if (string.IsNullOrEmpty(loadFile)) {
				_assetBundleFile = new rFile();
				_assetBundleFile.OpenCache(GameManager.I.AppendFileManager.GetLocalCacheURL(parentAssetBundle), GameManager.I.GameData.System.GetAppendFileVersion(parentAssetBundle));
				_assetBundleFile.ReadAll();
				while (!_assetBundleFile.IsReady) {
					yield return 0;
				}
				IsError = _assetBundleFile.Error;
				ErrorMsg = _assetBundleFile.ErrorMsg;
				if (!IsError) {
					AssetBundle = _loadedAssetBundle = _assetBundleFile.AssetBundle;
				}
			}
			else {
				_request = AssetBundle.LoadAsync(loadFile, type != null ? type : typeof(UnityEngine.Object));
				yield return _request;
				// Instantiating marks the loader for destruction, but a subscribed OnCompleteLoad
				// replaces that flag with its return value. With several handlers, the last
				// handler's result decides.
				if (isInstantiate) {
					Instantiate(_request.asset);
					destroy = true;
				}
				_loadedAsset = _request.asset;
				if (OnCompleteLoad != null) {
					destroy = OnCompleteLoad(this);
				}
				
				_request = null;
			}
		}

		// This runs whether the load succeeded or failed, so the parent entry is released exactly
		// once here.
		if (ParentLoader) {
			AssetBundleManager.I.Release(ParentLoader.parentAssetBundle);
			ParentLoader = null;
		}

		if (destroy) {
			rUnityUtility.SafeDestroy(this);
		}
		IsReady = true;
	}

	void OnDestroy() {
		Dispose();
	}

	void Update() {
		
	}

	void FixedUpdate() {
		
	}

	void LateUpdate() {
		
	}

	/// <summary>
	/// アプリケーション終了<モバイル機器のみ> 
	/// </summary>
	void OnApplicationQuit() {

	}

	/// <summary>
	/// アプリケーション一時停止<モバイル機器のみ> 
	/// </summary>
	/// <param name="pause">一時停止フラグ</param>
	void OnApplicationPause(bool pause) {

	}

	/// <summary>
	/// アプリケーションの現在のインスタンスにフォーカスしているかどうか<モバイル機器のみ> 
	/// </summary>
	/// <param name="pause">true の場合は、アプリケーションのウィンドウにポイントされている入力イベントを受け取ります</param>
	void OnApplicationFocus(bool pause) {

	}

}
