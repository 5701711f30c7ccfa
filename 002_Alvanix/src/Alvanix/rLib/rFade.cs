/*
 * Fades the screen, driven by Update: FadeOut and FadeIn restart an interpolation from the current
 * Alpha toward 1 or 0, so a fade reversed midway carries on from where it stands.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// 画面全体のフェード。Alpha 1 で黒。
	/// </summary>
	public class rFade : MonoBehaviour, rIFade
	{
		private float _from;
		private float _to;
		private float _time;
		private float _elapsed;

		/// <summary>
		/// 0 (透明) から 1 (黒)
		/// </summary>
		public float Alpha { get; private set; }
		public float Depth { get; set; }
		public bool IsGUIFade { get; set; }
		public bool IsBusy { get; private set; }
		public bool IsFadeOut { get { return !IsBusy && 1.0f <= Alpha; } }

		public void FadeOut(float time)
		{
			Begin(Alpha, 1.0f, time);
		}

		public void FadeIn(float time)
		{
			Begin(Alpha, 0.0f, time);
		}

		/// <summary>
		/// A time of zero or less sets Alpha to the target at once and leaves IsBusy false.
		/// </summary>
		private void Begin(float from, float to, float time)
		{
			_from = from;
			_to = to;
			_time = time;
			_elapsed = 0.0f;
			IsBusy = 0.0f < time;
			Alpha = IsBusy ? from : to;
		}

		private void Update()
		{
			if (!IsBusy)
			{
				return;
			}
			_elapsed += Time.deltaTime;
			// Example: from 0 to 1 over 0.5 s, Alpha is 0.5 after 0.25 s; the check below sets the
			// last frame exactly to the target.
			Alpha = Mathf.Lerp(_from, _to, _elapsed / _time);
			if (_time <= _elapsed)
			{
				Alpha = _to;
				IsBusy = false;
			}
		}
	}
}
