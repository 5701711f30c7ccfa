/*
 * Time-driven interpolation. An easing holds a duration, a start and end value and a curve
 * function chosen by EasingType; callers Set it, pick a type, then feed elapsed time through Add
 * and read Current. Easings appended with AddEasing run in turn once the owner's segment ends,
 * with leftover time flowing into the next, and the whole chain repeats Loop times. The curve
 * classes map a ratio from 0 to 1 onto a shaped ratio, and the static helpers run a throwaway
 * easing to sample one point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Easing = Alvanix.rLib.rEasing;

namespace Alvanix.rLib {
	#region CommonEasing<T>
	public abstract class rEasingBase<T> {
		public EasingType Type { get; protected set; }
		private float _time;
		private float _totalTime;
		/// <summary>
		/// Reads the total time fed in across chain and loops; setting it, only while executing,
		/// restarts and replays the given time, which acts as a seek.
		/// </summary>
		public float Time { get { return _totalTime; } set { if( IsExecuting ) { Start(); Add( value ); } } }
		public float GoalTime { get; protected set; }
		/// <summary>
		/// Elapsed share of this segment; a zero duration reads 1, and _Add clamps _time to
		/// GoalTime at the end so it stops at 1.
		/// </summary>
		public float TimeRatio { get { return GoalTime != 0 ? _time / GoalTime : 1; } }

		public abstract T Current { get; }
		public float From { get; protected set; }
		public float To { get; protected set; }

		public int Loop { get; protected set; }

		public bool IsEnd { get { return GoalTime <= _time; } }

		public bool IsExecuting { get; protected set; }

		internal rIEase<T> _ease;
		protected int _curLoop;

		public Func<float, T> EaseFunc { get; protected set; }

		/// <summary>
		/// _list holds chained easings in run order; _now is the node of the running child (null
		/// before the first child), and _nowEase is the easing Add advances, this or that child.
		/// </summary>
		protected System.Collections.Generic.LinkedList<rEasingBase<T>> _list;
		protected System.Collections.Generic.LinkedListNode<rEasingBase<T>> _now;
		protected rEasingBase<T> _nowEase;

		#region Constructor

		public rEasingBase() {
		}
		#endregion

		/// <summary>
		/// Resets times and empties the chain but keeps From, To, the curve and _nowEase.
		/// </summary>
		public void Clear() {
			_time = _totalTime = 0;
			GoalTime = 0;
			IsExecuting = false;
			if( _list != null ) {
				_list.Clear();
			}
		}

		/// <summary>
		/// Gives one pass and points _nowEase at this; until Set runs, _nowEase is null and Add
		/// does nothing.
		/// </summary>
		public void Set( float time, float start, float end ) {
			_time = _totalTime = 0;
			GoalTime = time;
			From = start;
			To = end;
			_nowEase = this;
			Loop = 1;
		}

		public void Set( float time, float start, float end, int loop ) {
			Set( time, start, end );
			Loop = loop;
		}

		public void SetEaseType( EasingType type ) {
			Type = type;
			SetEaseObject( type );
		}

		protected abstract void SetEaseObject( EasingType type );

		/// <summary>
		/// True while time remains, since _Add reports a negative remainder then. Set(1, 0, 10)
		/// then Add(0.4) leaves −0.6 and returns true; a further Add(0.8) passes the end and
		/// returns false.
		/// </summary>
		public bool Add( float time ) {
			return _Add( time ) < 0;
		}

		/// <summary>
		/// value comes from the active easing, so inside a chain it is the child's Current.
		/// </summary>
		public bool Add( float time, out T value ) {
			bool r = Add( time );
			value = _nowEase.Current;
			return r;
		}

		/// <summary>
		/// リセットしてアニメーション実行開始.
		/// </summary>
		public void Start() {
			// Unlike Set, also resets the loop count and chain position so children run again from
			// the first.
			_time = _totalTime = 0;
			_curLoop = 0;
			_nowEase = this;
			_now = null;
			IsExecuting = true;
		}

		/// <summary>
		/// Jumps this segment to its goal, so IsEnd reads true and TimeRatio 1.
		/// </summary>
		public void Stop() {
			IsExecuting = false;
			_time = GoalTime;
		}

		/// <summary>
		/// Each child runs with its own Set values and curve, in the order added.
		/// </summary>
		public void AddEasing( rEasingBase<T> e ) {
			if( _list == null ) {
				_list = new System.Collections.Generic.LinkedList<rEasingBase<T>>();
			}

			_list.AddLast( e );
		}

		// 残り時間
		protected float _Add( float time ) {
			// Returns time left past the end, negative while running and 0 once ended. Advances
			// its own time or the active child's, then feeds any overshoot to the next child until
			// one absorbs it or the chain runs out.
			if( _nowEase == null || _nowEase.IsEnd ) {
				return 0;
			}
			_totalTime += time;
			float remain = 0;
			if( _nowEase != this ) {
				remain = _nowEase._Add( time );
			} else {
				_time += time;
				remain = _time - GoalTime;
			}

			while( true ) {
				if( remain < 0 ) {
					return remain;
				}

				// 子も終わった
				_nowEase._time = _nowEase.GoalTime;

				// リストがないなら終了
				if( _list == null ) {
					break;
				}

				if( _now == null ) {
					_now = _list.First;
				} else {
					_now = _now.Next;
				}

				if( _now != null ) {
					_nowEase = _now.Value;
					_nowEase._time = 0;
					remain = _nowEase._Add( remain );
				} else {
					break;
				}
			}

			// Loop 0 or 1 gives a single pass and a negative Loop repeats forever; otherwise the
			// owner restarts and the leftover is replayed, and as _now is null after the last
			// child, the next pass begins at First.
			if( Loop >= 0 && ( _curLoop += 1 ) >= Loop ) {
				IsExecuting = false;
				// The leftover goes back to a parent chain, which hands it to the next child.
				return remain;
			}

			_time = 0;
			_nowEase = this;
			return _Add( remain );
		}

	}

	/// <summary>
	/// Interface of ease objects.
	/// </summary>
	public interface rIEase<T> {
		T EaseIn( float d );
		T EaseOut( float d );
		T EaseInOut( float d );
	}

	#endregion


	#region easings
	/// <summary>
	/// rEasingを使用してイージングを定義します。.
	/// </summary>
	public class rEasing : rEasingBase<float> {
		public rEasing() {
		}

		public rEasing( EasingType type )
			: this() {
			SetEaseType( type );
		}

		/// <summary>
		/// Inside a chain this reads the running child; otherwise it blends From to To by the
		/// curve, e.g. From 0, To 10, Linear at ratio 0.4 gives 4. EaseFunc is set only by
		/// SetEaseType.
		/// </summary>
		public override float Current {
			get {
				if( _nowEase == null ) {
					return 0;
				}

				if( _nowEase != this ) {
					return _nowEase.Current;
				}

				return From + this.EaseFunc( TimeRatio ) * ( To - From );
			}
		}

		public static float Ease( EasingType type, float start, float end, float ratio, float acceleration ) {
			if( acceleration == 0.0f ) {
				// 加速度なし
				return ( end - start ) * ratio + start;
			} else {
				return ( end - start ) * ratio + start;
			}
		}


		/// <summary>
		/// Runs a one-second easing for ratio seconds, so ratio acts as time and 1 or more returns
		/// end; Linear from 0 to 10 at 0.25 gives 2.5.
		/// </summary>
		public static float Ease( EasingType type, float start, float end, float ratio ) {
			Easing easing = new Easing();
			easing.Set( 1.0f, start, end );
			easing.SetEaseType( type );
			easing.Add( ratio );
			return easing.Current;
		}

		public static float EaseInOut( EasingType easeInType, EasingType easeOutType, float start, float end, float ratio ) {
			// Below 0.5 the in-curve runs from start to the middle, from 0.5 up the out-curve from
			// the middle to end, each over its half of the ratio.
			float middle = ( start + end ) * 0.5f;
			// Start 0, end 10, ratio 0.75 becomes Ease(easeOutType, 5, 10, 0.5).
			if( ratio < 0.5 ) {
				return Ease( easeInType, start, middle, ratio * 2 );
			}
			return Ease( easeOutType, middle, end, ratio * 2 - 1 );
		}

		protected override void SetEaseObject( EasingType type ) {
			// Step, Linear and the four shapes without In/Out variants use EaseIn, where those
			// classes keep their curve; an unlisted type leaves _ease and EaseFunc as they were.
			switch( type ) {
			case EasingType.Step:
				_ease = new Step();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.Linear:
				_ease = new Linear();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.SineIn:
				_ease = new Sine();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.SineOut:
				_ease = new Sine();
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.SineInOut:
				_ease = new Sine();
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.QuadraticIn:
				_ease = new Power( 2 );
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.QuadraticOut:
				_ease = new Power( 2 );
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.QuadraticInOut:
				_ease = new Power( 2 );
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.CubicIn:
				_ease = new Power( 3 );
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.CubicOut:
				_ease = new Power( 3 );
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.CubicInOut:
				_ease = new Power( 3 );
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.QuarticIn:
				_ease = new Power( 4 );
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.QuarticOut:
				_ease = new Power( 4 );
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.QuarticInOut:
				_ease = new Power( 4 );
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.QuinticIn:
				_ease = new Power( 5 );
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.QuinticOut:
				_ease = new Power( 5 );
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.QuinticInOut:
				_ease = new Power( 5 );
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.ExpoIn:
				_ease = new Expo();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.ExpoOut:
				_ease = new Expo();
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.ExpoInOut:
				_ease = new Expo();
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.CircleIn:
				_ease = new Circle();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.CircleOut:
				_ease = new Circle();
				EaseFunc = _ease.EaseOut;
				break;
			case EasingType.CircleInOut:
				_ease = new Circle();
				EaseFunc = _ease.EaseInOut;
				break;
			case EasingType.UnderShoot:
				_ease = new Undershoot();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.OverShoot:
				_ease = new Overshoot();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.Bounce:
				_ease = new Bounce();
				EaseFunc = _ease.EaseIn;
				break;
			case EasingType.FlipBoard:
				_ease = new FlipBoard();
				EaseFunc = _ease.EaseIn;
				break;
			}
		}
	}
	#endregion

	#region classes

	class Sine : rIEase<float> {
		public Sine() {
		}

		public float EaseIn( float s ) {
			// Runs from 0 to 1 as s goes 0 to 1: sin(-π/2)+1 = 0 and sin(0)+1 = 1.
			return ( float )Math.Sin( s * Math.PI * 0.5f - Math.PI * 0.5f ) + 1;
		}
		/// <summary>
		/// Rises fast and flattens: 0 at s = 0, 1 at s = 1.
		/// </summary>
		public float EaseOut( float s ) {
			return ( float )Math.Sin( s * Math.PI * 0.5f );
		}
		public float EaseInOut( float s ) {
			// (1 - cos(sπ)) / 2, which reaches 1 at s = 1.
			return ( float )( Math.Sin( s * Math.PI - Math.PI * 0.5f ) + 1 ) / 2;
		}
	}

	class Power : rIEase<float> {
		int _exponent;
		public Power( int exponent ) {
			_exponent = exponent;
		}
		public float EaseIn( float s ) {
			return ( float )( Math.Pow( s, _exponent ) );
		}
		/// <summary>
		/// Both signs give 1 − (1 − s)^n: even exponents negate (s − 1)^n − 1, odd ones add 1; n =
		/// 2, s = 0.5 gives 0.75.
		/// </summary>
		public float EaseOut( float s ) {
			int sign = _exponent % 2 == 0 ? -1 : 1;
			return ( float )( sign * ( Math.Pow( s - 1, _exponent ) + sign ) );
		}
		/// <summary>
		/// s spans 0..2: the first half is the in-curve halved, the second its mirror; n = 2, s =
		/// 0.75 makes s 1.5 and returns 1 − 0.25/2 = 0.875.
		/// </summary>
		public float EaseInOut( float s ) {
			s *= 2;
			if( s < 1 ) {
				return EaseIn( s ) / 2;
			}
			int sign = _exponent % 2 == 0 ? -1 : 1;
			return ( float )( sign / 2.0f * ( Math.Pow( s - 2, _exponent ) + sign * 2 ) );
		}
	}

	class Step : rIEase<float> {
		public Step() {
		}

		/// <summary>
		/// 0 below 0.5 and 1 from 0.5 on, the same for all three variants.
		/// </summary>
		public float EaseIn( float d ) {
			return d < 0.5f ? 0 : 1;
		}
		public float EaseOut( float d ) {
			return d < 0.5f ? 0 : 1;
		}
		public float EaseInOut( float d ) {
			return d < 0.5f ? 0 : 1;
		}
	}
	class Linear : rIEase<float> {
		public Linear() {
		}

		public float EaseIn( float d ) {
			return d;
		}
		public float EaseOut( float d ) {
			return d;
		}
		public float EaseInOut( float d ) {
			return d;
		}
	}

	// MEMO : 以下いい加減
	class Expo : rIEase<float> {
		public Expo() {
		}

		public float EaseIn( float s ) {
			// The guard returns exactly 0; at s = 0 the formula alone gives 2^−10.
			return s <= 0 ? 0 : ( float )Math.Pow( 2, 10 * ( s - 1 ) );
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			// InOut pattern shared by the curves below: the in-curve over the first half squeezed
			// into 0..0.5, the out-curve over the second into 0.5..1.
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	class Circle : rIEase<float> {
		public Circle() {
		}

		public float EaseIn( float s ) {
			// A quarter circle; s outside −1..1 makes Math.Sqrt return NaN.
			return 1 - ( float )Math.Sqrt( 1 - s * s );
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	// 以下 EaseIn が各曲線 (0 から 1)。Out と InOut はその折り返し
	class Undershoot : rIEase<float> {
		public Undershoot() {
		}

		// 一度 0 より下がってから 1 へ
		public float EaseIn( float s ) {
			// 2.70158 is 1.70158 + 1, so the value is 1 at s = 1; it is negative for s below about
			// 0.63.
			return s * s * ( 2.70158f * s - 1.70158f );
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	class Overshoot : rIEase<float> {
		public Overshoot() {
		}

		// 1 を越えてから戻る
		public float EaseIn( float s ) {
			// Undershoot's curve mirrored as 1 − f(1 − s), so it passes 1 before settling there.
			float t = 1 - s;
			return 1 - t * t * ( 2.70158f * t - 1.70158f );
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	class Bounce : rIEase<float> {
		public Bounce() {
		}

		// 1 に落ちて跳ね、弾みを小さくしながら止まる
		public float EaseIn( float s ) {
			// 7.5625 is 2.75², so the first parabola reaches 1 at s = 1/2.75; each later piece
			// meets 1 at its ends, dips between them to 0.75, 0.9375 and 0.984375, and the last
			// ends at 1 when s = 1.
			if( s < 1 / 2.75f ) {
				return 7.5625f * s * s;
			}
			if( s < 2 / 2.75f ) {
				s -= 1.5f / 2.75f;
				return 7.5625f * s * s + 0.75f;
			}
			if( s < 2.5f / 2.75f ) {
				s -= 2.25f / 2.75f;
				return 7.5625f * s * s + 0.9375f;
			}
			s -= 2.625f / 2.75f;
			return 7.5625f * s * s + 0.984375f;
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	class FlipBoard : rIEase<float> {
		public FlipBoard() {
		}

		// 飛び込み板のように 1 の前後で揺れて収まる
		public float EaseIn( float s ) {
			// The formula gives 0 at s = 0 but only about 1.0005 at s = 1, so the guards pin both
			// ends and clamp out-of-range s.
			if( s <= 0 ) {
				return 0;
			}
			if( 1 <= s ) {
				return 1;
			}
			return ( float )( Math.Pow( 2, -10 * s ) * Math.Sin( ( s * 10 - 0.75 ) * Math.PI * 2 / 3 ) ) + 1;
		}
		public float EaseOut( float s ) {
			return 1 - EaseIn( 1 - s );
		}
		public float EaseInOut( float s ) {
			return s < 0.5f ? EaseIn( s * 2 ) / 2 : ( 1 + EaseOut( s * 2 - 1 ) ) / 2;
		}
	}
	#endregion
}
