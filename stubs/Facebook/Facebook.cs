// Stand-in for the Facebook plug-in (sign-in/social service), not the service: no network. Every call
// answers from FacebookAccount.Current, which the run or the test sets: at once (inside the call), or
// the requests (post, graph, picture) on FacebookAccount.Deliver() when its AnswersLater is set.
//   Facebook.instance.postImage(bytes, message, callback)  needs a session and "publish_actions";
//     records the post in Current.Posts and calls back (null, {"id"}), else (error, null).
//   Facebook.instance.graphRequest("me/friends", callback)  result {"data": [{"id","name","status"}]}.
//   Facebook.instance.fetchProfileImage(userId, callback)   the friend's picture (null if none/failing).
//   FacebookCombo.isSessionValid(), getSessionPermissions(), loginWithReadPermissions(perms),
//     reauthorizeWithReadPermissions(perms) (answer through FacebookManager.sessionOpenedEvent or
//     loginFailedEvent(error)), showDialog(name, data) (recorded in Current.Dialogs and printed).
//   FacebookManager.graphRequestCompletedEvent(result) after each successful graph request or post.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Facebook
{
	public const string PUBLISH_PERMISSION = "publish_actions";
	public static readonly Facebook instance = new Facebook();

	public void postImage(byte[] bytes, string message, Action<string, object> completionHandler)
	{
		FacebookAccount account = FacebookAccount.Current;
		account.Answer(() => {
			string error = account.RequestError();
			if (error == null && !account.Permissions.Contains(PUBLISH_PERMISSION)) error = "missing permission " + PUBLISH_PERMISSION;
			if (error != null) { Answer(completionHandler, error, null); return; }
			account.Posts.Add(new FacebookAccount.Post { Image = bytes, Message = message });
			Answer(completionHandler, null, new Dictionary<string, object> { { "id", "post" + account.Posts.Count } });
		});
	}

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		FacebookAccount account = FacebookAccount.Current;
		account.Answer(() => {
			string error = account.RequestError() ?? (path == "me/friends" ? null : "unknown graph path " + path);
			if (error != null) { Answer(completionHandler, error, null); return; }
			List<object> data = account.Friends.Select(f => (object)new Dictionary<string, object> { { "id", f.id }, { "name", f.name }, { "status", f.status } }).ToList();
			Answer(completionHandler, null, new Dictionary<string, object> { { "data", data } });
		});
	}

	public void fetchProfileImage(string userId, Action<Texture2D> completionHandler)
	{
		FacebookAccount account = FacebookAccount.Current;
		account.Answer(() => {
			FacebookAccount.Friend friend = account.RequestError() == null ? account.Friends.Find(f => f.id == userId) : null;
			completionHandler(friend != null ? friend.picture : null);
		});
	}

	static void Answer(Action<string, object> completionHandler, string error, object result)
	{
		if (error == null) FacebookManager.GraphRequestCompleted(result);
		if (completionHandler != null) completionHandler(error, result);
	}
}

public static class FacebookCombo
{
	public static bool isSessionValid() { return FacebookAccount.Current.LoggedIn; }

	public static List<string> getSessionPermissions() { return new List<string>(FacebookAccount.Current.Permissions); }

	public static void loginWithReadPermissions(string[] permissions) { OpenSession(permissions, false); }

	public static void reauthorizeWithReadPermissions(string[] permissions) { OpenSession(permissions, true); }

	static void OpenSession(string[] permissions, bool reauthorize)
	{
		FacebookAccount account = FacebookAccount.Current;
		string error = account.RequestsFail ? "connection failed" : reauthorize && !account.LoggedIn ? "not logged in" : account.AcceptsLogin ? null : "login cancelled";
		if (error != null) { FacebookManager.LoginFailed(error); return; }
		account.LoggedIn = true;
		foreach (string permission in permissions)
			if (!account.Permissions.Contains(permission)) account.Permissions.Add(permission);
		FacebookManager.SessionOpened();
	}

	public static void showDialog(string name, Dictionary<string, string> data)
	{
		FacebookAccount.Current.Dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(name, data));
		Debug.Log("Facebook dialog " + name + ": " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void LoginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
	internal static void GraphRequestCompleted(object result) { if (graphRequestCompletedEvent != null) graphRequestCompletedEvent(result); }
}
