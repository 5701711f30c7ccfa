/*
 * A lazily created singleton that keeps the intended screen size, which is the real size at
 * creation until Initialize replaces it. It derives a uniform letterbox fit of that size onto the
 * real screen and holds a stack of matrices saved by PushMatrix and restored by PopMatrix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// 画面サイズと描画状態
	/// </summary>
	public class rGraphics
	{
		private static rGraphics _instance = null;

		private readonly Stack<rMatrix4> _matrixStack = new Stack<rMatrix4>();

		public static rGraphics I
		{
			get
			{
				if (_instance == null)
				{
					_instance = new rGraphics();
				}
				return _instance;
			}
		}

		public static void DestroyInstance()
		{
			_instance = null;
		}

		private rGraphics()
		{
			TargetScreenSize = new rVector2(Screen.width, Screen.height);
			Matrix = rMatrix4.Identity;
		}

		/// <summary>
		/// 実画面サイズ
		/// </summary>
		public rVector2 ScreenSize { get { return new rVector2(Screen.width, Screen.height); } }
		public float Width { get { return Screen.width; } }
		public float Height { get { return Screen.height; } }

		/// <summary>
		/// 想定画面サイズ
		/// </summary>
		public rVector2 TargetScreenSize { get; private set; }

		/// <summary>
		/// 想定画面に対する実画面の比率 (実/想定)
		/// </summary>
		public rVector2 ScreenRateTargetAndReal
		{
			get { return new rVector2(ScreenSize.x / TargetScreenSize.x, ScreenSize.y / TargetScreenSize.y); }
		}

		public rCamera Camera { get; set; }
		public rMatrix4 Matrix { get; private set; }

		public void Initialize(rVector2 targetScreenSize)
		{
			TargetScreenSize = targetScreenSize;
		}

		/// <summary>
		/// 想定画面を実画面へ収める変換: x/y は余白 (想定サイズ比), width/height は拡大率
		/// </summary>
		public rRect GetScreenFitRate()
		{
			rVector2 rate = ScreenRateTargetAndReal;
			// The smaller ratio keeps the whole target area visible; the space left over on the
			// other axis becomes equal margins.
			float scale = Mathf.Min(rate.x, rate.y);
			float dx = (ScreenSize.x - TargetScreenSize.x * scale) / 2.0f;
			float dy = (ScreenSize.y - TargetScreenSize.y * scale) / 2.0f;
			// Example: a 960x640 target on a 1136x640 screen gives scale 1, dx 88 and dy 0,
			// returned as (88/960, 0, 1, 1).
			return new rRect(dx / TargetScreenSize.x, dy / TargetScreenSize.y, scale, scale);
		}

		public void PushMatrix(ref rMatrix4 matrix)
		{
			_matrixStack.Push(Matrix);
			Matrix = matrix;
		}

		public void PopMatrix()
		{
			// Popping with nothing pushed leaves the current matrix as it is.
			if (0 < _matrixStack.Count)
			{
				Matrix = _matrixStack.Pop();
			}
		}
	}
}
