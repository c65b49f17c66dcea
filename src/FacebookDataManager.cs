using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Talks to the Facebook plug-in for Fasebook: session, read permission, friends' statuses and
/// their profile pictures. Viewed and invalidated phrases are kept for the life of this object,
/// so it should live as long as the session (a status is offered once).
/// </summary>
public class FacebookDataManager : MonoBehaviour
{
	public const string FRIEND_PERMISSION = "friends_status";
	public static readonly string[] READ_PERMISSIONS = { "user_status", FRIEND_PERMISSION };
	public const string FRIENDS_GRAPH_PATH = "me/friends";

	public delegate void ProfileImageLoadedDelegate(string fbId, Texture2D profileImage);
	public static event ProfileImageLoadedDelegate profileImageLoaded;

	protected List<FasebookFriend> friends = new List<FasebookFriend>();
	protected List<string> viewedPhrases = new List<string>();
	protected List<string> invalidPhrases = new List<string>();
	protected Action<KeyValuePair<string, FasebookFriend>> loginCallback;

	void OnDestroy() {
		UnlistenForSession();
	}

	public bool FacebookIsLocalSessionValid() {
		return FacebookCombo.isSessionValid();
	}

	public bool FacebookHaveFriendPermission() {
		return FacebookCombo.getSessionPermissions().Contains(FRIEND_PERMISSION);
	}

	public void FacebookLoginWithReadPermission(Action<KeyValuePair<string, FasebookFriend>> callback) {
		ListenForSession(callback);
		FacebookCombo.loginWithReadPermissions(READ_PERMISSIONS);
	}

	public void FacebookReauthenticateWithReadPermission(Action<KeyValuePair<string, FasebookFriend>> callback) {
		ListenForSession(callback);
		FacebookCombo.reauthorizeWithReadPermissions(READ_PERMISSIONS);
	}

	protected void ListenForSession(Action<KeyValuePair<string, FasebookFriend>> callback) {
		loginCallback = callback;
		FacebookManager.sessionOpenedEvent += OnSessionOpened;
		FacebookManager.loginFailedEvent += OnLoginFailed;
	}

	protected void UnlistenForSession() {
		FacebookManager.sessionOpenedEvent -= OnSessionOpened;
		FacebookManager.loginFailedEvent -= OnLoginFailed;
	}

	/// <summary>
	/// Once logged in, the status request goes on here and its answer goes to the login callback.
	/// </summary>
	protected void OnSessionOpened() {
		UnlistenForSession();
		StartCoroutine(GetAFriendsStatus(loginCallback));
	}

	protected void OnLoginFailed(string error) {
		UnlistenForSession();
		Debug.Log("FacebookDataManager: login failed: " + error);
		ConnectionFailure();
	}

	/// <summary>
	/// Hands the first friend status that was neither viewed nor invalidated to the callback as
	/// (status, friend), or (null, null) when none is left. A failed request goes to
	/// Fasebook.ConnectionFailure instead.
	/// </summary>
	public IEnumerator GetAFriendsStatus(Action<KeyValuePair<string, FasebookFriend>> callback) {
		bool answered = false;
		string error = null;
		object result = null;
		Facebook.instance.graphRequest(FRIENDS_GRAPH_PATH, delegate(string e, object r) { error = e; result = r; answered = true; });
		while(!answered) yield return null;

		if(error != null) {
			Debug.Log("FacebookDataManager: friends request failed: " + error);
			ConnectionFailure();
			yield break;
		}

		foreach(FasebookFriend friend in ReadFriends(result as Dictionary<string, object>)) {
			string status = friend.Status;
			if(!string.IsNullOrEmpty(status) && !viewedPhrases.Contains(status) && !invalidPhrases.Contains(status)) {
				callback(new KeyValuePair<string, FasebookFriend>(status, friend));
				yield break;
			}
		}
		callback(new KeyValuePair<string, FasebookFriend>(null, null));
	}

	/// <summary>
	/// Known friends keep their objects (and pictures); a friend without a picture has it fetched.
	/// </summary>
	protected List<FasebookFriend> ReadFriends(Dictionary<string, object> response) {
		List<FasebookFriend> answered = new List<FasebookFriend>();
		foreach(Dictionary<string, object> data in response["data"] as List<object>) {
			FasebookFriend friend = GetFriend(data["id"] as string);
			if(friend == null) {
				friend = new FasebookFriend();
				friend.id = data["id"] as string;
				friends.Add(friend);
			}
			friend.name = data["name"] as string;
			friend.Status = data["status"] as string;
			answered.Add(friend);
			if(friend.profileImage == null) FetchProfileImage(friend);
		}
		return answered;
	}

	protected void FetchProfileImage(FasebookFriend friend) {
		Facebook.instance.fetchProfileImage(friend.id, delegate(Texture2D image) {
			friend.profileImage = image;
			if(profileImageLoaded != null) profileImageLoaded(friend.id, image);
		});
	}

	public FasebookFriend GetFriend(string id) {
		return friends.Find(delegate(FasebookFriend f) { return f.id == id; });
	}

	public void QueueViewedPhrase(string phrase) {
		viewedPhrases.Add(phrase);
	}

	public void InvalidatePhrase(string mainline, string secondary) {
		invalidPhrases.Add(mainline);
	}

	protected void ConnectionFailure() {
		Fasebook fasebook = FindObjectOfType(typeof(Fasebook)) as Fasebook;
		if(fasebook != null) fasebook.ConnectionFailure();
	}
}
