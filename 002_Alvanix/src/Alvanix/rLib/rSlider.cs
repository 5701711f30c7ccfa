/*
 * Slider built from child transforms "Point" and "Bar": value from 0 to 1 moves the point along
 * local x between _min and _max and scales the bar's x to value times its width from Awake, so the
 * bar fills up to the point. Direction chooses only which drag delta axis drives that x movement.
 * LateUpdate applies drags while the point's rButton is held.
 */
using UnityEngine;

namespace Alvanix.rLib {
	public class rSlider : rIButton {

		public Material	_pointMaterial;
		public Material	_barMaterial;
		public float _min;
		public float _max;
		public Direction _direction;

		private Transform _point;
		private Transform _bar;
		private float _value;
		private float _width;

		public float value {
			get { return _value; }
			set {
				if ( value < 0 ) _value = 0;
				else if ( 1.0f < value ) _value = 1.0f;
				else _value = value;

				Vector3 pos = _point.transform.localPosition;
				// The point always moves on x; _direction does not change this axis.
				pos.x = _min + ( _max - _min ) * _value;
				_point.transform.localPosition = pos;

				Vector3 wid = _bar.transform.localScale;
				wid.x = _value * _width;
				_bar.transform.localScale = wid;
			}
		}

		public override void SetEnable( bool enable ) {
			Color color = renderer.sharedMaterial.color;
			if ( enable ) {
				color.a = 1.0f;
			} else {
				color.a = 0.5f;
			}
			renderer.material.color = color;
			enabled = enable;
		}

		public override bool GetEnable() {
			return enabled;
		}

		void Awake() {
			release = hold = push = false; ;

			_point = transform.Find("Point");
			_bar = transform.Find("Bar");

			// The full bar width is taken once from the bar's starting scale, before value shrinks
			// it.
			_width = _bar.localScale.x;

			value = 1.0f;
						
			_bar.GetComponent<rBillboard>()._pixelPerfect = false;
		}

		void Start () {
		}

		void OnDestroy() {
		}

		void LateUpdate() {
			rButton point = _point.GetComponent<rButton>();
			if ( point ) {
				if ( point.push ) {
				}
				else if ( point.hold ) {
					Vector3 pos = _point.transform.localPosition;
					Vector2 dragDist = point.touchData.touch.virtualDeltaPosition;
					float move = dragDist.x;
					if ( _direction == Direction.Vertical ) {
						move = dragDist.y;
					}
					pos.x += move;
					// This clamp assumes _min is not greater than _max.
					if ( pos.x < _min ) {
						pos.x = _min;
					}
					else if ( _max < pos.x ) {
						pos.x = _max;
					}
					move = pos.x - _point.localPosition.x;
					_point.transform.localPosition = pos;
					_value = ( pos.x - _min ) / ( _max - _min );

					// The bar scale is recomputed from the new value: value 0.5 with width 4 gives
					// scale 2.
					Vector3 wid = _bar.transform.localScale;
					wid.x = _value * _width;
					_bar.transform.localScale = wid;
				}
			}
		}

		public enum Direction {
			Horizontal,
			Vertical,
		};

	}
}
