/*
 * A lazily created singleton that reference-counts AppendFileLoaders by bundle name. Add stores a
 * loader with a count of 1, Get raises the count for each caller, and Release lowers it. When the
 * count reaches zero, Release disposes and destroys the loader. Each successful Add or Get needs
 * exactly one matching Release.
 */
using System.Collections.Generic;
using Alvanix.rLib;
using U = Alvanix.rLib.rUnityUtility;

/// <summary>
/// Asset bundle manager. 
/// </summary>
public class AssetBundleManager
{
    private static AssetBundleManager _instance;

    private Dictionary<string, KeyValuePair<AppendFileLoader, int>> _assetBundleDic = new Dictionary<string, KeyValuePair<AppendFileLoader, int>>();
    private AssetBundleManager()
    {
    }

    /// <summary>
    /// 唯一のインスタンスを返す
    /// </summary>
    public static AssetBundleManager I
    {
        get
        {
            if ( null == _instance )
            {
                _instance = new AssetBundleManager();
            }
            return _instance;
        }
    }

    public bool Contains( string name )
    {
        return _assetBundleDic.ContainsKey( name );
    }

    /// <summary>
    /// Get the specified name.
    /// </summary>
    /// <param name="name">Name.</param>
    public AppendFileLoader Get( string name )
    {
        if ( _assetBundleDic.ContainsKey( name ) )
        {
            var bundle = _assetBundleDic[name];
            // KeyValuePair is an immutable struct, so the entry is rebuilt with the count raised
            // by one.
            _assetBundleDic[name] = new KeyValuePair<AppendFileLoader, int>( bundle.Key, bundle.Value + 1 );
            return bundle.Key;
        }
        // An unknown name returns null and changes no count.
        return null;
    }

    /// <summary>
    /// Release the specified assetBundle.
    /// </summary>
    /// <param name="name">Name.</param>
    public bool Release( string name )
    {
        if ( _assetBundleDic.ContainsKey( name ) )
        {
            var bundle = _assetBundleDic[name];
            // At count 1 the loader is disposed, destroyed and removed. At count 3 the entry stays
            // with count 2.
            if ( bundle.Value - 1 <= 0 )
            {
                bundle.Key.Dispose();
                U.SafeDestroy( bundle.Key );
                _assetBundleDic.Remove( name );
            }
            else
            {
                _assetBundleDic[name] = new KeyValuePair<AppendFileLoader, int>( bundle.Key, bundle.Value - 1 );
            }
            return true;
        }
        // False means the name was never added or is already fully released.
        return false;
    }

    public bool Add( string name, AppendFileLoader bundle )
    {
        bool result = false;
        // A duplicate name returns false, keeps the existing loader and count, and does not store
        // the passed bundle.
        if ( !_assetBundleDic.ContainsKey( name ) )
        {
            _assetBundleDic.Add( name, new KeyValuePair<AppendFileLoader, int>( bundle, 1 ) );
            result = true;
        }
        return result;
    }
}
