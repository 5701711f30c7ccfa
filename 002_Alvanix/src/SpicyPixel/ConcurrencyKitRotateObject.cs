/*
 * Turns its object about its own up axis by -2 degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace SpicyPixel
{
	public class ConcurrencyKitRotateObject : MonoBehaviour
	{
		private void Start()
		{
		}
		
		private void Update()
		{
			transform.Rotate(Vector3.up, -2f * Time.deltaTime);
		}
	}
}
