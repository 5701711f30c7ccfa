// Stand-in for the Leap Motion SDK (namespace Leap: Controller, Frame, Hand, HandList, Finger,
// FingerList, InteractionBox, Vector): a plain device. The hands it sees are the ones the host last
// gave with Controller.SetHands (positions in millimetres above the device, as Leap reports them).
using System.Collections;
using System.Collections.Generic;

namespace Leap
{
	public class Vector
	{
		public float x, y, z;

		public Vector(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public class Finger
	{
		public Finger(Vector tipPosition)
		{
			StabilizedTipPosition = tipPosition;
		}

		public Vector StabilizedTipPosition { get; private set; }
	}

	public class FingerList : IEnumerable<Finger>
	{
		readonly List<Finger> _fingers;

		internal FingerList(IEnumerable<Finger> fingers) { _fingers = new List<Finger>(fingers); }

		public int Count { get { return _fingers.Count; } }
		public Finger this[int index] { get { return _fingers[index]; } }
		public IEnumerator<Finger> GetEnumerator() { return _fingers.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class Hand
	{
		/// <summary>A hand with its palm position and the tips of its visible fingers.</summary>
		public Hand(int id, Vector palmPosition, params Vector[] fingerTips)
		{
			Id = id;
			PalmPosition = palmPosition;
			var fingers = new List<Finger>();
			foreach (var tip in fingerTips) fingers.Add(new Finger(tip));
			Fingers = new FingerList(fingers);
		}

		public int Id { get; private set; }
		public Vector PalmPosition { get; private set; }
		public Vector StabilizedPalmPosition { get { return PalmPosition; } }
		public FingerList Fingers { get; private set; }
	}

	public class HandList : IEnumerable<Hand>
	{
		readonly List<Hand> _hands;

		public HandList() { _hands = new List<Hand>(); }
		internal HandList(IEnumerable<Hand> hands) { _hands = new List<Hand>(hands); }

		public int Count { get { return _hands.Count; } }
		public Hand this[int index] { get { return _hands[index]; } }
		public IEnumerator<Hand> GetEnumerator() { return _hands.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The box above the device where hands are tracked (millimetres).</summary>
	public class InteractionBox
	{
		static readonly Vector Center = new Vector(0f, 200f, 0f);
		static readonly Vector Size = new Vector(235f, 235f, 147f);

		/// <summary>Maps a point into 0..1 on each axis of the box, clamped.</summary>
		public Vector NormalizePoint(Vector position)
		{
			return new Vector(Normalize(position.x, Center.x, Size.x), Normalize(position.y, Center.y, Size.y), Normalize(position.z, Center.z, Size.z));
		}

		static float Normalize(float v, float center, float size)
		{
			float n = (v - center) / size + 0.5f;
			return n < 0f ? 0f : n > 1f ? 1f : n;
		}
	}

	public class Frame
	{
		internal Frame(HandList hands)
		{
			Hands = hands;
			InteractionBox = new InteractionBox();
		}

		public HandList Hands { get; private set; }
		public InteractionBox InteractionBox { get; private set; }
	}

	public class Controller
	{
		static Hand[] s_hands = new Hand[0];

		/// <summary>Host input: the hands the device sees from now on (none when empty).</summary>
		public static void SetHands(params Hand[] hands)
		{
			s_hands = hands == null ? new Hand[0] : (Hand[])hands.Clone();
		}

		/// <summary>The latest frame: the hands set by the host.</summary>
		public Frame Frame()
		{
			return new Frame(new HandList(s_hands));
		}
	}
}
