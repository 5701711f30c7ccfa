/*
 * Abstract base for the buttons, scrollbar and slider: it holds a GUIStyle for the normal, hover
 * and active images, the push, hold, release and drop flags read by other components, and the
 * enable state that subclasses define. OnEnable clears all four flags.
 */
using UnityEngine;

public abstract class rIButton : MonoBehaviour {
	
	public GUIStyle	_style = new GUIStyle();
	public bool push { get; set; }
	public bool hold { get; set; }
	public bool release { get; set; }
	public bool drop { get; set; }
	public abstract void SetEnable( bool enable );
	public abstract bool GetEnable();

	public void SetButton( Texture2D normal, Texture2D hover, Texture2D active ) {
		
		_style.normal.background = normal;
		_style.hover.background = hover;
		_style.active.background = active;
		
		if ( renderer ) {
			// A renderer, when present, shows the normal image on its own material.
			renderer.material.mainTexture = normal;
		}
		
	}
	
	void OnEnable() {
		drop = release = hold = push = false;
	}

	void OnDisable() {
	}
	
}
