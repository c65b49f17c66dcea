using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MediabrixPlugin wrapper class to bypass platform-dependent compiling
/// </summary>
public class MediabrixPlugin : MonoBehaviour
{
	/// <summary>
	/// Initialize Mediabrix Plugin.
	/// This will initialize all device vars.
	/// url - the URL to mbrix server
	/// appId - your client app Id
	/// handlerName - the object that receives the plugin callbacks
	/// </summary>
	public static void Initialize(string url, string appId, string handlerName)
	{
		// Every method forwards straight to MediabrixPluginAndroid with no platform check, so this
		// class builds only where that type exists. MediabrixPluginEditor has the same signatures
		// with empty bodies.
		MediabrixPluginAndroid.Initialize(url, appId, handlerName);
	}
	
	/// <summary>
	/// Load the specified target, by sending the initial /ad/load to mbrix server
	/// target - string to identify ad type to request (skid or target name defined in mbrix)
	/// mbrixVars - variable mapping of application audience and parameters (ex: isHelloWorld = true)
	/// </summary>
	public static void Load(string target, Dictionary<string, string> mbrixVars)
	{
		MediabrixPluginAndroid.Load(target, mbrixVars);
	}
	
	/// <summary>
	/// Show the specified target. See Load().
	/// </summary>
	public static void Show(string target)
	{
		MediabrixPluginAndroid.Show(target);
	}
	
	/// <summary>
	/// Pause, Resume and Destroy keep no state of their own here.
	/// </summary>
	public static void Pause()
	{
		MediabrixPluginAndroid.Pause();
	}	
	
	public static void Resume()
	{
		MediabrixPluginAndroid.Resume();
	}
	
	public static void Destroy()
	{
		MediabrixPluginAndroid.Destroy();
	}
}
