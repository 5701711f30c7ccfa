/*
 * A temporary trigger sphere that pulls coins toward its centre. Start sizes the SphereCollider to
 * range. Trigger enters and exits keep a list of coin transforms inside the sphere, and LateUpdate
 * moves each listed transform toward the centre. Update destroys the object once time runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using Alvanix.rLib;



[RequireComponent(typeof(SphereCollider))]
public class ItemGather : MonoBehaviour
{
    public float range;
    public float speed;
    /// <summary>
    /// Seconds left; counted down in Update, and the object is destroyed once it drops below zero.
    /// </summary>
    public float time;

    List<Transform> _itemList;


    #region UNITY

    void Awake()
    {
        this._itemList = new List<Transform>();
    }

    void Start()
    {
        var collider = this.GetComponent<SphereCollider>();
        // Start runs after Awake and after the frame's AddComponent call returns, so values set
        // right after AddComponent, as ItemMagnet does, are in place when the radius is taken.
        collider.radius = this.range;
    }

    void OnDestroy()
    {
    }
    void Update()
    {
        this.time -= Time.deltaTime;
        if (this.time < 0f)
        {
            rUnityUtility.SafeDestroy(this.gameObject);
        }
    }

    void FixedUpdate()
    {
    }

    void LateUpdate()
    {
        // Destroyed coins compare equal to null in Unity, so they are dropped before moving.
        this._itemList.RemoveAll((item) => 
        {
            return (!(bool)item);
        });
        foreach (Transform item in this._itemList)
        {
            if (item)
            {
                var toCentre = this.transform.position - item.position;
                // Each frame moves an item speed times deltaTime toward the centre; speed 10 at
                // 0.02 s moves it 0.2 units.
                item.position += toCentre.normalized * this.speed * Time.deltaTime;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders sharing this object's tag whose parent holds an ItemCoin are taken, each
        // at most once.
        if (other.tag == this.tag && other.transform.parent.GetComponent<ItemCoin>() && (!this._itemList.Contains(other.transform)))
        {
            this._itemList.Add(other.transform);
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == this.tag && this._itemList.Contains(other.transform))
        {
            this._itemList.Remove(other.transform);
        }
    }
    void OnTriggerStay(Collider other)
    {
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
    }
    void OnCollisionExit(Collision collisionInfo)
    {
    }
    void OnCollisionStay(Collision collisionInfo)
    {
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    void OnGUI()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationFocus(bool pause)
    {
    }
    #endregion
}
