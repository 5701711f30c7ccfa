/*
 * Moves a 2D value with touch drags, keeps inertia after release and pulls it back when it leaves
 * a rectangle. Update adds touch deltas while a touch moves and keeps the last delta as inertia
 * when it ends. With no touch, it applies inertia plus a return force, and both shrink by the
 * friction factor each frame. The Value setter adds to the return force whenever a value falls
 * outside the range, and copies the value to the local position when IsMove is set.
 */
using UnityEngine;

using Alvanix.rLib;



public class SlideMonitor : MonoBehaviour {
	[SerializeField]
	bool	_reverse 	= false;


	[SerializeField]
	Rect	_range;
	/// <summary>
	/// Copy of _range with negative sizes flipped so xMin ≤ xMax and yMin ≤ yMax; every bound check
	/// uses it. Example: x 10, width -4 becomes x 6, width 4, covering 6 to 10.
	/// </summary>
	Rect	_rangeFix;


	[SerializeField]
	bool	_isMove = false;

	#region value
	[SerializeField]
	Vector2	_value;
	Vector2	_inertia;
	/// <summary>
	/// Return force built up by the Value setter; it is cleared while dragging and per axis when an
	/// edge is reached.
	/// </summary>
	Vector2	_overInteria;
	#endregion

	#region get/set
	public bool Reverse{
		get{ return _reverse; }
		set{ _reverse = value; }
	}


	public Rect Range{
		get{ return _range; }
		set{
			_rangeFix = _range = value;
			if( _range.yMax < _range.yMin ){
				_rangeFix.y 		= _range.y + _range.height;
				_rangeFix.height 	= -_range.height;
			}
			if( _range.xMax < _range.xMin ){
				_rangeFix.x 		= _range.x + _range.width;
				_rangeFix.width 	= -_range.width;
			}
			// Clamps the stored value into the new range.
			Adjust();
		}
	}


	public bool IsMove{
		get{ return _isMove; }
		set{ _isMove = value; }
	}


	[SerializeField]
	float	_friction 	= 0.9f;
	public float Frictiogn{
		get{ return _friction; }
		set{ _friction = value; }
	}


	[SerializeField]
	float	_bounce 	= 0.1f;
	public float Bounce{
		get{ return _bounce; }
		set{ _bounce = value; }
	}


	public Vector2 Value{
		get{ return _value; }
		set{

            // Each set outside the range adds Bounce times the distance back to the nearest edge.
            // Example: Bounce 0.1 with a value 20 past xMax adds -2 to x, and repeated sets keep
            // adding. The value itself is stored unclamped.
            if (value.x < _rangeFix.xMin) {
				_overInteria.x 	+= (_rangeFix.xMin - value.x) * Bounce;
			}else if (_rangeFix.xMax < value.x) {
				_overInteria.x 	+= (_rangeFix.xMax - value.x) * Bounce;
			}

			if (value.y < _rangeFix.yMin) {
				_overInteria.y	+= (_rangeFix.yMin - value.y) * Bounce;
			}else if (_rangeFix.yMax < value.y) {
				_overInteria.y	+= (_rangeFix.yMax - value.y) * Bounce;
			}

			_value = value;

			if( IsMove ){
				transform.localPosition	= _value;
			}
		}
	}

	#endregion




	#region MonoBehaviour

	void Awake () {
		// Runs the serialized range through the setter so _rangeFix is built and the value
		// clamped.
		Range = Range;

		// A zero width or height is widened to float.Epsilon through the setter.
		if( Range.width == 0f ){
			Range = new Rect(Range.x,Range.y,float.Epsilon,Range.height);
		}
		if( Range.height == 0f ){
			Range = new Rect(Range.x,Range.y,Range.width,float.Epsilon);
		}
	}
	
	// Use this for initialization
	void Start () {
		if( IsMove ){
			// Starts from the current local position so the object does not jump on the first
			// update.
			Value	= transform.localPosition;
		}
		Adjust();
	}
	
	
	void OnDestroy () {
	}
	


	// Update is called once per frame
	void Update () {
		if( GameManager.I.Touch.IsTouch ){
			var	touch	= GameManager.I.Touch.GetTouch();
			if( touch.phase == rTouchPhase.Moved ){

				if( !Reverse ){
					Value 	+= touch.virtualDeltaPosition;
				}else{
					Value 	+= -touch.virtualDeltaPosition;
				}
				// While dragging, the value follows the finger directly and any stored motion is
				// dropped.
				_inertia	= Vector2.zero;
				_overInteria = Vector2.zero;

			}else if( touch.phase == rTouchPhase.Ended ){

				if( !Reverse ){
					// The last frame's delta becomes the release velocity.
					_inertia		= touch.virtualDeltaPosition;
				}else{
					_inertia		= -touch.virtualDeltaPosition;
				}
			}
		}else{
			// Inside the range, only inertia moves the value; Rect.Contains excludes the xMax and
			// yMax edges themselves.
			if( _rangeFix.Contains( Value )	){
				Value += _inertia;
			}else{
				Vector2	prev = Value;
				Value 		+= _overInteria + _inertia;

				// If a step crosses back over the edge the value was beyond, it snaps to that
				// edge, that axis's return force is cleared and its inertia halved. Example:
				// prev.x -5, xMin 0, step lands at 1, so x becomes 0.
				if( prev.x < _rangeFix.xMin ){
					if( _rangeFix.xMin <= Value.x ){
						Value			= new Vector2( _rangeFix.xMin, Value.y );
						_overInteria.x 	= 0f;
						_inertia.x 		*= 0.5f;
					}
				}else if( _rangeFix.xMax < prev.x ){
					if( Value.x <= _rangeFix.xMax ){
						Value				= new Vector2( _rangeFix.xMax, Value.y );
						_overInteria.x 		= 0f;
						_inertia.x 			*= 0.5f;
					}
				}

				if( prev.y < _rangeFix.yMin ){
					if( _rangeFix.yMin <= Value.y ){
						Value			= new Vector2( Value.x, _rangeFix.yMin );
						_overInteria.y 	= 0f;
						_inertia.y 		*= 0.5f;
					}
				}else if( _rangeFix.yMax < prev.y ){
					if( Value.y <= _rangeFix.yMax ){
						Value				= new Vector2( Value.x, _rangeFix.yMax );
						_overInteria.y 		= 0f;
						_inertia.y 			*= 0.5f;
					}
				}
			}
			// Friction 0.9 leaves 0.9^n of each force after n frames without touch.
			_inertia	*= Frictiogn;
			_overInteria*= Frictiogn;
		}
	}



	void OnGUI(){
	}
	void OnApplicationQuit(){
	}
	void OnApplicationPause(bool pause){
    }
    void OnApplicationFocus(bool pause){
    }
	#endregion




	#region member function

	/// <summary>
	/// Writes _value directly, bypassing the setter, so no return force is added.
	/// </summary>
	void Adjust(){
		if( !_rangeFix.Contains(Value) ){
		
            if (Value.x < _rangeFix.xMin) {
				_value.x = _rangeFix.xMin;
			}else if (_rangeFix.xMax < Value.x) {
				_value.x = _rangeFix.xMax;
			}

			if (Value.y < _rangeFix.yMin) {
				_value.y = _rangeFix.yMin;
			}else if (_rangeFix.yMax < Value.y) {
				_value.y = _rangeFix.yMax;
			}
		}
	}
    #endregion
}
