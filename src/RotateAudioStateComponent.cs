using UnityEngine;

/// <summary>
/// Placeholder component with empty callbacks; attaching it has no effect.
/// </summary>
public class RotateAudioStateComponent : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
