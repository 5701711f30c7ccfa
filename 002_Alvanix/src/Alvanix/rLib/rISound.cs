/*
 * Sound kinds for music, effects and voice, and a disposable sound contract covering play, stop,
 * unload, loop and volume settings, and synchronous loading of its clip from an rIFile.
 */
using System;
using UnityEngine;

namespace Alvanix.rLib
{
	public enum SoundType
	{
		BGM,
		SE,
		Voice,
	}

	/// <summary>
	/// サウンド
	/// </summary>
	public interface rISound : IDisposable
	{
		SoundType Type { get; }
		bool IsReady { get; }
		bool IsPlaying { get; }
		bool Loop { get; set; }
		float Volume { get; set; }
		AudioClip Clip { get; set; }
		rAudioSource AudioSource { get; set; }
		void Play();
		void Stop();
		void Unload();
		void LoadSync(rIFile file);
	}
}
