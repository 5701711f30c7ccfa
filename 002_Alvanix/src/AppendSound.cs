using UnityEngine;
using Alvanix.rLib;
using U = Alvanix.rLib.rUnityUtility;

public class AppendSound : MonoBehaviour
{
    [HideInInspector]
    public SoundID sound = new SoundID();

    [SerializeField]
    private bool _autoDestroy = true;

    [SerializeField]
    private rAudioSource _audioSource;
    public bool AutoDestroy { get { return _autoDestroy; } set { _autoDestroy = value; } }
    public rAudioSource AudioSource { get { return _audioSource; } set { _audioSource = value; } }

    private AppendFileLoader _loader;
    private rISound _sound;

    public void Dispose()
    {
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        if ( !string.IsNullOrEmpty(this.sound.fileName) )
        {
            // The loader's completion event calls PlaySound, so playback begins only after the
            // clip is loaded; with no file name nothing is loaded or played.
            _loader = gameObject.AddComponent<AppendFileLoader>();
            if ( SoundID.Type.BGM == this.sound.type )
            {
                // Only the BGM type reads from the BGM bundle; every other type reads from the SE
                // bundle.
                _loader.parentAssetBundle = "BGM.unity3d";
            }
            else
            {
                _loader.parentAssetBundle = "SE.unity3d";
            }
    		_loader.loadFile = this.sound.fileName;
    		_loader.OnCompleteLoad += PlaySound;
        }
    }

    void OnDestroy()
    {
        if ( null != _sound && _sound.IsPlaying )
        {
            rSoundManager.I.Stop( _sound );
        }
        U.SafeDestroy( ref _loader );
    }

    // Update is called once per frame
    void Update()
    {
        // With AutoDestroy off, the component stays after playback and is removed only through
        // OnDestroy.
        if ( !this.AutoDestroy )
        {
            return;
        }
        // Until PlaySound has set _sound this check fails, so the component waits for loading
        // before it can remove itself; the manager's BGM stays while paused, so it can be resumed.
        if ( null != _sound && !_sound.IsPlaying && !rSoundManager.I.IsPlayBGM(_sound) )
        {
            U.SafeDestroy( ref _loader );
            rUtility.SafeDestroy( ref _sound );
            U.SafeDestroy( this );
        }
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

	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <returns> 再生できなかったらtrue </returns>
	/// <param name="loader">Loader.</param>
    private bool PlaySound( AppendFileLoader loader )
    {
		// The BGM flag comes from the sound type, which makes BGM loop; the last argument turns
		// off forced playback.
		_sound = GameManager.I.SoundManager.PlaySound( _loader, _audioSource, SoundID.Type.BGM == this.sound.type, false );
		return ( null == _sound );
    }
}
