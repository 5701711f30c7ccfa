/*
 * Runs the jump scene. Start applies the chosen illumination to the car, fades in and waits for a
 * touch. It then picks a random jump level and camera and parents the car under that level's
 * animation object. Update counts down subobCameraChangeTime, then switches from the level's own
 * camera to the chosen camera object's first child. The OnGUI buttons load scenes directly.
 */
using UnityEngine;
using System.Collections;

using Alvanix.rLib;

public class JumpMode : MonoBehaviour
{
		public GameObject car;
		public float subobCameraChangeTime;

		bool _start = false;
		Transform _camera;
		Transform _jump;

		float _cameraTime;

		private void Awake()
		{

		}

		IEnumerator Start ()
		{

				var im = car.GetComponent<IlluminationManager> ();
				if (im) {
						// UseIllumination is the zero-based garage index; Change takes the one-based
						// id, as its other callers pass it. A negative value falls back to Normal.
						int illumination = GameManager.I.GameData.Temporary.UseIllumination + 1;
						if (illumination <= 0)
								illumination = (int)IlluminationManager.eType.Normal;
						im.Change (illumination);
				}
				// If the car has no IlluminationManager, the wait is skipped.
				while (im && !im.IsReady)
						yield return 0;

			GameManager.I.Fade.FadeIn(1.0f);
			while (GameManager.I.Fade.IsBusy)
				yield return 0;

			// The jump does not start until the screen is touched.
			while(!GameManager.I.Touch.IsTouchNow)
				yield return 0;
				
				SetupJump ();
		// Update does nothing until this flag is set, so the camera countdown starts only after
		// SetupJump.
		_start = true;
		}
		
		void OnDestroy ()
		{
				
		}
		
		void Update ()
		{
				if (!_start)
						return;

				// Zero or less means no countdown. If subobCameraChangeTime is 0, the camera never
				// switches.
				if(0.0f < _cameraTime)
				{
						_cameraTime -= Time.deltaTime;
						if(_cameraTime <= 0.0f)
						{
								_camera.GetChild(0).gameObject.SetActive(true);
								_jump.GetComponentInChildren<Camera>().gameObject.SetActive(false);
						}
				}
		}
		
		void FixedUpdate ()
		{
				
		}
		
		void LateUpdate ()
		{
				
		}

		void OnGUI ()
		{
				if (GUI.Button (new Rect (0, 0, 200, 45), "Home")) {
						// These load scenes directly, without GameManager's fade, save or cleanup.
						Application.LoadLevel ("HomeMenu");
				}
				if (GUI.Button (new Rect (0, 50, 200, 45), "Restart")) {
						Application.LoadLevel (Application.loadedLevel);
				}
		}

		void OnWillRenderObject ()
		{

		}
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{

		}

		void OnPreCull ()
		{
		}
		void OnPreRender ()
		{
		}
		void OnPostRender ()
		{
		}

		void OnBecameVisible ()
		{
		}
		void OnBecameInvisible ()
		{
		}

		void OnApplicationQuit ()
		{
		}
		void OnApplicationPause (bool pause)
		{
		}

		void OnApplicationFocus (bool pause)
		{
		}

		void SetupJump ()
		{

		// Next's upper bound is inclusive, so level is 1 or 2 and the camera 'A' or 'B'.
		int level = rRandom.sCommon.Next (1, 2);
		char camera = (char)('A' + rRandom.sCommon.Next (0, 1));

		string objName = string.Format ("fv_jump_{0}_{1}", level, camera);
		string levelName = string.Format ("fv_jump_level_{0}_anim", level);

		_camera = transform.Find (objName);
		_camera.gameObject.SetActive (true);
		_jump = transform.Find (levelName);
		_jump.gameObject.SetActive (true);
		// The car keeps its world pose while it moves under the level animation, and is then
		// turned 180 degrees around Y.
		rUnityUtility.SetParentKeepTransform(car.transform, _jump.transform);

		car.transform.Rotate(new Vector3(0, 180, 0));

		// The chosen camera's child stays off until the countdown ends. For example, a value of 2
		// switches the camera about 2 seconds after the touch.
		_camera.GetChild(0).gameObject.SetActive(false);
		_cameraTime = subobCameraChangeTime;
		}
}
