/*
 * Tracks trigger contact. Entering any trigger sets IsContactWall and leaving any trigger clears
 * it, whatever the other collider is. IsContactCar is never set here, and both setters are
 * protected so subclasses can set them.
 */
using UnityEngine;

public class MirarixContactManager : MonoBehaviour
{
	public bool IsContactWall
    {
        get;
        protected set;
    }

	public bool IsContactCar
    {
        get;
        protected set;
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void Update()
    {

    }

    void FixedUpdate()
    {

    }

    void LateUpdate()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        IsContactWall = true;
    }

    /// <summary>
    /// With overlapping triggers, leaving one clears the flag even while another is still touched.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        IsContactWall = false;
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

    void OnWillRenderObject()
    {
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
    }

    void OnPreCull()
    {
    }

    void OnPreRender()
    {
    }

    void OnPostRender()
    {
    }

    void OnBecameVisible()
    {
    }

    void OnBecameInvisible()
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
}
