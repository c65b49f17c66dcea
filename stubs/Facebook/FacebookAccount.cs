// Stand-in for the Facebook service's account data (sign-in/social service), not the service: the
// account the Facebook plug-in stand-in answers from. The run or the test sets FacebookAccount.Current;
// nothing is built in (default: logged out, no permissions, no friends, requests succeed).
// LoggedIn: the session is valid. AcceptsLogin: the user says yes when a login or permission dialog
// asks (then the requested permissions are granted). RequestsFail: every request answers an error.
// Posts and Dialogs record what the game posted (image bytes, message) and which dialogs it showed.
// AnswersLater: requests wait, as on a slow network, until Deliver() answers those made so far.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookAccount
{
	public static FacebookAccount Current = new FacebookAccount();

	public class Friend
	{
		public string id;
		public string name;
		public string status;
		public Texture2D picture;
	}

	public class Post
	{
		public byte[] Image;
		public string Message;
	}

	public bool LoggedIn;
	public bool AcceptsLogin;
	public bool RequestsFail;
	public List<string> Permissions = new List<string>();
	public List<Friend> Friends = new List<Friend>();
	public List<Post> Posts = new List<Post>();
	public List<KeyValuePair<string, Dictionary<string, string>>> Dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();
	public bool AnswersLater;
	List<Action> waiting = new List<Action>();

	internal void Answer(Action answer)
	{
		if (AnswersLater) waiting.Add(answer);
		else answer();
	}

	public void Deliver()
	{
		List<Action> now = waiting;
		waiting = new List<Action>();
		foreach (Action answer in now) answer();
	}

	internal string RequestError()
	{
		if (RequestsFail) return "connection failed";
		return LoggedIn ? null : "not logged in";
	}
}
