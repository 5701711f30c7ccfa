/*
 * Drives the FV2 glow in the jump scene. Two texture offsets scroll at a rate mapped linearly from
 * Driving_Speed between Min_val and Max_val, using the same formula as the garage version but
 * without wrapping the offset. Three brake glows face Player_Camera and render only while x, z or
 * c is held. Driving_Speed is copied from fv2_anim_speed at the end of Update, so each frame
 * scrolls at the speed read on the previous frame.
 */
using UnityEngine;

public class FV2Illumination_jump : MonoBehaviour {
    //ボディ発光用
    public GameObject Illum_Body_A;
    public GameObject Illum_Body_B;
    public GameObject Illum_Door_B;

    //ブレーキ
    public GameObject Grow_Blake;
    public GameObject Grow_Autoblake_L;
    public GameObject Grow_Autoblake_R;

    //カメラ参照
    public Transform Player_Camera;

    private float body_A_offset_u;
    private float body_B_offset_u;

    public float Min_speed;
    public float Min_val;

    private float Driving_Speed;

    public int Illum_P1;
    public int Illum_P2;
    public int Illum_P3;
    public int Illum_P4;

    public float Max_speed = 200.0f;
    public float Max_val = 2.0f;
    void Update()
    {
        FV2_Illum_Body_A();//燃料表現
        FV2_Illum_Body_B();//影響範囲表現

        //グロー表現
        Grow_Blake.transform.LookAt(Player_Camera);
        Grow_Autoblake_L.transform.LookAt(Player_Camera);
        Grow_Autoblake_R.transform.LookAt(Player_Camera);

        FV2Blake();
        FV2AutoBlake_L();
        FV2AutoBlake_R();

        // This needs an fv2_anim_speed component on this same object, and it is looked up again
        // every frame.
        Driving_Speed = GetComponent<fv2_anim_speed>().anim_speed;//スピード情報を持ってくる
    }
    void FV2Blake()
    {
        if (Input.GetKey("x"))
        {
            Grow_Blake.renderer.enabled = true;
        }
        else
        {
            Grow_Blake.renderer.enabled = false;
        }
    }
    void FV2AutoBlake_L()
    {
        if (Input.GetKey("z"))
        {
            Grow_Autoblake_L.renderer.enabled = true;
        }
        else
        {
            Grow_Autoblake_L.renderer.enabled = false;
        }
    }
    void FV2AutoBlake_R()
    {
        if (Input.GetKey("c"))
        {
            Grow_Autoblake_R.renderer.enabled = true;
        }
        else
        {
            Grow_Autoblake_R.renderer.enabled = false;
        }
    }
    void FV2_Illum_Body_A()
    {
        //speed*（縦増加値段階的加算）
        body_A_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0, 1) * (Max_val - Min_val) + Min_val);

        //テクスチャに反映
        Illum_Body_A.renderer.material.mainTextureOffset = new Vector2(body_A_offset_u, 0);
    }
    void FV2_Illum_Body_B()
    {
        body_B_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0, 1) * (Max_val - Min_val) + Min_val);

        Illum_Body_B.renderer.material.mainTextureOffset = new Vector2(body_B_offset_u, 0);
        Illum_Door_B.renderer.material.mainTextureOffset = new Vector2(body_B_offset_u, 0);
    }
}
