/*
 * Instantiates the "Prefabs/MoviePlayer" prefab under this object and finds its MovieTexture and
 * Screen children. A non-Default layer on this object is copied to both children. Start passes the
 * movie path and source type to the texture and plays at once if AutoPlay is set. PlayProc first
 * loads and starts an optional mp3 from the streaming or temporary location, then starts the
 * movie. It then scales the screen to either the video's pixel size or Size, and shows it.
 */
using UnityEngine;
using System.Collections;
using Alvanix.rLib;
using U = Alvanix.rLib.rUnityUtility;

public class MoviePlayer : MonoBehaviour
{
    [SerializeField]
    private string _movie;
    [SerializeField]
    private string _audio;
    [SerializeField]
    private MobileMovieTexture.FileSourceType _sourceType;
    [SerializeField]
    private Vector2 _size;
    [SerializeField]
    private bool _pixelPerfect;
    [SerializeField]
    private bool _autoPlay;

    /// <summary>
    /// Subscribing forwards straight to the movie texture, which is assigned in Awake. Add or
    /// remove handlers only after Awake has run.
    /// </summary>
    public event MobileMovieTexture.OnFinished OnFinished { add { _movieTexture.onFinished += value; } remove { _movieTexture.onFinished -= value; } }

    public string MovieFile { get { return _movie; } set { _movie = value; } }
    public string AudioFile { get { return _audio; } set { _audio = value; } }
    public MobileMovieTexture.FileSourceType SourceType { get { return _sourceType; } set { _sourceType = value; } }
    public Vector2 Size { get { return _size; } set { _size = value; } }
    public bool PixelPerfect { get { return _pixelPerfect; } set { _pixelPerfect = value; } }
    public bool AutoPlay { get { return _autoPlay; } set { _autoPlay = value; } }
    public bool IsPlaying { get { return _movieTexture.isPlaying; } }
    /// <summary>
    /// Only the screen's layer changes, not the movie texture object's.
    /// </summary>
    public int ScreenLayer { set { _screen.gameObject.layer = value; } }

    GameObject _player;
    MobileMovieTexture _movieTexture;
    Transform _screen;

    public void Play()
    {
        U.StartCoroutine( PlayProc );
    }

    void Awake()
    {
        // Awake builds the player, so every property that touches _movieTexture or _screen needs
        // Awake to have run.
        _player = U.CreatePrefab( "Prefabs/MoviePlayer", gameObject );
        _movieTexture = _player.transform.FindChild( "MovieTexture" ).GetComponent<MobileMovieTexture>();
        _screen = _player.transform.FindChild( "Screen" );
    
        // On the Default layer the prefab children keep their own layers.
        if ( this.gameObject.layer != LayerMask.NameToLayer("Default") )
        {
            var movieTextureObject = _movieTexture.gameObject;
            var layer = this.gameObject.layer;
            _screen.gameObject.layer = layer;
            movieTextureObject.layer = layer;
        }
    }

    // Use this for initialization
    void Start()
    {
        // MovieFile and SourceType are copied only here. Changing them after Start does not update
        // the texture.
        _movieTexture.Path = this.MovieFile;
        _movieTexture.SourceType = this.SourceType;
        if ( this.AutoPlay )
        {
            Play();
        }
    }

    private IEnumerator PlayProc()
    {
        // Audio is skipped only when AudioFile is the empty string. Otherwise ".mp3" is appended
        // to form the file name.
        if ( AudioFile != string.Empty )
        {
            var audioFileName = AudioFile + ".mp3";
            WWW audioFile = null;
            // The audio file is read from the same place as the movie: streaming assets for
            // Streaming, the temporary folder otherwise.
            if ( MobileMovieTexture.FileSourceType.Streaming == this.SourceType )
            {
                audioFile = new WWW( rFile.GetStreamingFileURL( audioFileName ) );
            }
            else
            {
                audioFile = new WWW( rFile.GetTemporaryFileURL( audioFileName ) );
            }
            // The clip is requested as a 2D, streamed clip. The loop then checks it once per frame
            // until it is ready, so the audio starts before the movie does.
            var audio = audioFile.GetAudioClip( false, true );
            while ( !audio.isReadyToPlay )
            {
                yield return 0;
            }
            _movieTexture.audio.clip = audio;
            _movieTexture.audio.Play();
        }

        _movieTexture.Play();
        // The width and height are read after Play is called. In pixel-perfect mode the screen
        // scale uses those texture dimensions in place of Size.
        if ( this.PixelPerfect )
        {
            _screen.transform.localScale = new Vector3( _movieTexture.width, _movieTexture.height, 1f );
        }
        else
        {
            _screen.transform.localScale = new Vector3( this.Size.x, this.Size.y, 1f );
        }
        // The screen renderer is switched on only after the scale has been set.
        _screen.renderer.enabled = true;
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
