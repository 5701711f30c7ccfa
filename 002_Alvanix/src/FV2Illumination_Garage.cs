/*
 * Scrolls two glow textures along U, faster as Driving_Speed rises. The rate runs linearly from
 * Min_val at Min_speed to Max_val at Max_speed and is clamped outside that range. For example,
 * with 0, 0.5, 200 and 2, a speed of 100 scrolls 1.25 units per second.
 */
using UnityEngine;

public class FV2Illumination_Garage : MonoBehaviour {
    public GameObject Illum_Body_A;
    public GameObject Illum_Body_B;
    public GameObject Illum_Body_B2;
    private float body_A_offset_u;
    private float body_B_offset_u;

    public float Min_speed;
    public float Min_val;

    public float Driving_Speed;

    public float Max_speed = 200.0f;
    public float Max_val = 2.0f;
    void Update()
    {
        FV2_Illum_Body_A();//燃料表現
        FV2_Illum_Body_B();//影響範囲表現
    }
    void FV2_Illum_Body_A()
    {
        //speed*（縦増加値段階的加算）
        body_A_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0, 1) * (Max_val - Min_val) + Min_val);

        // Subtracting the floor keeps the offset in [0, 1), so -0.2 becomes 0.8.
        body_A_offset_u -= (Mathf.Floor(body_A_offset_u));

        //テクスチャに反映
        Illum_Body_A.renderer.material.mainTextureOffset = new Vector2(body_A_offset_u, 0);
    }
    void FV2_Illum_Body_B()
    {
        body_B_offset_u += -Time.deltaTime * (Mathf.Clamp((Driving_Speed - Min_speed) / (Max_speed - Min_speed), 0, 1) * (Max_val - Min_val) + Min_val);

        body_B_offset_u -= (Mathf.Floor(body_B_offset_u));

        Illum_Body_B.renderer.material.mainTextureOffset = new Vector2(body_B_offset_u, 0);
        Illum_Body_B2.renderer.material.mainTextureOffset = new Vector2(body_B_offset_u, 0);
    }
}
