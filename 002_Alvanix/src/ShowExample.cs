/*
 * Lists every car in the assigned Database as one label each, and draws nothing when no Database
 * is set.
 */
using UnityEngine;

public class ShowExample : MonoBehaviour
{
	[SerializeField]
	Database
		data;

	void OnGUI ()
	{
		if (data == null) {
			return;
		}
		foreach (var item in data.Car) {
			GUILayout.Label (item.ToString ());
		}
	}
}
