/*
 * Collects every active component of type T, from the whole scene or only under the given parents,
 * and skips any whose root is exclude. Start deactivates the GameObjects of the collected
 * components and Finish reactivates them. The list is fixed when Init runs, so Init must come
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class rComponentCover<T> where T : Component {
	List<T> _components = new List<T>(); 

	public void Init( Transform[] parents, Transform exclude ) {

		_components.Clear();
		if( parents == null ) {

			T cmp;
			var found = UnityEngine.Object.FindObjectsOfType( typeof(T) );
			for (int i = 0; i < found.Length; i++)
			{
				cmp = ( T )found[i];
				// Objects already inactive are not collected, so Finish does not switch them on.
				if ( cmp.transform.root != exclude && cmp.gameObject.activeInHierarchy) {
					_components.Add( cmp );
				}
			}
		} else {
			foreach( Transform t in parents ) {
				foreach( var cmp in t.GetComponentsInChildren<T>() ) {
					if ( cmp.transform.root != exclude && cmp.gameObject.activeInHierarchy) {
						_components.Add( cmp );
					}
				}
			}
		}
	}

	public void Start() {
		foreach( T cmp in _components ) {
			cmp.gameObject.SetActive( false );
		}
	}
	public void Finish() {
		foreach( T cmp in _components ) {
			cmp.gameObject.SetActive( true );
		}
	}
}
