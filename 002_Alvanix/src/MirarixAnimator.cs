/*
 * Drives the animation on the child "char_anim" from the MirarixDriver's Handle and Accelerator
 * each frame. Steering right or left takes priority over braking. When neither applies, the
 * current clip's back variant plays once and then Accel resumes. PlayManAnime cross-fades only
 * when the clip changes, and _reverse lets the back clip start just once after each L, R or B.
 */
using UnityEngine;

/// <summary>
/// 車と連動した人形のアニメーション制御スクリプトです。
/// </summary>
public class MirarixAnimator : MonoBehaviour
{
	/// <summary>
	/// アニメーションさせたいマネキンクラスです。
	/// </summary>
	private Animation _manAnim;
	/// <summary>
	/// この車を操作するドライバークラスです。
	/// </summary>
	private MirarixDriver _driver;

    /// <summary>
    /// Each base clip sits at an even value with its back variant right after it. PlayBackManAnime
    /// relies on this by adding 1.
    /// </summary>
    private enum ClipType
    {
        F = 0,
        FB,
        B,
        BB,
        L,
        LB,
        R,
        RB
    }
    private ClipType _currentClip = ClipType.F;
	private bool _reverse;

    /// <summary>
    /// Indexed by (int)ClipType, so this order must match the enum.
    /// </summary>
    private static string[] Names = new string[]{
        "Accel",
        "Accel_back",
        "Brake",
        "Brake_back",
        "Left",        
        "Left_back",
        "Right",
        "Right_back",
    };
    void Awake()
    {
        _manAnim = transform.FindChild("char_anim").animation;
        _driver = GetComponent<MirarixDriver>();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        if (0 < _driver.Handle)
        {
            PlayManAnime(ClipType.R);
        }
        else if (_driver.Handle < 0)
        {
            PlayManAnime(ClipType.L);
        }
        else if (_driver.Accelerator < 0)
        {
            PlayManAnime(ClipType.B);
        }
        else if (!PlayBackManAnime() && 0 <= _driver.Accelerator)
        {
            PlayManAnime(ClipType.F);
        }
    }

    void LateUpdate()
    {

    }

    void OnBecameVisible()
    {

    }

    void OnBecameInvisible()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationFocus(bool pause)
    {
    }

    private void PlayManAnime(ClipType type)
    {
        if (_currentClip != type)
        {
            switch (type)
            {
                case ClipType.F:

                    // Accel waits until the back clip has finished. Until then _currentClip keeps
                    // its old value, so the request is retried each frame.
                    if (!_manAnim.isPlaying)
                    {
                        _manAnim.CrossFade(Names[(int)type]);
                        _currentClip = type;
                    }
                    break;
                default:

                    _manAnim.CrossFade(Names[(int)type]);

					// Only these base clips re-arm the back clip. For example, after Left (4) the
					// handle is released, Left_back (5) plays, and then Accel plays.
					if (type == ClipType.L || type == ClipType.R || type == ClipType.B)
						_reverse = false;

                    _currentClip = type;
                    break;
            }
        }
    }

    private bool PlayBackManAnime()
    {
        if (_reverse == false)
        {
            _reverse = true;

            int currentClip = (int)_currentClip;

            if (0 <= currentClip)
            {
                _manAnim.CrossFade(Names[currentClip + 1]);
                _currentClip = (ClipType)(currentClip + 1);
            }
            return true;
        }

        return false;
    }
}
