/*
 * Logs the movie path each time the MobileMovieTexture on the same object reports it has finished.
 */
using UnityEngine;


[RequireComponent(typeof(MobileMovieTexture))]
public class TestMobileTexture : MonoBehaviour
{
	MobileMovieTexture m_movieTexture = null;
	
	void Awake()
	{
		m_movieTexture = GetComponent<MobileMovieTexture>();
		m_movieTexture.onFinished += OnFinished;
	}
	
	
	void OnFinished(MobileMovieTexture sender)
	{
		Debug.Log(sender.Path + " has finished ");
	}
	
	
	void OnGUI()
	{
	}
}
