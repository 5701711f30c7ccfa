/*
 * Bootstraps the game from a scene object: Awake creates the GameManager instance and Start then
 * loads save data slot 0 through GameManager.I, relying on Unity calling Awake before Start. Every
 * other Unity message handler here has an empty body.
 */
using UnityEngine;

public class GameStart : MonoBehaviour
{
	//===============================================================================//
	// 初期化
	//===============================================================================//
	private void
	Awake()
	{
		// Kept in Awake rather than Start because the save-data load in Start goes through
		// GameManager.I and must come after instance creation.
		GameManager.CreateInstance();
	}
	
	//---------------------------------------------------------------------------//
	// 初回フレーム
	//---------------------------------------------------------------------------//
	private void
	Start()
	{
		// セーブデータをロード
		GameManager.I.LoadGameSaveData(0);
	}
	
	//---------------------------------------------------------------------------//
	// 開放
	//---------------------------------------------------------------------------//
	private void
	OnDestroy()
	{
	}
	
	
	
	//===============================================================================//
	// 更新
	//===============================================================================//
	private void
	Update()
	{
	}

	/// <summary>
	/// Unity calls FixedUpdate on the fixed physics timestep, so it may run zero or several times
	/// per rendered frame.
	/// </summary>
	private void
	FixedUpdate()
	{
	}
	
	private void
	LateUpdate()
	{
	}
	
	
	
	//===============================================================================//
	// 当たり判定
	//===============================================================================//
	private void
	OnTriggerEnter( Collider other )
	{
	}

	/// <summary>
	/// Trigger messages arrive only when this object has a collider and one side of the contact has
	/// a Rigidbody.
	/// </summary>
	private void
	OnTriggerExit( Collider other )
	{
	}
	
	private void
	OnTriggerStay( Collider other )
	{
	}
	
	
	private void
	OnCollisionEnter( Collision collisionInfo )
	{
	}
	
	private void
	OnCollisionExit( Collision collisionInfo )
	{
	}
	
	private void
	OnCollisionStay( Collision collisionInfo )
	{
	}
	
	
	/// <summary>
	/// Sent only while a CharacterController on this object collides during a Move.
	/// </summary>
	private void
	OnControllerColliderHit( ControllerColliderHit hit )
	{
	}
	
	
	
	//===============================================================================//
	// 描画
	//===============================================================================//
	private void
	OnGUI()
	{
	}
	
	private void
	OnWillRenderObject()
	{
	}
	
	private void
	OnRenderImage(RenderTexture source , RenderTexture destination)
	{
	}
	
	/// <summary>
	/// OnPreCull, OnPreRender, OnPostRender and OnRenderImage are sent only to scripts attached to
	/// a camera.
	/// </summary>
	private void
	OnPreCull()
	{
	}

	private void
	OnPreRender()
	{
	}

	private void
	OnPostRender()
	{
	}
	
	/// <summary>
	/// Visibility messages need a Renderer on this object and track whether any camera can see it.
	/// </summary>
	private void
	OnBecameVisible()
	{
	}
	
	private void
	OnBecameInvisible()
	{
	}
	
	
	
	//===============================================================================//
	// システム周り
	//===============================================================================//
	//---------------------------------------------------------------------------//
	// アプリケーションの終了
	//---------------------------------------------------------------------------//
	private void
	OnApplicationQuit()
	{
	}
	
	//---------------------------------------------------------------------------//
	// ポーズ
	//---------------------------------------------------------------------------//
	private void
	OnApplicationPause( bool pause )
	{
	}
	
	//---------------------------------------------------------------------------//
	// アクティベート
	//---------------------------------------------------------------------------//
	private void
	OnApplicationFocus( bool pause )
	{
	}
}
