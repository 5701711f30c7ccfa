using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Updates the registered rIExAnime every frame; Instance puts the manager on its own GameObject.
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
				_instance = new GameObject("rAnimationManager").AddComponent<rAnimationManager>();
			}

			return _instance;
		}
	}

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
		foreach (rIExAnime anime in _animeList.ToArray())
		{
			anime.UpdateAnime();
		}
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
