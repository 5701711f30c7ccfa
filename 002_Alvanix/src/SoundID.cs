/*
 * Serializable sound entry pairing a text ID with whether the sound is background music or a sound
 * effect.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundID
{
	public enum Type
	{
		BGM,
		SE
	}

	public SoundID.Type type;

	[HideInInspector]
	public string fileName;

	[SerializeField]
	private string _ID;

	public string ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			this._ID = value;
		}
	}
}
