/*
 * Component whose GameObject hosts the AudioSource components that sounds create; when destroyed,
 * it clears itself as the sound manager's default source.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	public class rAudioSource : MonoBehaviour
	{
		public rAudioSource() : base()
		{
		}

		public AudioSource CreateAudioSource()
		{
			return base.gameObject.AddComponent<AudioSource>();
		}
		
		void Awake()
		{
		}
		
		void Start ()
		{
		}

		void OnDestroy()
		{
			if(rSoundManager.I.DefaultAudioSource == this)
			{
				rSoundManager.I.DefaultAudioSource = null;
			}

		}
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
