/*
 * Holds a pad number and, on each Update, reads Unity's Horizontal and Vertical axes into the
 * left-stick values; neither the pad number nor the delta time affects the reading.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// パッド入力 (アナログスティック)
	/// </summary>
	public class rInputPad
	{
		public int PadNo { get; private set; }
		public float AnalogLeftX { get; private set; }
		public float AnalogLeftY { get; private set; }

		public void Init(int padNo)
		{
			PadNo = padNo;
		}

		public void Update(float deltaTime)
		{
			AnalogLeftX = Input.GetAxis("Horizontal");
			AnalogLeftY = Input.GetAxis("Vertical");
		}
	}
}
