/*
 * Animates a vehicle's lighting every frame: the body A and body B illumination strips scroll
 * their textures sideways at a rate that rises with Driving_Speed, and three glow objects are
 * turned to face Player_Camera. The body and both tires also get a z-axis roll of Rot times
 * Rot_val each frame. The three OnOff methods only switch whether the glow renderers draw, so
 * Update keeps turning those objects and scrolling the strips either way.
 */
using UnityEngine;



public class FV2Illumination : MonoBehaviour {

	public GameObject UI;
	public GameObject Illum_Body_A;
	public GameObject Illum_Body_A_L;
	public GameObject Illum_Body_A_R;
	public GameObject Illum_Body_B;
	public GameObject Grow_Blake;
	public GameObject Grow_Autoblake_L;
	public GameObject Grow_Autoblake_R;
	public GameObject Rot_Tire_L;
	public GameObject Rot_Tire_R;
	public GameObject Rot_Body;
	public float Rot;
	
	public Transform Player_Camera;
	/// <summary>
	/// Scroll positions carried between frames. After each step they are wrapped into [0, 1) by
	/// subtracting their floor, so -0.3 minus floor(-0.3) = -1 gives 0.7.
	/// </summary>
	private float body_A_offset_u;
	private float body_B_offset_u;
	
	/// <summary>
	/// Driving_Speed maps linearly from this speed range onto a scroll rate between Min_val and
	/// Max_val, clamped at both ends. With the defaults 0 to 200 and 0 to 2, a speed of 100 gives
	/// 0.5 × 2 = 1 texture width per second in the negative u direction.
	/// </summary>
	public float Min_speed;
	public float Max_speed = 200f;
	public float Min_val;
	public float Max_val = 2f;
	public float Rot_val = 1f;
	
	public int Illum_P1;
	public int Illum_P2;
	public int Illum_P3;
	public int Illum_P4;
	
	public float Driving_Speed {
		get ; 
		set ;
	}
	
	void Update ()
	{
		FV2_Illum_Body_A();
		FV2_Illum_Body_B();
		Grow_Blake.transform.LookAt(Player_Camera);
		Grow_Autoblake_L.transform.LookAt(Player_Camera);
		Grow_Autoblake_R.transform.LookAt(Player_Camera);
		FV2Rot();
		
	}
	
	/// <summary>
	/// All three parts get the same angle, so the body and tires roll together, and a Rot of 10
	/// with Rot_val 1 gives 10 degrees.
	/// </summary>
	void FV2Rot(){
		Rot_Body.transform.localRotation = Quaternion.Euler(0f,0f,Rot*Rot_val);
		
		Rot_Tire_L.transform.localRotation = Quaternion.Euler(0f,0f,Rot*Rot_val);
		
		Rot_Tire_R.transform.localRotation = Quaternion.Euler(0f,0f,Rot*Rot_val);
		
	}
	
	
	public void OnOffTailLamp(bool onoff)
	{
		if(onoff)
		{
			Grow_Blake.renderer.enabled=true;
		}
		else
		{
			Grow_Blake.renderer.enabled=false;
		}
	}
	
	public void OnOffLeftLamp(bool onoff)
	{
		if(onoff)
		{
			Grow_Autoblake_L.renderer.enabled=true;
		}
		else
		{
			Grow_Autoblake_L.renderer.enabled=false;
		}
	}
	
	public void OnOffRightLamp(bool onoff)
	{
		if(onoff)
		{
			Grow_Autoblake_R.renderer.enabled=true;
		}
		else
		{
			Grow_Autoblake_R.renderer.enabled=false;
		}
	}
	
	/************************************************************/	
	/*处理和_A_Illumination相关的动画  */       
	/************************************************************/
	void FV2_Illum_Body_A()
	{	
		//计算出当前的纹理偏移量。
		body_A_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0f, 1f) * (Max_val - Min_val) + Min_val);
		
		//将范围控制在[0, 1]之间。
		body_A_offset_u = body_A_offset_u - Mathf.Floor(body_A_offset_u);
		
		//设定偏移量。
		Illum_Body_A.renderer.material.mainTextureOffset = new Vector2(body_A_offset_u,0f);
		// The L and R strips reuse body A's offset, so all three scroll in step.
		Illum_Body_A_L.renderer.material.mainTextureOffset = new Vector2(body_A_offset_u,0f);
		Illum_Body_A_R.renderer.material.mainTextureOffset = new Vector2(body_A_offset_u,0f);
	}
	
	/************************************************************/	
	/*处理和_B_Illumination相关的动画  */       
	/************************************************************/
	void FV2_Illum_Body_B()
	{	
		//计算出当前的纹理偏移量。
		body_B_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0f, 1f) * (Max_val - Min_val) + Min_val);
		
		//将范围控制在[0, 1]之间。
		body_B_offset_u = body_B_offset_u - Mathf.Floor(body_B_offset_u);
		
		
		//设定偏移量。
		Illum_Body_B.renderer.material.mainTextureOffset = new Vector2(body_B_offset_u,0f);
	}
}
