/*
 * Holds store identifiers and opens a store page so the player can rate the app; the Unity
 * lifecycle hooks do nothing.
 */
using UnityEngine;
using Data;

public class RateAppManager : MonoBehaviour
{
	public const string APPLE_APP_ID          = "YOUR_APPLE_APP_ID";						
	public const string RATE_APP_URL_PRE      = "https://itunes.apple.com/us/app/pelribex/id";	
	public const string RATE_APP_URL_POST     = "?ls=1&mt=8";					
	public const string ANDROID_RATE_APP_URL  = "market://details?id=com.dalsatec.pelribex";
	public const string ANDROID_AMAZON_RATE_APP_URL  = "http://www.amazon.com/gp/mas/dl/android?p=com.dalsatec.pelribex&showAll=1";
	
	private void Awake()
	{
	}
	
	private void Start()
	{
	}
	
	private void OnDestroy()
	{
	}
	
	public void RateApp()
	{
		// The Android market link is opened on every platform; no other constant is read.
		Application.OpenURL(ANDROID_RATE_APP_URL);
	}
}
