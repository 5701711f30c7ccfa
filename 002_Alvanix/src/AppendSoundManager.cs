/*
 * Fetches loaders for clips inside the "SE.unity3d" and "BGM.unity3d" bundles through the
 * AppendFileManager. It also starts self-loading AppendSound components and turns loaded clips
 * into sounds for rSoundManager. Stop, pause and resume all act on whatever rSoundManager reports
 * as its current BGM.
 */
using UnityEngine;
using Alvanix.rLib;

public class AppendSoundManager : MonoBehaviour
{
    public AppendFileLoader LoadSE( string file )
    {
        return GameManager.I.AppendFileManager.GetFile<AudioClip>( "SE.unity3d", file );
    }

    public AppendFileLoader LoadBGM( string file )
    {
        return GameManager.I.AppendFileManager.GetFile<AudioClip>( "BGM.unity3d", file );
    }

    /// <summary>
    /// Release destroys the loader component, so it must not be used after this call.
    /// </summary>
    public void Unload( AppendFileLoader loader )
    {
        GameManager.I.AppendFileManager.Release( loader );
    }

    /// <summary>
    /// Stop this instance.
    /// </summary>
    public void Stop()
    {
        rSoundManager.I.Stop( rSoundManager.I.CurrentBgm );
    }

    /// <summary>
    /// BGMを一時停止させる
    /// </summary>
    public void PauseBGM()
    {
        rSoundManager.I.Pause( rSoundManager.I.CurrentBgm );
    }

    /// <summary>
    /// BGMを再開させる。
    /// </summary>
    public void ResumeBGM()
    {
        rSoundManager.I.Resume( rSoundManager.I.CurrentBgm );
    }

    public bool LoadAndPlaySE( string file, bool force )
    {
        return LoadAndPlaySE( file, force, null );
    }
    /// <summary>
    /// Always returns true. The added AppendSound starts loading in its own Start and plays when
    /// loading completes, so the result says nothing about whether playback happened.
    /// </summary>
    public bool LoadAndPlaySE( string file, bool force, rAudioSource source )
    {
        var sound = gameObject.AddComponent<AppendSound>();
        sound.sound.type = SoundID.Type.SE;
        sound.sound.fileName = file;
        sound.AudioSource = source;
        return true;
    }

    public bool LoadAndPlayBGM( string file )
    {
        return LoadAndPlayBGM( file, null );
    }
    /// <summary>
    /// Works like the SE variant, but the type is BGM, so AppendSound takes the clip from
    /// "BGM.unity3d" and plays it as looping background music.
    /// </summary>
    public bool LoadAndPlayBGM( string file, rAudioSource source )
    {
        var sound = gameObject.AddComponent<AppendSound>();
        sound.sound.type = SoundID.Type.BGM;
        sound.sound.fileName = file;
        sound.AudioSource = source;
        return true;
    }

    /// <summary>
    /// Plays a clip that is already loaded, with no bundle or loader involved; force is passed
    /// straight to rSoundManager.Play.
    /// </summary>
    public rISound PlaySE( AudioClip clip, bool force )
    {
        var sound = new rSeSound();
        sound.Clip = clip;
        rSoundManager.I.Play( sound, force );

        return sound;
    }

	/// <summary>
	/// Returns null and plays nothing when the loader holds no file. Otherwise BGM becomes a
	/// looping rBgmSound and anything else an rSeSound.
	/// </summary>
	public rISound PlaySound( AppendFileLoader loader, rAudioSource source, bool bgm, bool force )
    {
		rISound sound = null;

		// Unity's Object-to-bool conversion treats a destroyed object the same as null.
		if ( loader.File )
		{
			rISound newSound;
	        if ( bgm )
	        {
	            newSound = new rBgmSound();
	            newSound.Loop = true;
	        }
	        else
	        {
	            newSound = new rSeSound();
	        }
			// The "as" cast yields a null clip when the loaded asset is not an AudioClip.
			newSound.Clip = loader.File as AudioClip;
            // A null source leaves the new sound's AudioSource unassigned here.
            if ( null != source )
            {
                newSound.AudioSource = source;
            }
	        rSoundManager.I.Play( newSound, force );
			sound = newSound;
		}

        return sound;
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    void LateUpdate()
    {
    }

    void OnGUI()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause( bool pause )
    {
    }

    void OnApplicationFocus( bool pause )
    {
    }
}
