/*
 * Lazy singleton: the first read of instance, or a call to CreateInstance, builds a "TitleManager"
 * GameObject that survives scene loads, adds this component and calls Initialize.
 */
using UnityEngine;

/// <summary>
/// タイトル管理(シングルトン)
/// </summary>
public class TitleManager : MonoBehaviour
{
	private static TitleManager _instance;
	
	private TitleManager()
	{
	}
	
	private void Initialize()
	{
	}
	
	public static TitleManager instance
	{
		get
		{
			if (_instance == null)
			{
				CreateInstance();
			}
			return _instance;
		}
	}
	
	~TitleManager()
	{
	}
	
	public static void CreateInstance()
	{
		// Once an instance exists, further calls do nothing.
		if (_instance == null)
		{
			print("New TitleManager Instance");
			GameObject go = new GameObject("TitleManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<TitleManager>();
			_instance.Initialize();
		}
	}
}
