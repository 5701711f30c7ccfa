using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// カメラ (UnityEngine.Camera のラッパー)
	/// </summary>
	public class rCamera
	{
		public Camera Camera { get; set; }

		public rCamera(Camera camera)
		{
			Camera = camera;
		}

		/// <summary>
		/// ビューポート設定 (正規化矩形)
		/// </summary>
		public void SetViewPort(rRect rect)
		{
			Camera.rect = new Rect(rect.x, rect.y, rect.width, rect.height);
		}
	}
}
