/*
 * Singleton component that plays BGM and sound effects, holding one current BGM and master volumes
 * for BGM, SE and voice. The load methods build the sound at once when the file is ready.
 * Otherwise they start reading and queue the request, and Update polls the queue every frame,
 * loading and optionally playing each entry once its file is ready. Sounds built without a source
 * take DefaultAudioSource, so it should be set before loading.
 */
using System.Collections.Generic;

using UnityEngine;
using System;

namespace Alvanix.rLib
{
	public class rSoundManager : MonoBehaviour
	{
		public static rSoundManager I { get; private set; }

		rISound _currentBgm = null;
		List<LoadData> _loadList = new List<LoadData>();
		float _masterVolumeBgm   = 1.0f;
		float _masterVolumeSE    = 1.0f;
		float _masterVolumeVoice = 1.0f;

		public static void CreateInstance(GameObject go)
		{
			if(I == null)
			{
				// Only the first call adds a component; later calls keep the existing instance.
				I = go.AddComponent<rSoundManager>();
			}
		}
		
		public static void DestroyInstance()
		{
			if(I != null)
			{
				// Dispose is empty and the component is not destroyed; only the static reference
				// is cleared.
				I.Dispose();
				I = null;
			}
		}
		
		rSoundManager()
		{}
		
		public float MasterVolumeBgm
		{
			get { return _masterVolumeBgm; }
			set
			{
				_masterVolumeBgm = value;
				if(_currentBgm != null)
				{
					// Only the current BGM follows master volume changes; SE volume is read once,
					// at load time.
					_currentBgm.Volume = _masterVolumeBgm;
				}
			}
		}

		public float MasterVolumeSE
		{
			get { return _masterVolumeSE; }
			set { _masterVolumeSE = value; }
		}

		public float MasterVolumeVoice
		{
			get { return _masterVolumeVoice; }
			set { _masterVolumeVoice = value; }
		}

		public rISound CurrentBgm
		{
			get { return _currentBgm; }
		}

		public rAudioSource DefaultAudioSource { get; set; }
		
		public void Dispose()
		{
		}
		
		public rSeSound LoadSE(rIFile file, bool play)
		{
			rSeSound snd = new rSeSound();
			if(file.IsReady)
			{
				snd.LoadSync(file);
				if(play)
				{
					Play(snd, false);
				}
			}
			else
			{
				file.ReadAll();
				_loadList.Add(new LoadData(snd, file, play, false));
			}
			return snd;
		}
		
		public rBgmSound LoadBGM(rIFile file, bool play)
		{
			rBgmSound snd = new rBgmSound();
			if(file.IsReady)
			{
				snd.LoadSync(file);
				if(play)
				{
					Play(snd, false);
				}
			}
			else
			{
				file.ReadAll();
				_loadList.Add(new LoadData(snd, file, play, false));
			}
			return snd;
		}

		public rSeSound LoadAndPlaySE(rIFile file, bool force)
		{
            // A file that is already in error yields null, and nothing is queued.
            if(file.Error)
            {
                return null;
            }

			rSeSound snd = new rSeSound();
			if(file.IsReady)
			{
				snd.LoadSync(file);
				Play(snd, force);
			}
			else
			{
				file.ReadAll();
				_loadList.Add(new LoadData(snd, file, true, force));
			}
			return snd;
		}
		
		public rBgmSound LoadAndPlayBGM(rIFile file, bool force)
		{
            if(file.Error)
            {
                return null;
            }
			rBgmSound snd = new rBgmSound();
			if(file.IsReady)
			{
				snd.LoadSync(file);
				Play(snd, force);
			}
			else
			{
				file.ReadAll();
				_loadList.Add(new LoadData(snd, file, true, force));
			}
			return snd;
		}

		public void Unload(rISound snd)
		{
			if(snd != null)
			{
				snd.Dispose();
			}
		}
		
		public void Play(rISound snd, bool force)
		{
			if(snd.Type == SoundType.BGM)
			{
				// The same BGM is not restarted unless forced; any other BGM first stops the
				// current track and then plays.
				if(force || _currentBgm != snd)
				{
					if(_currentBgm != null)
					{
						_currentBgm.Stop();
					}
					snd.Play();
					_currentBgm = snd;
				}
			}else{
				// A sound effect that is still playing is skipped unless forced, in which case
				// Play starts it over.
				if(force || !snd.IsPlaying)
				{
					snd.Play();
				}
			}
		}
		
		public void Stop(rISound snd)
		{
			if(snd == null)
			{
				return;
			}
			if(snd.Type == SoundType.BGM)
			{
				if(_currentBgm == snd)
				{
					snd.Stop();
					_currentBgm = null;
				}
			}
			else{
				snd.Stop();
			}
		}

		public void Pause(rISound snd)
		{
			if(snd == null)
			{
				return;
			}
			if(snd.Type == SoundType.BGM)
			{
				if(_currentBgm == snd)
				{
					(snd as rBgmSound).Pause();
				}
			}
			else{
				// Sound effects have no pause here: Pause stops them, and Resume plays them again.
				snd.Stop();
			}	
		}
		
		public void Resume(rISound snd)
		{
			if(snd == null)
			{
				return;
			}
			if(snd.Type == SoundType.BGM)
			{
				if(_currentBgm == snd)
				{
					(snd as rBgmSound).Resume();
				}
			}
			else{
				snd.Play();
			}	
		}

		public bool IsPlayBGM(rISound snd)
		{
			return _currentBgm == snd;
		}

		public void Update()
		{
			Update(Time.deltaTime);
		}
		public void Update(float delta)
		{
			// The index advances only when an entry stays, because RemoveAt shifts the next entry
			// into slot i.
			for(int i=0; i < _loadList.Count;)
			{
				LoadData data = _loadList[i];
				if(data.file.IsReady)
				{
					data.sound.LoadSync(data.file);
					if(data.isPlay)
					{
						Play(data.sound, data.isForce);
					}
					_loadList.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		public void PlaySE(AudioClip clip, Vector3 pos)
		{
			if(clip)
			{
				// Unity creates a temporary object at pos for the clip, independent of the sound
				// objects above.
				AudioSource.PlayClipAtPoint(clip, pos, _masterVolumeSE);
			}
		}

		struct LoadData
		{
			public rISound sound;
			public rIFile file;
			public bool isPlay;
			public bool isForce;
			
			public LoadData(rISound snd, rIFile file, bool play, bool force)
			{
				this.sound  = snd;
				this.file   = file;
				this.isPlay = play;
				this.isForce= force;
			}
		}
	}
}
