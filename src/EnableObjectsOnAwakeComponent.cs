using UnityEngine;

/// <summary>
/// Turns on the listed objects, and optionally every direct child, as soon as this object wakes.
/// </summary>
public class EnableObjectsOnAwakeComponent : MonoBehaviour 
{
	public GameObject[] objectsToEnable;
	public bool enableAllChildren;

	protected void Awake()
	{
		// iterate through all the objects attached in the editor and enable them
		for (int i = 0; i < objectsToEnable.Length; ++i)
		{
			GameObject go = objectsToEnable[i];
			// Empty slots in the editor list are skipped.
			if (go != null)
			{
				go.SetActive(true);
			}
		}
		// if we want to _really_ turn things on, we can enable all the child components of the current object
		if (enableAllChildren)
		{
			int totalChildren = gameObject.transform.childCount;
			// Only direct children are walked; grandchildren keep their own active state.
			for (int i = 0; i < totalChildren; ++i)
			{
				GameObject go = gameObject.transform.GetChild(i).gameObject;
				if (go != null)
				{
					go.SetActive(true);
				}
			}
		}
	}
}
