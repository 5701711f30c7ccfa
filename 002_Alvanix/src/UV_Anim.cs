/*
 * Runs the same back-and-forth flipbook as Noise_anim on this renderer's shared material, pausing
 * on the first and last frames, but it never swaps materials.
 */
using UnityEngine;
using System.Collections;

class UV_Anim : MonoBehaviour {
	
	private int rows;
	
	public int index;
	public int columns=4;
	public bool last;
	public float waitOn = 3.0f;
	public float waitOff = 3.0f;
	public float framesPerSecond = 10.0f;
	
	void Start() {
		StartCoroutine(updateTiling());
	}
	
	IEnumerator updateTiling() {
		while (true) {
			
			// Calculate index
			Vector2 offset = new Vector2((float)index / columns-index/columns,rows);
			
			// Because the offset is set on sharedMaterial, every object using that material
			// animates together.
			if(index == 0)
			{
				renderer.sharedMaterial.SetTextureOffset
					("_MainTex", offset);
				yield return new WaitForSeconds(waitOff);
				index++;
				last = false;
			}
			
			else if(index >= columns-1)
			{
				renderer.sharedMaterial.SetTextureOffset
					("_MainTex", offset);
				yield return new WaitForSeconds(waitOn);
				// Setting last makes the index count down until it reaches 0 again.
				last = true;
				index -= 1;
			}
			
			else if(last)
			{
				renderer.sharedMaterial.SetTextureOffset
					("_MainTex", offset);
				index -= 1;
			}
			
			else
			{
				renderer.sharedMaterial.SetTextureOffset
					("_MainTex", offset);
				index++;
			}
			
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}

}
