/*
 * Static helpers over Unity's Transform hierarchy: finding components or named children up to the
 * root or down the tree, loading Resources prefabs and reparenting them with their local pose
 * restored, and setting a layer on a whole subtree. SafeDestroy variants destroy only live objects
 * and clear or return null for the caller's reference. The coroutine wrappers use a delegate's
 * Target as the MonoBehaviour host and start or stop the routine there.
 */
namespace Alvanix.rLib {
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	/**
	@brief	
			Utility code for unity.
	*/
	public static class rUnityUtility {
		/// <summary>
		/// Coroutine signatures for the wrappers below, which need the delegate to point at an
		/// instance method of a MonoBehaviour.
		/// </summary>
		public delegate IEnumerator UnityThread();
		public delegate IEnumerator UnityThread<T>(T param);
		public delegate IEnumerator UnityThread<T1, T2>(T1 param1, T2 param2);
		public delegate IEnumerator UnityThread<T1, T2, T3>(T1 param1, T2 param2, T3 param3);
		public delegate IEnumerator UnityThread<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3, T4 param4);

		//==================================================
		// QUERIES
		//==================================================

		public static GameObject CreateGameObject(string name, Transform parent) {
			// Assigning parent before localPosition places the new object at the parent's origin;
			// with a null parent it sits at the world origin.
			return new GameObject(name) {
				transform = { parent = parent, localPosition = Vector3.zero }
				,
			};
		}
		/**
		@brief Find if gameobject have type's component til root.
		*/
		public static Type GetComponentInParent<Type>(GameObject gameObject) where Type : MonoBehaviour {
			Type com = null;
			Transform parent = gameObject.transform;
			// The loop body is empty: the condition fetches the component, starting with the
			// object itself, and stops at the first hit, leaving null once parent runs past the
			// root.
			for(; parent && (com=parent.GetComponent<Type>())==null; parent=parent.parent) { }
			return com;
		}
		public static IEnumerator GetComponentInParents<Type>(GameObject gameObject) where Type : MonoBehaviour {
			List<Type> result = new List<Type>();
			Type com = null;
			// Collects every matching component from the object up to the root, nearest first, and
			// hands back an enumerator over that list.
			for(Transform parent=gameObject.transform; parent; parent=parent.parent) {
				com = parent.GetComponent<Type>();
				if(com!=null) {
					result.Add(com);	
				}
			}
			return result.GetEnumerator();
		}
		/**
		@brief Find if gameobject have type's component.
		*/
		public static Type GetComponentInChildrenRecursively<Type>(Transform parent) where Type : MonoBehaviour {
			Type com = parent.GetComponentInChildren<Type>();
			if(com!=null) { return com; }
			for(int i=0; i<parent.childCount; ++i) {
				com = GetComponentInChildrenRecursively<Type>(parent.GetChild(i));
				if(com!=null) { return com; }
			}
			return null;
		}
		public static IEnumerable<Type> GetComponentsInChildrenRecursively<Type>(Transform parent) where Type : MonoBehaviour {
			foreach(Type com in parent.GetComponents<Type>()) { yield return com; }
			for(int i=0; i<parent.childCount; ++i) {
				foreach(Type com in GetComponentsInChildrenRecursively<Type>(parent.GetChild(i))) { yield return com; }
			}
		}
		/**
		@brief Find child in transform recursively.
		*/
		public static Transform FindRecursively(Transform tr, string name) {
			if(!tr) { return null; }
			// Direct children of tr are checked first; only then is each child's subtree searched
			// in index order, so a match under child 0 wins over one under child 1.
			Transform child = tr.Find(name);
			if(child) { return child; }
			for(int i=0; i<tr.childCount; i++) {
				child = FindRecursively(tr.GetChild(i), name);
				if(child) { return child; }
			}
			return null;
		}
		/**
		@brief Set parent and keep transform.
		*/
		public static void SetParentKeepTransform(Transform child, Transform parent) {
			if(!child) { return; }
			// Local values are saved before reparenting and written back after it, so the child
			// keeps its old offset, rotation and scale relative to the new parent.
			Vector3 pos = child.transform.localPosition;
			Vector3 scale = child.transform.localScale;
			Quaternion rot = child.transform.localRotation;
			child.parent = parent;
			child.transform.localPosition = pos;
			child.transform.localScale = scale;
			child.transform.localRotation = rot;
		}
		//==================================================
		// MAKES
		//==================================================

		/**
		@brief Make a GameObject from Assets/Resources/*name*.prefab.
		*/
		public static GameObject CreatePrefab(string name) { return CreatePrefab(name, null); }
		/**
		@brief	Create a GameObject from Assets/Resources/*name*.prefab and set parent.
		@param	parent	parent's transform.
		*/
		public static GameObject CreatePrefab(string name, GameObject parent) {
			// The name is a path under a Resources folder without extension; when nothing loads,
			// null is returned and nothing is instantiated.
			Object prefab = Resources.Load(name);
			if(prefab) {
				GameObject instance = Object.Instantiate(prefab) as GameObject;
				if(instance!=null && parent!=null) {
					SetParentKeepTransform(instance.transform, parent.transform);
				}
				return instance;
			} else {
				return null;
			}
		}
		//==================================================
		// COMMANDS
		//==================================================
		//--------------------------------------------------
		// Layer
		//--------------------------------------------------
		/**
		@brief Set layer recursive.
		*/
		public static void SetLayerRecursively(GameObject go, string name) {
			SetLayerRecursively(go, LayerMask.NameToLayer(name));
		}
		/**
		@brief Set layer recursive.
		*/
		public static void SetLayerRecursively(GameObject go, int layer) {
			go.layer = layer;
			// Sets go first, then recurses into every child, so the whole subtree ends up on the
			// same layer.
			for(int i=go.transform.childCount-1; 0<=i; --i) {
				SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
			}
		}
		//--------------------------------------------------
		/**
		@brief	Destroy gameobject if it's exist and set variable's gameobject to null.
		*/
		public static void SafeDestroy<T>(ref T go) where T : Object {
			// The implicit bool test is false for null and for objects Unity has already
			// destroyed; Destroy runs at the end of the frame, but the caller's variable is
			// cleared now.
			if(go) { Object.Destroy(go); }
			go = null;
		}
		/**
		@brief	Destroy gameobject if it's exist and return null.
		*/
		public static GameObject SafeDestroy<T>(T go) where T : Object {
			if(go) { Object.Destroy(go); }
			return null;
		}
		/**
		@brief	Destroy gameobject after delay if it's exist and return null.
		*/
		public static GameObject SafeDestroy<T>(T go, float delay) where T : Object {
			if(go) { Object.Destroy(go, delay); }
			return null;
		}
		/**
		@brief	Destroy gameobject immediately if it's exist and set variable's gameobject to null.
		*/
		public static void SafeDestroyImmediate<T>(ref T go) where T : Object {
			if(go) { Object.DestroyImmediate(go); }
			go = null;
		}
		/**
		@brief	Destroy gameobject immediately if it's exist.
		*/
		public static void SafeDestroyImmediate<T>(T go) where T : Object {
			if(go) { Object.DestroyImmediate(go); }
		}
		//--------------------------------------------------
		public static Coroutine StartCoroutine(UnityThread func) {
			// A delegate to a static method has no Target, so the cast gives null and no coroutine
			// is started.
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				// Starting by method name lets StopCoroutine below stop it by the same name; Unity
				// looks the name up on the host instance.
				return instance.StartCoroutine(func.Method.Name);
			}
			return null;
		}
		public static Coroutine StartCoroutine<T>(UnityThread<T> func, params T[] param) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				// The routine takes one value: the first one given, or the default when none is.
				return instance.StartCoroutine(func.Method.Name, 0 < param.Length ? param[0] : default(T));
			}
			return null;
		}
		public static Coroutine StartCoroutine<T>(UnityThread<T> func, T param) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				return instance.StartCoroutine(func.Method.Name, param);
			}
			return null;
		}
		public static Coroutine StartCoroutine<T1, T2>(UnityThread<T1, T2> func, T1 param1, T2 param2) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				// With two or more parameters the delegate is invoked directly and its enumerator
				// started, so StopCoroutine by name does not reach these routines.
				return instance.StartCoroutine(func(param1, param2));
			}
			return null;
		}
		public static Coroutine StartCoroutine<T1, T2, T3>(UnityThread<T1, T2, T3> func, T1 param1, T2 param2, T3 param3) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				return instance.StartCoroutine(func(param1, param2, param3));
			}
			return null;
		}
		public static Coroutine StartCoroutine<T1, T2, T3, T4>(UnityThread<T1, T2, T3, T4> func, T1 param1, T2 param2, T3 param3, T4 param4) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				return instance.StartCoroutine(func(param1, param2, param3, param4));
			}
			return null;
		}
		public static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator e) {
			if(m) { return m.StartCoroutine(e); }
			return null;
		}
		//--------------------------------------------------
		public static void StopCoroutine(UnityThread func) {
			// Stops routines started on the delegate's instance under the delegate's method name;
			// does nothing for static-method delegates.
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				instance.StopCoroutine(func.Method.Name);
			}
		}
		public static void StopCoroutine<T>(UnityThread<T> func) {
			MonoBehaviour instance = func.Target as MonoBehaviour;
			if(instance) {
				instance.StopCoroutine(func.Method.Name);
			}
		}
	}

}
