/*
 * Bundles a pad and touch input and turns accelerometer tilt into X and Y axes in the range -1 to
 * 1. The tilt is measured against the user's stored gravity origin, with a dead zone and a
 * saturation band. CountProc is a coroutine that samples every 0.1 seconds and counts taps and
 * shakes until it is stopped. ResetCount zeroes both counts.
 */
using System.Collections;
using Alvanix.rLib;

/// <summary>
/// Funvii用入力.
/// </summary>
public class MirarixInput
{
    public MirarixInput( rInputPad pad, rInputTouch touch )
    {
        Pad = pad;
        Touch = touch;
		UnityEngine.Input.gyro.enabled = true;
    }

    public rInputPad Pad { get; protected set; }
    public rInputTouch Touch { get; protected set; }

    public float X
    {
        get
        {
            // The acceleration reading is scaled by 100 before the calibrated origin is
            // subtracted.
            var x = UnityEngine.Input.acceleration.x * 100 - GameManager.I.GameData.User.GravityOrigin.x;
            // Values within ±15 count as zero and values beyond ±70 clamp to ±1. In between, the
            // value moves 15 toward zero and is divided by 55. For example, 42.5 gives 27.5/55 =
            // 0.5.
            if ( -15f <= x && x <= 15f )
            {
                x = 0;
            }
            else if ( x <= -70f )
            {
                x = -1f;
            }
            else if ( 70f <= x )
            {
                x = 1f;
            }
            else
            {
                if ( 0f < x )
                {
                    x -= 15f;
                }
                else
                {
                    x += 15f;
                }
                x = x / 55f;
            }
            return x;
        }
    }

    public float Y
    {
        get
        {
            var y = UnityEngine.Input.acceleration.y * 100 - GameManager.I.GameData.User.GravityOrigin.y;
            // Y uses a narrower ±5 dead zone and saturates at ±65, with the shifted value divided
            // by 60. For example, 35 gives 30/60 = 0.5.
            if ( -5f <= y && y <= 5f )
            {
                y = 0;
            }
            else if ( y <= -65f )
            {
                y = -1f;
            }
            else if ( 65f <= y )
            {
                y = 1f;
            }
            else
            {
                if ( 0f < y )
                {
                    y -= 5f;
                }
                else
                {
                    y += 5f;
                }
                y = y / 60f;
            }
            return y;
        }
    }


	/// <summary>
	/// カウントする
	/// </summary>
	public void ResetCount()
	{
		TapCount = ShakeCount = 0;
	}
	public int TapCount { get; protected set; }
	public int  ShakeCount { get; protected set; }
	/// <summary>
	/// The loop never ends on its own, so the caller must stop the coroutine.
	/// </summary>
	public IEnumerator CountProc()
	{
		var prevTouch = false;
		var wait = new UnityEngine.WaitForSeconds(0.1f);
		var prevV = new UnityEngine.Vector3( Pad.AnalogLeftX, Pad.AnalogLeftY );
		// The first comparison uses the magnitude of the pad's left analog stick. After that, each
		// sample is compared with the previous accelerometer magnitude.
		var prevMag = prevV.magnitude;
		while (true)
		{
			var touch = Touch.IsTouch;
			// Counts only a new touch, so holding a finger down adds one tap.
			if ( touch && !prevTouch )
			{
				++TapCount;
			}
			prevTouch = touch;
			var v = UnityEngine.Input.acceleration;
			var m = v.magnitude;
			// A change of at least 0.5 in magnitude between samples 0.1 s apart counts as one
			// shake.
			if ( 0.5f <= UnityEngine.Mathf.Abs(m - prevMag) )
			{
				++ShakeCount;
			}
			prevV = v;
			prevMag = m;
			yield return wait;
		}
	}
}
