/*
 * Lets the application keep running while unfocused, set once in Awake.
 */
using UnityEngine;

public class EnableRunInBackgroundComponent : MonoBehaviour 
{
	public EnableRunInBackgroundComponent()
	{}

	private void Awake()
	{
		Application.runInBackground = true;
	}
}
