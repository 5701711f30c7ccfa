/*
 * A target for touch handling: it can be enabled, carries a collider and a camera, and receives
 * callbacks for touch down, up and slide and for the cursor entering, leaving and resting on it.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// タッチ判定対象
	/// </summary>
	public interface rITouchObject
	{
		bool IsEnable { get; set; }
		rCollider Collider { get; set; }
		rCamera Camera { get; set; }
		void OnTouchDown(rTouchControllData data);
		void OnTouchUp(rTouchControllData data);
		void OnTouchSlide(rTouchControllData data);
		void OnCursorIn(rTouchControllData data);
		void OnCursorOut(rTouchControllData data);
		void OnCursorOn(rTouchControllData data);
	}
}
