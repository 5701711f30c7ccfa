using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvanix.rLib;

/// <summary>
/// 拡張ファイル管理クラス
/// </summary>
public class AppendFileManager : MonoBehaviour
{
    public enum LoadResult
    {
        Download,       //ダウンロードする
        UseOldVersion,  //通信エラーのため前回バージョンを使用する
        Unavailable,    //ファイルが存在しない（通信エラー）
    }

    public enum eState
    {
        Idle,
        VersionCheck,
        Download,
    }
    public eState State { get; protected set; }

    private List<KeyValuePair<string, KeyValuePair<int, rFile>>> _fileList = new List<KeyValuePair<string, KeyValuePair<int, rFile>>>();

    /// <summary>
    /// ダウンロード済みか
    /// </summary>
    public bool IsReady { get; protected set; }
	/// <summary>
	/// ダウンロード中か
	/// </summary>
    public bool IsLoading { get; protected set; }

    /// <summary>
    /// ダウンロード状態（強制的にダウンロードも含む）
    /// </summary>
    public float Progress { get; protected set; }
	/// <summary>
	/// エラー状態
	/// </summary>
	public bool IsError { get; protected set; }

    public string GetLocalCacheURL( string file )
    {
        return rFile.ConvertURL( Application.temporaryCachePath + "/" + file );
    }
    public string GetLocalCacheSavePath( string file )
    {
        return Application.temporaryCachePath + "/" + file;
    }

    private bool IsInsideLocalCache( string file )
    {
        try
        {
            var basePath = Path.GetFullPath( Application.temporaryCachePath ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath( GetLocalCacheSavePath( file ) );
            return fullPath.StartsWith( basePath, StringComparison.Ordinal ) && fullPath.Length > basePath.Length;
        }
        catch ( ArgumentException )
        {
            return false;
        }
    }

    /// <summary>
    /// repeat more until all files have already ready.
    /// </summary>
    /// <param name="version">Version.</param>
    public LoadResult Load( string version )
    {
        if ( IsLoading )
        {
            return LoadResult.Download;
        }

        if ( version == null )
        {
            version = "0";
        }

        if ( MirarixApplication.AppendAssetBundleList.Any( fname => !File.Exists( GetLocalCacheSavePath( fname ) ) ) 
            || MirarixApplication.AppendMovieList.Any( fname => !File.Exists( GetLocalCacheSavePath( fname ) ) ) )
        {
            //ファイルが削除されている
            Caching.CleanCache();
            foreach ( var fname in MirarixApplication.AppendAssetBundleList.Where( fname => !File.Exists( GetLocalCacheSavePath( fname ) ) ) )
            {
                GameManager.I.GameData.System.SetAppendFileVersion( fname, 0 );
            }
            foreach ( var fname in MirarixApplication.AppendMovieList.Where( fname => !File.Exists( GetLocalCacheSavePath( fname ) ) ) )
            {
                GameManager.I.GameData.System.SetAppendFileVersion( fname, 0 );
            }
            version = "0";
        }

        if ( Application.internetReachability == NetworkReachability.NotReachable )
        {
            if ( version == "0" )
            {
                return LoadResult.Unavailable;
            }
            // The cached files are used as they are, so they are ready now.
            IsReady = true;
    		return LoadResult.UseOldVersion;
        }

        IsLoading = true;
        IsReady = false;
        IsError = false;
        Progress = 0f;
        State = eState.VersionCheck;

        rUnityUtility.StartCoroutine<string>( LoadProc, version );

        return LoadResult.Download;
    }

	public void StopLoad()
	{
		rUnityUtility.StopCoroutine<string>( LoadProc );
		IsLoading = false;
	}

	/// <summary>
	/// Loads the proc.
	/// </summary>
	/// <returns>The proc.</returns>
	/// <param name="version">Version.</param>
	private IEnumerator LoadProc( string version )
	{
        int retryCnt = 0;
        while ( true )
        {
            retryCnt++;
            if (5 < retryCnt)   //5回失敗したら。
            {
                IsError = true;
                break;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                IsError = true;
                break;
            }
            MirarixApplication.AppendFileEnv env = MirarixApplication.AppendFileEnv.android;
    #if UNITY_EDITOR
            env = MirarixApplication.AppendFileEnv.development;
    #elif UNITY_ANDROID
            env = MirarixApplication.AppendFileEnv.android;
    #elif UNITY_IPHONE
            env = MirarixApplication.AppendFileEnv.ios;
    #endif
            var requestURL = string.Format( MirarixApplication.AppendVersionRequestURL, env, version );
			var request = new WWW( requestURL );
            yield return request;
            if (request.error != null)
            {//エラーなら再度トライ
                continue;
            }

			State = eState.Download;
			var jr = new UniShare.Json.JsonReader( request.text );
		    Dictionary<string, object> dic = null;
		    try { dic = jr.Deserialize() as Dictionary<string, object>; } catch ( Exception ) { }
		    if (dic == null)
		    {//不正な応答なら再度トライ
		        continue;
		    }
			if (dic.ContainsKey("err")) break;

			var date = "&date=" + DateTime.Now.ToString("yyyyMMdd");
		    if (dic.ContainsKey("files"))
		    {
				var files = dic["files"] as Dictionary<string, object>[];
				if (files != null && 0 < files.Length)
				{
					var sizes = new long[ files.Length ];
					var totalSize = 0L;
					for (var i = 0; i < files.Length; ++i)
					{
						var file = files[i];
		                if (file != null && file.ContainsKey("url") && file.ContainsKey("size"))
		                {
							sizes[i] = Convert.ToInt64(file["size"]);
							totalSize += sizes[i];
						}
					}
					float progress = 0;
					var retry = false;
					for (var i = 0; i < files.Length; ++i)
					{
						var file = files[i];
		                if (file != null && file.ContainsKey("url") && file.ContainsKey("size"))
		                {
							var url = (file["url"] as string) + date;
							
							//ファイル名を切り出す
							int start = url.LastIndexOf('/') + 1;
							var fname = url.Substring( start, url.IndexOf('?') - start );

							var afile = Load(url, GameManager.I.GameData.System.GetAppendFileVersion( fname ));
							while(!afile.IsReady)
							{
								if (afile.IsError)
								{
									break;
								}
								Progress = progress + afile.Progress * sizes[i] / totalSize;
								yield return new WaitForSeconds(0.5f);
							}
							if (afile.IsError)
							{
								retry = true;
								break;
							}
							progress += ((float)sizes[i]) / ((float)totalSize);
						}
					}
					if (retry)
					{//エラーなら再度トライ
						continue;
					}
					yield return 0;
					if (dic.ContainsKey("version"))
					{
						GameManager.I.GameData.System.AppendFileVersion = dic["version"].ToString();
					}
				}
			}
			break;
		}
		IsLoading = false;
        IsReady = true;
        State = eState.Idle;
	}

    public AppendFile Load( string path, int version )
    {
		var file = new rFile();
		var srcpath = path;
		//ファイル名を切り出す
		int start = srcpath.LastIndexOf('/') + 1;
		var fname = srcpath.Substring( start, srcpath.IndexOf('?') - start );
		file.Open( srcpath );
        file.ReadAll();

		_fileList.Add(new KeyValuePair<string, KeyValuePair<int, rFile>>( fname, new KeyValuePair<int, rFile>( version, file ) ));

        return new AppendFile( file );
    }

    public AppendFileLoader GetAssetBundle(string file)
    {
        var loader = gameObject.AddComponent<AppendFileLoader>();
        loader.parentAssetBundle = file;
        loader.loadFile = null;
        loader.type = typeof(UnityEngine.Object);
        return loader;
    }

    public AppendFileLoader GetFile<T>(string parent, string file) where T : UnityEngine.Object
    {
        var loader = gameObject.AddComponent<AppendFileLoader>();
        loader.parentAssetBundle = parent;
        loader.loadFile = file;
        loader.type = typeof( T );
        return loader;
    }

    public void Release( AppendFileLoader loader )
    {
        rUnityUtility.SafeDestroy( loader );
    }

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {
        rUnityUtility.StopCoroutine<string>( LoadProc );
    }

    // Update is called once per frame
    void Update()
    {
        int i = 0;
        while ( i < _fileList.Count )
        {
            var item = _fileList[i];
            if ( item.Value.Value.IsReady )
            {
                if ( !item.Value.Value.Error && IsInsideLocalCache( item.Key ) )
                {
                    File.WriteAllBytes( GetLocalCacheSavePath( item.Key ), item.Value.Value.Bytes );
                    GameManager.I.GameData.System.SetAppendFileVersion( item.Key, item.Value.Key + 1 );
                }
                _fileList.RemoveAt( i );
            }
            else if ( item.Value.Value.Error )
            {
                _fileList.RemoveAt( i );
            }
            else
            {
                ++i;
            }
        }
    }

    void LateUpdate()
    {
    }

    void OnGUI()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause( bool pause )
    {
    }

    void OnApplicationFocus( bool pause )
    {
    }
}
