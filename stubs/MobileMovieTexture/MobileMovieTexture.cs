// Stand-in for the MobileMovieTexture plug-in (MobileMovieTexture component): no video is decoded.
// Play() starts a movie whose file exists where its source type points (the streaming assets or the
// temporary files); it runs for its length (seconds of Time.deltaTime in Update), then stops and
// raises onFinished. A missing file is logged and doesn't play.
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	/// <summary>Where Path is read from: the streaming assets, or the downloaded (temporary) files.</summary>
	public enum FileSourceType
	{
		Streaming,
		Temporary
	}

	public delegate void OnFinished(MobileMovieTexture sender);

	public event OnFinished onFinished;

	[SerializeField]
	private string m_path;
	[SerializeField]
	private FileSourceType m_sourceType;
	[SerializeField]
	private float m_length = 2f;
	[SerializeField]
	private int m_width = 1136;
	[SerializeField]
	private int m_height = 640;

	private bool _playing;
	private float _time;

	public string Path { get { return m_path; } set { m_path = value; } }
	public FileSourceType SourceType { get { return m_sourceType; } set { m_sourceType = value; } }
	public bool isPlaying { get { return _playing; } }
	public int width { get { return m_width; } }
	public int height { get { return m_height; } }

	public void Play()
	{
		var file = System.IO.Path.Combine(m_sourceType == FileSourceType.Streaming ? Application.streamingAssetsPath : Application.temporaryCachePath, m_path ?? "");
		if (!System.IO.File.Exists(file)) { Debug.Log("Movie file missing: " + file); return; }
		_time = 0f;
		_playing = true;
	}

	void Update()
	{
		if (!_playing) return;
		_time += Time.deltaTime;
		if (_time < m_length) return;
		_playing = false;
		if (onFinished != null) onFinished(this);
	}
}
