/*
 * The town: hidden while the boat is out on the ocean and shown again when it returns. Only what
 * was hidden here is shown again; the excepted object (the boat) and the objects above it stay
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class Island : MonoBehaviour
{
	private List<GameObject> hiddenObjects = new List<GameObject>();

	public void SetActive(bool active, GameObject except)
	{
		if (active)
		{
			foreach (GameObject go in hiddenObjects)
			{
				if (go != null)
					go.SetActive(true);
			}
			hiddenObjects.Clear();
		}
		else
		{
			Hide(transform, (except != null) ? except.transform : null);
		}
	}

	private void Hide(Transform parent, Transform except)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child == except || !child.gameObject.activeSelf)
				continue;

			if (IsAbove(child, except))
			{
				// keep the path to the excepted object, hide its siblings
				Hide(child, except);
			}
			else
			{
				child.gameObject.SetActive(false);
				hiddenObjects.Add(child.gameObject);
			}
		}
	}

	private static bool IsAbove(Transform tm, Transform other)
	{
		for (Transform t = other; t != null; t = t.parent)
		{
			if (t == tm)
				return true;
		}
		return false;
	}
}
