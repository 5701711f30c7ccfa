/*
 * Plays a back-and-forth flipbook across a strip of `columns` frames by moving the shared
 * material's u offset. It holds waitOff seconds on the first frame and waitOn on the last.
 * Separate methods swap the renderer's material for entries of materials.
 */
using UnityEngine;
using System.Collections;

public class Noise_anim : MonoBehaviour {
	
	public Material[] materials;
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
			
			// With columns 4 the index runs 0,1,2,3,2,1,0, giving u offsets 0, 0.25, 0.5, 0.75.
			// rows is never assigned, so v stays 0.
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


	/// <summary>
	/// Noise30g and Noise90g both restore materials[0], and Noise90s needs at least three entries.
	/// </summary>
	void Noise30s()
	{
		renderer.material = materials[1];
	}
	
	void Noise30g()
	{
		renderer.material = materials[0];
	}
	
	void Noise90s()
	{
		renderer.material = materials[2];
	}
	
	void Noise90g()
	{
		renderer.material = materials[0];
	}

}
