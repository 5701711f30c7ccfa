/*
 * Keeps the object at its starting local pose under its parent every frame. On trigger or
 * collision contact it nudges itself, or its target, in small steps until the contact point is
 * outside its own bounds. Update's reset means a trigger push lasts only until the next frame.
 */
using UnityEngine;
using System.Linq;

public class MirarixPersonalArea : MonoBehaviour {

	public Transform target;


	Vector3 _originPos;
	Quaternion _originRotation;

	void Awake() {
		// Stores the local pose that Update restores each frame.
		_originPos = transform.localPosition;
		_originRotation = transform.localRotation;
	}

	void Start( ) {
	}

	void OnDestroy() {
	}

	void Update() {
		transform.localPosition = _originPos;
		transform.localRotation = _originRotation;
	}

	void FixedUpdate () {
	}

	void LateUpdate() {

	}

	void OnTriggerEnter( Collider other ) {
		Ray ray = new Ray( transform.position, transform.forward );
		RaycastHit hit;
		// Casts forward repeatedly; while the first thing hit is the entered collider at a point
		// inside this object's bounds, it steps back 0.1 units.
		while( Physics.Raycast( ray, out hit ) ) {
			if( hit.collider == other && collider.bounds.Contains( hit.point ) ) {
				transform.Translate( -transform.forward * 0.1f);	
			} else break;
		}
	}

	void OnTriggerExit( Collider other ) {
	}

	void OnTriggerStay( Collider other ) {
	}

	void OnCollisionEnter( Collision collisionInfo ) {
		// Uses the contact nearest the target and moves the target by 1% of the gap per step, with
		// its vertical part taken from the target's forward direction. It then adds one final 10%
		// push.
		var contact = collisionInfo.contacts.OrderBy((c) => { return (c.point - target.position).magnitude; }).First();

		while( collider.bounds.Contains( contact.point ) ) {
			Vector3 delta = (target.position - contact.point) * 0.01f;
			delta.y = target.forward.y * 0.01f;
			target.Translate( delta );
		}

		Vector3 dif = (target.position - contact.point) * 0.1f;
		dif.y = target.forward.y* 0.1f;
		target.Translate(dif);
	}
	void OnCollisionExit( Collision collisionInfo ) {
	}
	void OnCollisionStay( Collision collisionInfo ) {
		// Uses the contact nearest this object and pushes the target in 10% steps while the point
		// stays inside the bounds.
		var contact = collisionInfo.contacts.OrderBy((c) => { return (c.point - transform.position).magnitude; }).First();

		while( collider.bounds.Contains( contact.point ) ) {
			Vector3 dif = (target.position - contact.point) * 0.1f;
			dif.y = -target.forward.y * 0.1f;
			target.Translate(dif);

		}
	}
	void OnControllerColliderHit( ControllerColliderHit hit ) {
	}

	void OnGUI() {
	}

	void OnWillRenderObject() {
	}

	void OnRenderImage( RenderTexture source ,RenderTexture destination ) {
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
