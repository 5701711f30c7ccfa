/*
 * Rolls the camera about its own z axis to follow the target driver's SteerLean, and narrows the
 * field of view as the accelerator rises. Both the Target setter and Awake cache the target's
 * MirarixDriver, and LateUpdate does nothing until that driver exists. Awake also makes an
 * rAudioSource on this object the sound manager's default source.
 */
using UnityEngine;

using Alvanix.rLib;

/// <summary>
/// カメラを車の後ろ側に表示させるようにするためのスクリプトです。
/// </summary>
public class BehindCamera : MonoBehaviour
{
    /// <summary>
    /// カメラが追跡する相手
    /// </summary>
    [SerializeField] private Transform _target;

    /// <summary>
    /// カメラが追跡する相手のプロパティ
    /// </summary>
    public Transform Target
    {
        get { return _target; }
        set
        {
            _target = value;

            // Uses Unity's object-to-bool conversion, so a null or destroyed transform skips the
            // caching.
            if (Target != false)
            {
                _targetZ = Target.transform.eulerAngles.z;
                _driver = Target.GetComponent<MirarixDriver>();
            }
        }
    }

	public float zoomValue = 15;

    private float _targetZ;
	private float _baseValue;
	private float _currentValue;
	private MirarixDriver _driver;

    /// <summary>
    /// このスクリプトの初めの処理です。
    /// </summary>
    void Awake()
    {
        if (Target)
        {
            _driver = Target.GetComponent<MirarixDriver>();
        }
		// This is the unzoomed field of view. LateUpdate always subtracts from it rather than from
		// the current value, so the zoom never accumulates.
		_baseValue = camera.fieldOfView;

		//AudioSourceの指定
		rAudioSource rAS = GetComponent<rAudioSource>();
		if( rAS )
			rSoundManager.I.DefaultAudioSource = rAS;
    }

    /// <summary>
    /// このスクリプトの２番目の処理です。
    /// </summary>
    void Start()
    {
        if (Target)
        {
            _targetZ = Target.transform.eulerAngles.z;
        }
    }

    void OnDestroy()
    {

    }

    void Update()
    {

    }

    void FixedUpdate()
    {

    }

    void LateUpdate()
    {
		if (Target && _driver)
		{
			float targetZ = _driver.SteerLean;
            // Rotating by the gap between the wanted and current z angle sets the roll to
            // SteerLean, modulo 360.
            transform.Rotate(0.0f, 0.0f,  targetZ - transform.eulerAngles.z, Space.Self);
            _targetZ = targetZ;

			// Each frame moves _currentValue a fraction of deltaTime*2 toward
			// zoomValue*Accelerator. For example, with zoomValue 15, Accelerator 1 and a base of
			// 60, the field of view eases toward 45.
			_currentValue = Mathf.Lerp(_currentValue, zoomValue * _driver.Accelerator, Time.deltaTime * 2);
            camera.fieldOfView = _baseValue - _currentValue;
        }
    }

    void OnGUI()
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
}
