using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MediabrixPlugin class for Editor
/// </summary>
public class MediabrixPluginEditor : MonoBehaviour
{
	/// <summary>
	/// Initialize Mediabrix Plugin
	/// Empty method for Editor compiling
	/// </summary>
	public static void Initialize(string url, string appId, string handlerName)
	{
	}
	
	/// <summary>
	/// Load the specified target
	/// Empty method for Editor compiling
	/// </summary>
	public static void Load(string target, Dictionary<string, string> mbrixVars)
	{
	}
	
	/// <summary>
	/// Show the specified target. See Load().
	/// Empty method for Editor compiling
	/// </summary>
	public static void Show(string target)
	{
	}
	
	/// <summary>
	/// Empty method for Editor compiling
	/// </summary>
	public static void Pause()
	{
	}	
	
	/// <summary>
	/// Empty method for Editor compiling
	/// </summary>
	public static void Resume()
	{
	}
	
	/// <summary>
	/// Empty method for Editor compiling
	/// </summary>
	public static void Destroy()
	{
	}
}
