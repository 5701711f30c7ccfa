/*
 * Wraps one AudioClip for background music. The clip comes from Resources, from a file object or
 * from raw float sample bytes, and each load resets the volume to the sound manager's BGM master
 * volume. Play adds an AudioSource component, on first use, to the GameObject of the rAudioSource
 * it was given, and Dispose destroys that component. Stop, Pause and Resume do nothing until Play
 * has created it.
 */
using System;

using UnityEngine;

namespace Alvanix.rLib
{
	public class rBgmSound : IDisposable, rISound
	{
		[SerializeField] AudioClip _clip;
		AudioSource _audioSource = null;
		float _volume = 1.0f;
		
		public SoundType Type { get; protected set; }
		public bool IsReady { get; protected set; }
		public bool Loop { get; set; }
		public rAudioSource AudioSource { get; set; }
		public AudioClip Clip { get{ return _clip; } set{ _clip = value; } }
		/// <summary>
		/// Unity's object bool test makes this false both before Play and after the component is
		/// destroyed.
		/// </summary>
		public bool IsPlaying { get{ return _audioSource ? _audioSource.isPlaying : false; } }

		public float Volume
		{
			get { return _volume; }
			set
			{
				_volume = value;
				// Before Play there is no component yet; Play applies the stored _volume when it
				// creates one.
				if(_audioSource)
				{
					_audioSource.volume = value;
				}
			}
		}

		public rBgmSound(rAudioSource source)
		{
			Type        = SoundType.BGM;
			AudioSource = source;
		}

		/// <summary>
		/// Chains to the source constructor, so a null source stays null: no default is taken, and
		/// Play does nothing until AudioSource is set.
		/// </summary>
		public rBgmSound(string name, rAudioSource source = null) : this(source)
		{
			LoadSync(name);
		}

		public rBgmSound(rDataBuffer data, rAudioSource source = null) : this(source)
		{
			LoadSync(data);
		}

		/// <summary>
		/// Only this constructor falls back to the manager's default source, so rSoundManager.I
		/// must exist before it runs.
		/// </summary>
		public rBgmSound()
		{
			Type = SoundType.BGM;
			if(AudioSource == null)
			{
				AudioSource = rSoundManager.I.DefaultAudioSource;
			}
		}
		
		public void Dispose()
		{
			rUnityUtility.SafeDestroy<AudioSource>(ref _audioSource);
		}
		
		public void LoadSync(string name)
		{
			_clip = Resources.Load(name) as AudioClip;
			Volume = rSoundManager.I.MasterVolumeBgm;
			IsReady = true;
		}
		
		public void LoadSync(rDataBuffer data)
		{
			// AudioClip のデータはLengthSamples 当たりの Channels 分の長さを持っていないといけない
			float[] samples = ConvertByteToFloat(data.bytes);
			if(_clip == null)
			{
				// Mono, 44100 Hz, not streamed, with one float per sample, so 88200 floats make
				// two seconds.
				_clip = AudioClip.Create(GetType().Name, samples.Length, 1, 44100, false, false);
			}
			_clip.SetData(samples, 0);
			Volume = rSoundManager.I.MasterVolumeBgm;
			IsReady = true;
		}

		public void LoadSync(rIFile file)
		{
			_clip = file.AudioClip;
			Volume = rSoundManager.I.MasterVolumeBgm;
			IsReady = true;
		}

		public void Unload()
		{
		}
		
		public void Play()
		{
			if(AudioSource != null)
			{
				if(!_audioSource)
				{
					_audioSource = AudioSource.CreateAudioSource();
				}

				_audioSource.clip = _clip;
				_audioSource.loop = Loop;
				_audioSource.volume = _volume;
				_audioSource.Play();
			}
		}
		
		public void Stop()
		{
			if(_audioSource)
			{
				_audioSource.Stop();
			}
		}
		

		public void Pause()
		{
			if(_audioSource)
			{
				_audioSource.Pause();
			}
			
		}
		
		public void Resume()
		{
			if(_audioSource)
			{
				_audioSource.Play();
				
			}
		}
		
		
		/// <summary>
		/// リトルエンディアン byte 配列を、float に変換する
		/// </summary>
		float[] ConvertByteToFloat(byte[] bytes)
		{
			// Unity 上の AudioClipは音声波形データを、float で保持する。
			// raw データが 16bit singed の場合は、それを 32bit float に変換するのに、
			// 「-32768 〜 32767」 のデータを「-1.0f 〜 1.0f」に
			// 変換する必要がある
			// singedを前提にしているので、最初から float で入っているのが前提
			float[] floatArr = new float[bytes.Length / 4];
			// Reads each 4 bytes as a little-endian float; on a big-endian CPU the bytes are
			// reversed in place.
			for (int i = 0; i < floatArr.Length; i++) 
			{
				if (!BitConverter.IsLittleEndian) 
				{
					Array.Reverse(bytes, i * 4, 4);
				}
				floatArr[i] = BitConverter.ToSingle(bytes, i * 4);
			}
			
			// Bytes past the last full group of four are ignored; for example, 10 bytes give 2
			// floats.
			return floatArr;
		}
	}
}
