using System.Collections.Generic;
using UnityEngine;
#if UNITY_ANDROID && !UNITY_EDITOR
using MediabrixBridge = MediabrixPluginAndroid;
#else
using MediabrixBridge = MediabrixPluginEditor;
#endif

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
		// Every method forwards to the Android plugin in an Android player build, and to
		// MediabrixPluginEditor (same signatures, empty bodies) in the editor and other builds.
		MediabrixBridge.Initialize(url, appId, handlerName);
	}
	
	/// <summary>
	/// Load the specified target, by sending the initial /ad/load to mbrix server
	/// target - string to identify ad type to request (skid or target name defined in mbrix)
	/// mbrixVars - variable mapping of application audience and parameters (ex: isHelloWorld = true)
	/// </summary>
	public static void Load(string target, Dictionary<string, string> mbrixVars)
	{
		MediabrixBridge.Load(target, mbrixVars);
	}
	
	/// <summary>
	/// Show the specified target. See Load().
	/// </summary>
	public static void Show(string target)
	{
		MediabrixBridge.Show(target);
	}
	
	/// <summary>
	/// Pause, Resume and Destroy keep no state of their own here.
	/// </summary>
	public static void Pause()
	{
		MediabrixBridge.Pause();
	}	
	
	public static void Resume()
	{
		MediabrixBridge.Resume();
	}
	
	public static void Destroy()
	{
		MediabrixBridge.Destroy();
	}
}
