// Stand-in for the MediaBrix ad SDK's Android bridge, not the SDK: no network, no ad is shown.
// It calls back the handler object named at Initialize by method name (GameObject.Find(handlerName)
// .SendMessage), at once, inside the call: OnStarted("started") after Initialize; after Load(target)
// OnAdReady(target) when MediabrixPluginAndroid.AdAvailable (setting, default true) else
// OnAdUnavailable(target); after Show of a loaded target OnAdRewardConfirmation(target) then
// OnAdClosed(target), else OnAdUnavailable(target). Pause and Resume do nothing.
using System.Collections.Generic;
using UnityEngine;

public static class MediabrixPluginAndroid
{
	public static bool AdAvailable = true;
	static string handler;
	static List<string> loaded = new List<string>();

	public static void Initialize(string url, string appId, string handlerName)
	{
		handler = handlerName;
		loaded.Clear();
		Send("OnStarted", "started");
	}

	public static void Load(string target, Dictionary<string, string> mbrixVars)
	{
		if (!AdAvailable) { Send("OnAdUnavailable", target); return; }
		if (!loaded.Contains(target)) loaded.Add(target);
		Send("OnAdReady", target);
	}

	public static void Show(string target)
	{
		if (!loaded.Remove(target)) { Send("OnAdUnavailable", target); return; }
		Send("OnAdRewardConfirmation", target);
		Send("OnAdClosed", target);
	}

	public static void Pause() { }

	public static void Resume() { }

	public static void Destroy()
	{
		handler = null;
		loaded.Clear();
	}

	static void Send(string method, string arg)
	{
		GameObject receiver = handler != null ? GameObject.Find(handler) : null;
		if (receiver != null) receiver.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}
}
