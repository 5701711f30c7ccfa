/*
 * A self-creating singleton sound player with one looping BGM source and 16 SE sources, all added
 * to its own GameObject in Awake. Update copies the option volumes to every source each frame.
 * PlaySE uses the first idle SE source.
 */
using UnityEngine;

public class MirarixSoundManager : MonoBehaviour
{
    protected static MirarixSoundManager instance;
    public static MirarixSoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Reuses a manager already in the scene. A new "SoundManager" object is created
                // only when none exists.
                instance = (MirarixSoundManager)FindObjectOfType(typeof(MirarixSoundManager));
                if (instance == null)
                {
                    GameObject go = new GameObject("SoundManager");
                    instance = go.AddComponent<MirarixSoundManager>();
                }
            }
            return instance;
        }
    }

    AudioSource BGMsource;
    public AudioClip[] BGM;
    public AudioClip[] SE;
    AudioSource[] SEsources = new AudioSource[16];

    // Use this for initialization
    void Awake()
    {
        GameObject[] managers = GameObject.FindGameObjectsWithTag("SoundManager");
        // If more than one object carries the "SoundManager" tag, this one is destroyed; otherwise
        // it survives scene loads. Unity defers Destroy, so the rest of Awake still runs.
        if (managers.Length > 1) Destroy(gameObject);
        else DontDestroyOnLoad(gameObject);

        BGMsource = gameObject.AddComponent<AudioSource>();
        BGMsource.loop = true;

        for (int i = 0; i < SEsources.Length; i++)
        {
            SEsources[i] = gameObject.AddComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Volumes are re-applied every frame, so option changes take effect on the next frame.
        BGMsource.volume = GameManager.I.GameData.Option.BgmVolume;
        foreach( var source in SEsources )
        {
            source.volume = GameManager.I.GameData.Option.SEVolume;
        }
    }

    public void PlayBGM(int index)
    {
        // An out-of-range index is ignored. Requesting the clip that is already set does not
        // restart it.
        if (0 > index || BGM.Length <= index) return;
        if (BGMsource.clip == BGM[index]) return;

        BGMsource.Stop();
        BGMsource.clip = BGM[index];
        BGMsource.Play();
    }

    public void StopBGM()
    {
        BGMsource.Stop();
        // Clearing the clip lets the next PlayBGM of the same index play again.
        BGMsource.clip = null;
    }

    public void PlaySE(int index)
    {
        if (0 > index || null == SE || SE.Length <= index) return;
        // If all 16 sources are busy, the effect is dropped without playing.
        foreach( AudioSource SEsource in SEsources )
        {
            if( !SEsource.isPlaying )
            {
                SEsource.clip = SE[index];
                SEsource.Play();
                break;
            }
        }
    }

    public void StopSE()
    {
        foreach( AudioSource SEsource in SEsources )
        {
            SEsource.Stop();
            SEsource.clip = null;
        }
    }
}
