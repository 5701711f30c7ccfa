using UnityEngine;

/// <summary>
/// Hides its GameObject 30 seconds after Start; the countdown runs on scaled time, so slow motion
/// stretches it.
/// </summary>
public class IconTime : MonoBehaviour {
	
	private float draw_time = 0;
	private bool draw_check = false;
	
	// Use this for initialization
	void Start () {
	
		draw_time = 30f;
		draw_check = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(draw_check)
		{
			draw_time -= Time.deltaTime;
			
			if(draw_time < 0)
			{
				draw_check = false;
				this.gameObject.SetActive(false);
			}
		}

	}

}
