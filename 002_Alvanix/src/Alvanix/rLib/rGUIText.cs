/*
 * Places a GUIText from a pixel-style position and anchor. Awake zeroes the local x/y so that
 * placement rests on rGraphicsUtility.SetGUITextInfo, which Start applies once with _pos and
 * _anchor. The text property reads and writes the component directly on each access.
 */
using UnityEngine;



namespace Alvanix.rLib {
	[RequireComponent( typeof( GUIText ) )]
	public class rGUIText : MonoBehaviour {

		public Vector2		_pos;							//! 配置
		public TextAnchor	_anchor;						//! アンカー
		public int			_depth;							//! 深度

		public string text {
			get {
				return GetComponent<GUIText>().text;
			}
			set {
				GetComponent<GUIText>().text = value;
			}
		}

		public void Initialize() {
			Vector3 pos = transform.localPosition;
			pos.x = pos.y = 0.0f;
			transform.localPosition = pos;
		}
		
		/// <summary>
		/// Layout is applied only in Start, so call this again after changing _pos or _anchor at
		/// run time.
		/// </summary>
		public void SetGUIText() {
			GUIText guiText = GetComponent<GUIText>();
			rGraphicsUtility.SetGUITextInfo( _pos, _anchor, guiText );
		}
		
		
		void Awake() {
			Initialize();
		}

		void Start () {
			SetGUIText();
		}
		
		void OnDestroy() {
		}

		void Update () {
		}

		void FixedUpdate () {
		}
		
		void LateUpdate () {
		}
		
		void OnTriggerEnter( Collider other ) {
		}
		
		void OnTriggerExit( Collider other ) {
		}
		
		void OnTriggerStay( Collider other ) {
		}
		
		void OnCollisionEnter( Collision collisionInfo ) {
		}
		
		void OnCollisionExit( Collision collisionInfo ) {
		}

		void OnCollisionStay( Collision collisionInfo ) {
		}
		
		void OnControllerColliderHit( ControllerColliderHit hit ) {
		}

		void OnGUI() {
		}

		void OnWillRenderObject() {
		}

		void OnRenderImage( RenderTexture source, RenderTexture destination ) {
		}

		void OnPreCull() {
		}

		void OnPreRender() {
		}

		void OnPostRender() {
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
	}
}
