/*
 * Scrollbar built from child transforms "Point" and "Bar": value from 0 to 1 places the point
 * linearly between _min and _max on local x (horizontal) or y (vertical). pointSizeOfBar scales
 * the point to a fraction of the bar length and pulls _min and _max inward so the point stays
 * inside the bar ends. LateUpdate drags the point while its rButton is held. Vector3WithTransXY
 * lets the same code treat the scroll axis as x in both directions.
 */
using UnityEngine;

namespace Alvanix.rLib {
	public class rScrollbar : rIButton {

		public Material	_pointMaterial;
		public Material	_barMaterial;
		public float _min;
		public float _max;

		[SerializeField]
		private float	_pointSizeOfBar;
		public float pointSizeOfBar {
			get { return _pointSizeOfBar; }
			set {
				// Ignored until Awake has found Point and Bar, and for zero or negative sizes;
				// sizes above 1 are capped at 1.
				if ( _point && _bar && 0.0f < value ) {
					value = Mathf.Min( 1.0f, value );
					var pscale = new Vector3WithTransXY( _point.localScale, ( _direction == Direction.Horizontal ? Vector3WithTransXY.Type.normal : Vector3WithTransXY.Type.TransXY ) );
					var bscale = new Vector3WithTransXY( _bar.localScale, ( _direction == Direction.Horizontal ? Vector3WithTransXY.Type.normal : Vector3WithTransXY.Type.TransXY ) );
					pscale.x = bscale.x * value;
					_point.localScale = (rVector3)pscale;
					int sign = 1;
					if ( _max < _min ) sign = -1;
					// Growth is split between both ends. With bar scale 10 and size 0.4, the point
					// grows from 1 to 4, so _min -4.5 and _max 4.5 become -3 and 3; sign keeps
					// this inward when _max < _min.
					_min = _min + sign * ( pscale.x - _pointSize ) * 0.5f;
					_max = _max - sign * ( pscale.x - _pointSize ) * 0.5f;
					_pointSize = pscale.x;
					// Reassigning the value repositions the point within the new limits.
					this.value = this.value;
				}
				// The value is stored even when skipped, so Start can apply it once the children
				// exist.
				_pointSizeOfBar = value;
			}
		}

		public Direction _direction;

		private Transform _point;
		private Transform _bar;
		private float _value;
		private float _pointSize;

		public float value {
			get { return _value; }
			set {
				if ( value < 0 ) _value = 0;
				else if ( 1.0f < value ) _value = 1.0f;
				else _value = value;

				Vector3 pos = _point.transform.localPosition;
				if ( _direction == Direction.Horizontal ) {
					pos.x = _min + ( _max - _min ) * _value;
				}
				else {
					pos.y = _min + ( _max - _min ) * _value;
				}
				_point.transform.localPosition = pos;
			}
		}

		public override void SetEnable( bool enable ) {
			// Alpha is read from the shared material but written to the renderer's own material.
			// Clearing enabled also stops LateUpdate dragging.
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
			release = hold = push = false;

			_point = transform.Find("Point");
			_bar = transform.Find("Bar");

			if ( _direction == Direction.Horizontal ) {
				_pointSize = _point.localScale.x;
			}
			else {
				_pointSize = _point.localScale.y;
			}

			// Starts at value 1, with the point at _max.
			value = 1.0f;
		}

		void Start () {
			_bar.GetComponent<rBillboard>()._pixelPerfect = false;
			if ( 0.0f < _pointSizeOfBar ) {
				pointSizeOfBar = _pointSizeOfBar;
			}
		}

		void OnDestroy() {
		}

		void LateUpdate() {
			rButton point = _point.GetComponent<rButton>();
			if ( point ) {
				if ( point.push ) {
				}
				else if ( point.hold ) {
					// Push frames are ignored; the point moves only on hold frames, by the touch's
					// delta along the scroll axis.
					Vector3WithTransXY pos = new Vector3WithTransXY( _point.transform.localPosition, ( _direction == Direction.Horizontal ? Vector3WithTransXY.Type.normal : Vector3WithTransXY.Type.TransXY ) );
					Vector3WithTransXY dragDist = new Vector3WithTransXY( point.touchData.touch.virtualDeltaPosition, ( _direction == Direction.Horizontal ? Vector3WithTransXY.Type.normal : Vector3WithTransXY.Type.TransXY ) ); 
					pos.x += dragDist.x;
					// Min and Max make the clamp work whichever way _min and _max are ordered.
					if ( pos.x < Mathf.Min( _min, _max ) ) {
						pos.x = Mathf.Min( _min, _max );
					}
					else if ( Mathf.Max( _min, _max ) < pos.x ) {
						pos.x = Mathf.Max( _min, _max );
					}
					_point.transform.localPosition = (rVector3)pos;
					// Written directly because the position is already clamped to the range.
					_value = ( pos.x - _min ) / ( _max - _min );
				}
			}
		}

		/// <summary>
		/// Wraps a copied Vector3; with TransXY its x and y are swapped, so x always means the
		/// scroll axis. Changes reach the transform only by converting back and assigning.
		/// </summary>
		private class Vector3WithTransXY {
			public enum Type {
				normal,
				TransXY,
			};

			public Vector3WithTransXY( rVector3 p, Type type ) {
				pos = p;
				this.type = type;
			}

			public Type type { get; set; }
			public float x {
				get { 
					if ( type == Type.normal ) {
						return pos.x;
					}
					else if ( type == Type.TransXY ) {
						return pos.y;
					}
					return 0.0f;
				}
				set {
					if ( type == Type.normal ) {
						pos.x = value;
					}
					else if ( type == Type.TransXY ) {
						pos.y = value;
					}
				}
			}
			public float y {
				get { 
					if ( type == Type.normal ) {
						return pos.y;
					}
					else if ( type == Type.TransXY ) {
						return pos.x;
					}
					return 0.0f;
				}
				set {
					if ( type == Type.normal ) {
						pos.y = value;
					}
					else if ( type == Type.TransXY ) {
						pos.x = value;
					}
				}
			}

			public static implicit operator rVector3( Vector3WithTransXY v ) {
				return v.pos;
			}

			private Vector3 pos;
		}

		public enum Direction {
			Horizontal,
			Vertical,
		};

	}
}
