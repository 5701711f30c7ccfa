/*
 * Names the easing curves: a step, linear, and in, out and in-out forms from sine through circle,
 * plus undershoot, overshoot, bounce and flip-board shapes.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// イージングの種類
	/// </summary>
	public enum EasingType
	{
		Step,
		Linear,
		SineIn,
		SineOut,
		SineInOut,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		QuinticIn,
		QuinticOut,
		QuinticInOut,
		ExpoIn,
		ExpoOut,
		ExpoInOut,
		CircleIn,
		CircleOut,
		CircleInOut,
		UnderShoot,
		OverShoot,
		Bounce,
		FlipBoard,
	}
}
