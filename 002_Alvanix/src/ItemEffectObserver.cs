/*
 * Destroys its own GameObject once the child named effect1 has no children left, checked every
 * frame.
 */
using UnityEngine;


public class ItemEffectObserver : MonoBehaviour
{
	Transform _root;

    void Awake()
    {
        this._root = this.transform.FindChild("effect1");
    }

	void Update()
	{
        if (this._root.childCount <= 0)
        {
            GameObject.Destroy(this.gameObject);
        }
	}
}
