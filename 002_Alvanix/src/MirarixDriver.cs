/*
 * Drives one car each frame by adding up a single speed value and moving the car along its own
 * forward axis. In Manual mode the input comes from MirarixInput tilt, in Auto mode from
 * AIMotorMapping steering, and in External mode the car is not moved at all. After moving, Update
 * casts rays against the course wall collider to find side or front contact. It then casts three
 * rays down onto the road collider to tilt and snap the car to the surface. The wall result is
 * stored and only applied as slowdown, sound and lamps on the next frame. Engine pitch follows
 * gearSpeed bands once Start has run InitSound, which happens only when _useMotorSound is set.
 */
using UnityEngine;
using System.Collections;
using Alvanix.rLib;

[RequireComponent(typeof(AIMotorMapping))]
public class MirarixDriver : MonoBehaviour {

	public bool running;
	public enum eDriveType {
		Manual,
		Auto,
		External
	}

	public eDriveType DriveType;
	/// <summary>
	/// Holds the drive type last applied through SetManual, so Update can detect a DriveType
	/// changed from outside, for example in the Inspector.
	/// </summary>
	eDriveType _prevDriveType = (eDriveType)(-1);
	public float maxSpeed;
	public float maxSteerAngle;
	public float acceleration;
	public float breakMinSpeedRate;
	public float accelMaxSpeedRate;
	public float curveLean;
	public float wallSlowSpeed;
	public float wallSlowLimit;
	/// <summary>
	/// While touching a wall, speed is lowered toward this value and held there.
	/// </summary>
	public float DirtSpeed { get; set; }
	/// <summary>
	/// Reads and writes the radius of the SphereCollider cached in Awake; HitOtherCar uses this
	/// radius times 1.5 as its keep-out distance.
	/// </summary>
	public float PersonalAreaRadius{
		get { return _collider.radius; }
		set { _collider.radius = value; }
	}

	public WheelCollider leftWheelCollider;
	public WheelCollider rightWheelCollider;
	public WheelCollider frontWheelCollider;
	public WheelCollider backWheelCollider;

	public Transform leftWheel;
	public Transform rightWheel;

	[SerializeField]
	Transform _shadow;
	public Transform Shadow {
		get { return _shadow; }
		// Each assignment lifts the shadow 0.1 units along its own up axis, the same offset Awake
		// gives the serialized shadow.
		set {
			_shadow = value;
                _shadow.Translate(0,0.1f,0f);
		}
	}
    /// <summary>
    /// Speed thresholds in _speed units (not Speed units); GearSound reads them in order as the
    /// upper bounds of successive bands.
    /// </summary>
    public int[] gearSpeed;

	public bool IsGround { get; set; }
	[SerializeField]
	public bool _useMotorSound = false;

	AIMotorMapping _aiMotorMapping;
	RaceCar _raceCar;
	float _steerLean;
	float _speed;
	public float Speed { 
		// Multiplies the per-second speed by 3600/1000; for example, a _speed of 10 reads as 36.
		get { return	_speed * 60f * 60f / 1000f;	}
	}

	public float Pitch { get; protected set; }
	public float Accelerator { get; set; }
	public float Handle { get; set; }

	public float SteerLean { get { return _steerLean; } }
	public enum WallHit {
		No,
		Left,
		Right,
		Front,
	}
	/// <summary>
	/// Result of the previous frame's CheckHitWall; the next Update reads it before moving.
	/// </summary>
	WallHit _hitState;
	public bool _ground;
	public WallHit HitState { get { return _hitState; } }
	SphereCollider _collider;
	public AIDriverController AIDriver { get; protected set; }

	void Awake() {
		_aiMotorMapping = GetComponent<AIMotorMapping>();
		_raceCar = GetComponent<RaceCar>();
		_collider = GetComponent<SphereCollider>();
		_audioSource = GetComponent<rAudioSource>();
		_illumination = GetComponent<IlluminationManager>();
		AIDriver = GetComponent<AIDriverController>();

		// Passes the same limits to AIMotorMapping so Auto steering works within this car's speed
		// and steering range.
		_aiMotorMapping.speedMax = maxSpeed;
		_aiMotorMapping.steerMax = maxSteerAngle;
		SetManual(DriveType);

		if(Shadow) Shadow.Translate(0,0.1f,0f);
	}

	IEnumerator Start () {
		if ( _useMotorSound) {
			// Steps InitSound by hand, yielding once per step, so Start finishes only after all
			// clips are assigned.
			var e = InitSound();
			while( e.MoveNext() ) yield return 0;
		}
	}

	void OnDestroy() {
		
	}
	void Update () {

		// Called before the early return so the motor sources are switched off on the frame
		// running turns false.
		SetRunning( running );
		if( !running ) return;

		// Any sideways stick input takes control back from Auto; nothing in this method switches
		// back to Auto.
		if( DriveType == eDriveType.Auto && GameManager.I.MirarixInput.X != 0 ) {
			DriveType = eDriveType.Manual;
		}

		if( DriveType != _prevDriveType ) {
			SetManual( DriveType );
		}

		float rx = 0f;
		float ry = 0f;
		float rz = 0f;

		float throttle = 0f;
		float handle = 0f;

		bool accel = false;
		bool brake = false;
		
		Vector3 prevPos = transform.position;

		if( DriveType == eDriveType.Manual ) {
			throttle = 1f;
			Handle = handle = GameManager.I.MirarixInput.X;

			// With the default thresholds, Y = -0.7 brakes with Accelerator (-0.7+0.41)/(1-0.41) ≈
			// -0.49, and Y = 0.5 gives (0.5+0.05)/(1-0.05) ≈ 0.58. Between the thresholds throttle
			// stays at 1 but accel is false, so the cap is maxSpeed rather than maxSpeed *
			// accelMaxSpeedRate.
			float ay = GameManager.I.MirarixInput.Y;
			if( ay < brakeGyroThreshold ) {
				brake = true;
				throttle = -1f;
				Accelerator = ( ay - brakeGyroThreshold ) / ( 1 + brakeGyroThreshold );
			} else if ( accelGyroThreshold < GameManager.I.MirarixInput.Y ) {
				accel = true;
				Accelerator = ( ay - accelGyroThreshold ) / ( 1 + accelGyroThreshold );		
			} else {
				Accelerator = 0;
			}

		} else if( DriveType == eDriveType.Auto ) {
			Accelerator = throttle = 1f;
			Handle = handle = _aiMotorMapping.steerInput;

		} else if( DriveType == eDriveType.External) {

		}

		// Yaw for this frame: at a handle of 1 the car turns maxSteerAngle degrees per second; the
		// turn is applied later in the single world-space Rotate call.
		ry += handle * maxSteerAngle * Time.deltaTime;

		if( DriveType != eDriveType.External ) {			
			// check hit wall
			if( _hitState != WallHit.No ) {
				// Below DirtSpeed the wall leaves speed unchanged. For example, _speed 20,
				// DirtSpeed 10, wallSlowSpeed 30 and a frame time of 0.1 gives 17.
				if( DirtSpeed <= _speed ) {
					_speed -= wallSlowSpeed * Time.deltaTime;
					if( _speed < DirtSpeed ) {
						_speed = DirtSpeed;
					}
				}
				if( _wallAudio ) _wallAudio.Play();
				SetWallState( _hitState );
			} else {
				// The 0.25 drag term caps the speed where acceleration * throttle = 0.25 * _speed, so
				// full throttle tends toward 4 * acceleration before the clamps below apply.
				_speed += (acceleration * throttle  - 0.25f * _speed )  * Time.deltaTime;
				// Steering costs 7 units per second squared, scaled by how far the handle is
				// turned.
				_speed -= Mathf.Abs( handle ) * 7 * Time.deltaTime;

				if( accel ) {
					if( maxSpeed * accelMaxSpeedRate < _speed ) _speed = maxSpeed * accelMaxSpeedRate;
				}
				else {
					if( maxSpeed < _speed ) _speed = maxSpeed; 
					else if( throttle < 0 && _speed < maxSpeed * breakMinSpeedRate ) _speed = maxSpeed * breakMinSpeedRate;
				}
				SetWallState( _hitState );
			}

			transform.Translate(0, 0, _speed * Time.deltaTime);

			SetBrakeState( brake );
		}

		// The lean target is opposite to the steering direction; LerpAngle eases toward it at a
		// factor of 5 per second.
		float lean = -Handle * curveLean;
		float preLeanY = _steerLean;
		_steerLean = Mathf.LerpAngle( _steerLean, lean, Time.deltaTime * 5f );
		Print("lean={0}, lean2={1}, curveLean={2}", lean, _steerLean, curveLean );



		if( _illumination.Fv2Illumination ) {
			_illumination.Fv2Illumination.Rot = _steerLean;
		}
		
		if( DriveType != eDriveType.External ) {
			// The wall check runs after this frame's move, and with fix set it may shift and turn
			// the car. A front hit is undone by restoring the position taken before the move.
			_hitState = CheckHitWall( true );
			if( _hitState == WallHit.Front ) {
				transform.position = prevPos;
			}
			// do line cast to ground
			Ray lineCenter = new Ray( transform.position + transform.up * 2, -transform.up );
			Ray lineLeft = new Ray( leftWheelCollider.transform.TransformPoint( leftWheelCollider.center ) + transform.up * 2, -transform.up );
			Ray lineRear = new Ray( backWheelCollider.transform.TransformPoint( backWheelCollider.center ) + transform.up * 2, -transform.up );
			
			RaycastHit hitCenter = new RaycastHit();
			RaycastHit hitLeft = new RaycastHit();
			RaycastHit hitRear = new RaycastHit();
			
			float groundCheckDist = 5f;
			bool onRoad = false;
			Collider c = _raceCar.RaceManager.Course.road.collider;
			Vector3 normal = Vector3.zero;
			if( c.Raycast( lineCenter, out hitCenter, groundCheckDist ) )
				if( c.Raycast( lineLeft, out hitLeft, groundCheckDist ) )
					if( c.Raycast( lineRear, out hitRear, groundCheckDist ) ) {
						Vector3 localPosC = transform.InverseTransformPoint( hitCenter.point );
						Vector3 localPosL = transform.InverseTransformPoint( hitLeft.point );
						Vector3 localPosR = transform.InverseTransformPoint( hitRear.point );
						
						// The cross product is taken in car-local space. On flat road with a level
						// car, rear minus center is (0,0,-b) and left minus center is (-a,0,0),
						// giving (0,ab,0). Both atan2 terms are then 90°, so curveX and curveY are
						// 0.
						Vector3 cross = Vector3.Cross( localPosR - localPosC, localPosL - localPosC );
						Vector3 normalVec = cross.normalized;
						
						Print("normal:{0}, {1}, {2}", normalVec, cross.normalized, Vector3.Cross( hitRear.point - hitCenter.point, hitLeft.point - hitCenter.point ).normalized );
						Print("atan2(y,z)={0}, atan2(y,x)={1}", Mathf.Atan2(normalVec.y, normalVec.z) * Mathf.Rad2Deg, Mathf.Atan2(normalVec.y, normalVec.x) * Mathf.Rad2Deg);

						float curveX = -(Mathf.Atan2(normalVec.y, normalVec.z) * Mathf.Rad2Deg - 90f );
						float curveY = Mathf.Atan2(normalVec.y, normalVec.x) * Mathf.Rad2Deg - 90f;
						// Limits each tilt correction to 5 degrees per second; at a frame time of
						// 0.02 that is 0.1 degrees.
						float deltaRadian = 5f * Time.deltaTime;
                        if (deltaRadian < Mathf.Abs(curveX)) {
                            curveX = (0f < curveX) ? deltaRadian : -deltaRadian;
                        }
                        if (deltaRadian < Mathf.Abs(curveY)) {
                            curveY = (0f < curveY) ? deltaRadian : -deltaRadian;
                        }
                        rx += curveX;
                        rz += curveY;
						
						onRoad = true;
						normal = normalVec;
					}

		
			Print("(rx,ry,rz)=({0},{1},{2})", rx, ry, rz);
			// Pitch toward the road, steering yaw and roll toward the road are applied together
			// about the world axes.
			transform.Rotate( rx, ry, rz, Space.World );
			Print( "up:({0}, {1}, {2}), ({3}, {4}, {5})", normal.x, normal.y, normal.z, transform.up.x, transform.up.y, transform.up.z );

			if( onRoad ) {
				// The car snaps to the center ray's road hit point, which HitOtherCar may move out
				// of a CPU car's area.
				Vector3 afterPos = hitCenter.point + transform.up * 0f;
				HitOtherCar( transform.position, ref afterPos );
				Print("Move:{0}, dif:{1}", afterPos, transform.position - leftWheelCollider.transform.TransformPoint( leftWheelCollider.center ));

				transform.position = afterPos;				
			}

			// If any of the three rays missed, the car is not snapped and IsGround is false.
			IsGround = onRoad;

			// Turns the shadow by the change in lean since the last frame rather than the whole
			// lean.
			Shadow.Rotate( 0, 0, -( _steerLean - preLeanY ) );

			GearSound();
			_illumination.Fv2Illumination.Driving_Speed = _speed;
		}

	}

	void FixedUpdate () {

	}

	void LateUpdate() {
	}

	void OnTriggerEnter( Collider other ) {
	}
	void OnTriggerExit( Collider other ) {
	}
	void OnTriggerStay( Collider other ) {
	}
	/// <summary>
	/// Thresholds on MirarixInput.Y used by Update: below the first the car brakes, above the
	/// second it accelerates.
	/// </summary>
	public float brakeGyroThreshold = -0.41f;
	public float accelGyroThreshold = -0.05f;

	void OnCollisionEnter( Collision collisionInfo ) {	

		
	}
	void OnCollisionExit( Collision collisionInfo ) {
		_ground = true;
		
	}
	void OnCollisionStay( Collision collisionInfo ) {	
	}
	void OnControllerColliderHit( ControllerColliderHit hit ) {
	}
	void OnGUI() {
	}
	void OnBecameVisible() {
	}
	void OnBecameInvisible() {
	}
	void OnApplicationQuit() {
	}

	void OnApplicationPause(bool pause) {
	}

	void OnApplicationFocus(bool pause) {
	}

	void SetManual( eDriveType type ) {
		// Writes both fields so the next Update sees no change.
		DriveType = type;
		_prevDriveType = type;
	}


	/// <summary>
	/// Casts from the front wheel position, checking the right, left and front in that order; the
	/// first hit decides the result. Each ray starts 1 unit behind the wheel on the cast axis and 1
	/// unit up, and reaches 3 units.
	/// </summary>
	WallHit CheckHitWall( bool fix ) {
		Collider c = _raceCar.RaceManager.Course.wall.collider;
		
		Vector3 wheelFrontPos = frontWheelCollider.transform.TransformPoint( frontWheelCollider.center );
		
		// right cast
		Ray line = new Ray( wheelFrontPos - transform.right * 1 + transform.up * 1, transform.right );
		RaycastHit hit;
		float wallCheckDist = 3f;
		if( c.Raycast( line, out hit, wallCheckDist ) ) {
			// hit!!
			if(fix ) {
				// Places the car so the front wheel sits 2 units (wallCheckDist - 1) back from the
				// hit along the ray. Subtracting up cancels the ray's 1-unit lift.
				transform.position = hit.point - line.direction * ( wallCheckDist - 1 ) 
						+ ( transform.position - wheelFrontPos ) - transform.up;
				// do hit direction mapping
				Ray rightline = new Ray( rightWheelCollider.transform.TransformPoint( rightWheelCollider.center ) - transform.right * 1 + transform.up * 1, transform.right );
				Ray backline = new Ray( backWheelCollider.transform.TransformPoint( backWheelCollider.center ) - transform.right * 1 + transform.up * 1, transform.right );
				
				RaycastHit hitRight, hitBack;
				hitBack = new RaycastHit();
				if( c.Raycast( rightline, out hitRight, wallCheckDist * 2 ) 
				   &&   c.Raycast( backline, out hitBack, wallCheckDist * 2 ) ) {
					Vector3 cross = Vector3.Cross( hitRight.point - hitBack.point, hitRight.point - hit.point );
					Vector3 np = cross.normalized;

					// The wall normal comes from three hit points. The car yaws by twice the angle
					// gap per second, so a 30° gap at a frame time of 0.02 turns it 1.2°.
					float difAngleY = -Mathf.DeltaAngle( 180f - Mathf.Atan2(np.z, np.x) * Mathf.Rad2Deg, transform.eulerAngles.y );
					
					transform.Rotate( 0, difAngleY * Time.deltaTime * 2, 0 );
				}
			}
			
			Print("right wall hit! {0}<={1} ", hit.point, hit.distance );
				
			return WallHit.Right;
		}
		// left cast
		line = new Ray( wheelFrontPos + transform.right * 1 + transform.up * 1, -transform.right );
		if( c.Raycast( line, out hit, wallCheckDist ) ) {
			// hit!!
			if(fix ) {
				transform.position = hit.point - line.direction * ( wallCheckDist - 1 ) 
						+ ( transform.position - wheelFrontPos ) - transform.up;
				// do hit direction mapping
				Ray leftline = new Ray( leftWheelCollider.transform.TransformPoint( leftWheelCollider.center ) + transform.right * 1 + transform.up * 1, -transform.right );
				Ray backline = new Ray( backWheelCollider.transform.TransformPoint( backWheelCollider.center ) + transform.right * 1 + transform.up * 1, -transform.right );
				
				RaycastHit hitLeft, hitBack;
				hitBack = new RaycastHit();
				if( c.Raycast( leftline, out hitLeft, wallCheckDist * 2 ) 
				   &&   c.Raycast( backline, out hitBack, wallCheckDist * 2 ) ) {
					Vector3 cross = Vector3.Cross( hitLeft.point - hitBack.point, hitLeft.point - hit.point );
					// The left side mirrors the right, so the normal is negated and the angle
					// formula changes sign to match.
					Vector3 np = -cross.normalized;
					float difAngleY = -Mathf.DeltaAngle( -Mathf.Atan2(np.z, np.x) * Mathf.Rad2Deg, transform.eulerAngles.y );
					transform.Rotate( 0, difAngleY * Time.deltaTime * 2, 0 );
				}
			}
			Print("left wall hit! {0}<={1} ", hit.point, hit.distance );

			return WallHit.Left;
		}

		// front check
		line = new Ray( wheelFrontPos - transform.forward * 1 + transform.up * 1, transform.forward );
		if( c.Raycast( line, out hit, wallCheckDist ) ) {
			// hit!!
			if(fix ) {
			}
			Print("left wall hit! {0}<={1} ", hit.point, hit.distance );

			return WallHit.Front;
		}

		return WallHit.No;
	}

	/// <summary>
	/// Only the player car is adjusted. It takes the first CPU car within 1.5 × PersonalAreaRadius
	/// of the proposed position, for example 3 when the radius is 2. It moves next onto that circle
	/// along the line from the CPU car and returns whether it changed next.
	/// </summary>
	bool HitOtherCar( Vector3 now, ref Vector3 next ) {
		if( _raceCar.type != RaceCar.Type.Player ) return false;
		float radius = PersonalAreaRadius * 1.5f;
		Vector3 nextPos = next;
		RaceCar other = _raceCar.RaceManager.CarList.Find( ( car ) => {
			return car != _raceCar && car.type == RaceCar.Type.CPU
					&& (car.transform.position - nextPos).magnitude < radius;
		} );

		if( other != null ) {
			Vector3 difN = next - other.transform.position;
			Vector3 scaleDif = difN.normalized * radius;
			Vector3 nextOther = other.transform.position + scaleDif;
			next = nextOther - rigidbody.velocity * Time.fixedDeltaTime;

			return true;
		}
		return false;
	}

	rAudioSource _audioSource;
	AudioSource _motorAudio;
	AudioSource _motorAudioLow;
	AudioSource _motorAudioMid;
	AudioSource _brakeAudio;
	AudioSource _wallAudio;
	IlluminationManager _illumination;

	/// <summary>
	/// Creates five sources and starts five loads, then yields each frame until all report IsReady.
	/// The three engine layers share the "motor" clip at different volumes and start looping at
	/// pitch 0.1. The wall and brake loops are only set up here; Update and SetBrakeState play
	/// them.
	/// </summary>
	IEnumerator InitSound() {
		_motorAudio = _audioSource.CreateAudioSource();
		_motorAudioLow = _audioSource.CreateAudioSource();
		_motorAudioMid = _audioSource.CreateAudioSource();
		_wallAudio = _audioSource.CreateAudioSource();
		_brakeAudio = _audioSource.CreateAudioSource();

		AppendFileLoader loader = GameManager.I.SoundManager.LoadSE("motor");
		AppendFileLoader loaderH = GameManager.I.SoundManager.LoadSE("motor");
		AppendFileLoader loaderL = GameManager.I.SoundManager.LoadSE("motor");
		AppendFileLoader loaderW = GameManager.I.SoundManager.LoadSE("autocontrol");
		AppendFileLoader loaderB = GameManager.I.SoundManager.LoadSE("car-brake");
		
		while( !loader.IsReady || !loaderH.IsReady || !loaderL.IsReady 
		      	|| !loaderW.IsReady || !loaderB.IsReady )
			yield return 0;
		
		_motorAudio.clip = loader.File as AudioClip;
		_motorAudio.loop = true;
		_motorAudio.volume = 0.5f;
		_motorAudio.playOnAwake = false;
		_motorAudio.pitch = 0.1f;
		_motorAudio.Play();

		_motorAudioLow.clip = loaderL.File as AudioClip;
		_motorAudioLow.loop = true;
		_motorAudioLow.volume = 0.4f;
		_motorAudioLow.playOnAwake = false;
		_motorAudioLow.pitch = 0.1f;
		_motorAudioLow.Play();

		_motorAudioMid.clip = loaderH.File as AudioClip;
		_motorAudioMid.loop = true;
		_motorAudioMid.volume = 0.6f;
		_motorAudioMid.playOnAwake = false;
		_motorAudioMid.pitch = 0.1f;
		_motorAudioMid.Play();

		_wallAudio.clip = loaderW.File as AudioClip;
		_wallAudio.loop = true;
		_wallAudio.playOnAwake = false;

		_brakeAudio.clip = loaderB.File as AudioClip;
		_brakeAudio.loop = true;
		_brakeAudio.playOnAwake = false;


		loader.Dispose();
		loaderH.Dispose();
		loaderL.Dispose();
		loaderB.Dispose();

		rUnityUtility.SafeDestroy( loader );
		rUnityUtility.SafeDestroy( loaderL );
		rUnityUtility.SafeDestroy( loaderH );
		rUnityUtility.SafeDestroy( loaderW );
		rUnityUtility.SafeDestroy( loaderB );
	}

	/// <summary>
	/// Does nothing until InitSound has run. Pitch is the position within the current band plus
	/// 0.8, capped at 2. For example, with gearSpeed {10,20,30} and _speed 15, i is 1, the band is
	/// 10 to 20, and pitch is 1.3. Above the last entry the band ends at maxSpeed.
	/// </summary>
	void GearSound() {
		if( !_motorAudio ) return;
		int i = 0;
		for( ; i < gearSpeed.Length; ++i ) {
			if( _speed <= gearSpeed[i] ) break;
		}
		float before, next;
		if( i == 0 ) {
			before = 0;
			next = gearSpeed[i];
		} else if( gearSpeed.Length <= i ) {
			before = gearSpeed[gearSpeed.Length - 1];
			next = maxSpeed;
		} else {
			before = gearSpeed[ i - 1 ];
			next = gearSpeed[ i ];
		}
		
		float pitch = (float)( ( Mathf.Abs(_speed) - before ) / ( next - before) + 0.8 );
		if( 2f < pitch ) pitch = 2f;
		
		Pitch = pitch;
		_motorAudio.pitch = pitch; 
		_motorAudioLow.pitch = pitch;
		_motorAudioMid.pitch = pitch; 
	}

	bool _prevRunning = false;
	/// <summary>
	/// Acts only when the flag changes. Because _prevRunning starts false, the first true enables
	/// the motor layers and restarts them.
	/// </summary>
	void SetRunning(bool flg) {
		if( _prevRunning != flg ) {
			_prevRunning = flg;
			if( _motorAudio ) {
				_motorAudio.enabled = _motorAudioMid.enabled = _motorAudioLow.enabled = flg;
				if( flg ) {
					_motorAudio.Play();
					_motorAudioLow.Play();
					_motorAudioMid.Play();
				}
			}
		}
	}
	/// <summary>
	/// Called every frame outside External mode; it switches the brake sound and tail lamp
	/// together.
	/// </summary>
	void SetBrakeState(bool onoff) {
		if( onoff ) {
			if( _brakeAudio ) _brakeAudio.Play();
			if( _illumination.Fv2Illumination ) {
				_illumination.Fv2Illumination.OnOffTailLamp( true );
			}
			
		} else {
			if( _brakeAudio ) _brakeAudio.Stop();
			if( _illumination.Fv2Illumination ) {
				_illumination.Fv2Illumination.OnOffTailLamp( false );
			}
		}
		
	}

	/// <summary>
	/// No turns both side lamps off, Left lights the left lamp, and Right or Front lights the right
	/// lamp. A lit lamp stays on until a No frame.
	/// </summary>
	void SetWallState( WallHit hit ) {
		if( hit == WallHit.No ) {
			if( _illumination.Fv2Illumination ) {
				_illumination.Fv2Illumination.OnOffLeftLamp( false );
				_illumination.Fv2Illumination.OnOffRightLamp( false );
			}
		} else {
			if( _illumination.Fv2Illumination ) {
				if( hit == WallHit.Left ) {
					_illumination.Fv2Illumination.OnOffLeftLamp( true );
				} else {
					_illumination.Fv2Illumination.OnOffRightLamp( true );
				}
			}
		}
	}

	void Print( string format, params object[] args ) {
	}
}
