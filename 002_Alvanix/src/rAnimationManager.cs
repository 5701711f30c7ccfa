using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Unity components cannot be created with new; this getter does not return a usable component
/// through Add/GetComponent.
/// </summary>
public class rAnimationManager : MonoBehaviour
{
	private static rAnimationManager _instance = null;
	public static rAnimationManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = new rAnimationManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// The registered list is not read anywhere in this class.
	/// </summary>
	private List<rIExAnime> _animeList = new List<rIExAnime>();



	private rAnimationManager()
	{
	}


	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}

	public bool Regist(rIExAnime anime)
	{
		_animeList.Add(anime);

		return true;
	}


	public bool Remove(rIExAnime anime)
	{
		return _animeList.Remove(anime);
	}


}
