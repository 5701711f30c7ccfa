using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queues SetActive changes of course pieces and applies them together on ChangeStart.
/// </summary>
public class ThreadedComponent : MonoBehaviour
{
	private readonly List<KeyValuePair<GameObject, bool>> _queue = new List<KeyValuePair<GameObject, bool>>();

	public void add(GameObject go, bool active)
	{
		_queue.Add(new KeyValuePair<GameObject, bool>(go, active));
	}

	public void ChangeStart()
	{
		foreach (var item in _queue)
		{
			if (item.Key != null)
			{
				item.Key.SetActive(item.Value);
			}
		}
		_queue.Clear();
	}
}
