/*
 * Keeps its game object alive across scene loads, set up in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoadComponent : MonoBehaviour
{
	public DontDestroyOnLoadComponent()
	{}
	
	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}        
}
