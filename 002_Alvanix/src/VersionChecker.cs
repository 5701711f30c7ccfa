/*
 * Checks whether a newer app version exists: Check sets IsBusy, starts a coroutine on the given
 * MonoBehaviour that downloads version.json, parses it and compares its version with
 * MirarixApplication.Version, then clears IsBusy. Callers poll IsBusy and then read Result and the
 * JSON values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniShare.Json;
using Alvanix.rLib;

public class VersionChecker
{
	public enum eResult
	{
		OK = 0,			// 最新
		Old,			// 古い
		Error,			// エラー
	}
	
	public eResult Result { get; protected set; }
	public bool IsBusy { get; protected set; }
	
	/// <summary>
	/// The timestamp and random number make each request URL distinct.
	/// </summary>
	private static string VersionJsonURL { get { return MirarixApplication.AppendFileServerURL + "version.json?t=" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "." + rRandom.sCommon.NextFloat(); } }
	
	
	private Dictionary<string, object>	_json;
	
	
	
	public void Check(MonoBehaviour user)
	{
		// 通信中
		IsBusy = true;
		Result = eResult.OK;
		// バージョンファイルをダウンロード
		rUnityUtility.StartCoroutine(user, this.Check());
	}
	
	public T GetValue<T>(string key) where T : class
	{
		// Usable only after a successful check; before that or after a failed parse _json is null.
		if (_json.ContainsKey(key)) return _json[key] as T;
		return null;
	}
	
	public bool GetLongValue(string key, ref long value)
	{
		if (!_json.ContainsKey(key)) return false;
		// Expects the value as a string; a missing string gives null and a non-numeric one makes
		// long.Parse throw.
		value = long.Parse(_json[key] as string);
		return true;
	}
	
	
	private IEnumerator Check()
	{
		// バージョンファイルをダウンロード
		var www = new WWW(VersionJsonURL);
		yield return www;
		
		// エラーが起きたら通信失敗
		if (www.error != null)
		{
			// エラー
			Result = eResult.Error;
			// 通信終了
			IsBusy = false;
			yield break;
		}
		
		// ダウンロードしたファイルをjsonデータに変換
		try
		{
			_json = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
		}
		catch (System.Exception)
		{
			_json = null;
		}
		// JSONオブジェクトでなければエラー
		if (_json == null)
		{
			Result = eResult.Error;
			IsBusy = false;
			yield break;
		}
		// バージョンコード比較
		float appVer = 0.0f, serverVer = 0.0f;
		// A failed parse leaves 0, so a missing or non-numeric server version never yields Old;
		// equal versions stay OK.
		float.TryParse(GetValue<string>("version"), out serverVer);
		float.TryParse(MirarixApplication.Version, out appVer);
		if (appVer < serverVer)
		{
			// 古い
			Result = eResult.Old;
		}
		// 通信終了
		IsBusy = false;
	}
}
