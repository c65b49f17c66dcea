// The friend puzzle (jobs 9-11): FacebookEmptyLevel is the level scene's parts (LevelScene.BuildScaffolding)
// with Fasebook, its loading object and the session's FacebookDataManager; Fasebook lays out a friend's
// status. FacebookNoFriendStatusesScreen (invite button) and FacebookNoConnectionScreen (retry button)
// hold a message and a home button. `facebook ...` sets and shows the account the Facebook stand-in
// answers from (FacebookAccount.Current).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using static PelriBex.Host.Scenes;
using Object = UnityEngine.Object;

namespace PelriBex.Host
{
	/// <summary>
	/// Scene builders picked up by the Scene attribute under the names held in the constants below,
	/// plus the facebook host command and its report. The level builder reuses
	/// LevelScene.BuildScaffolding and adds only the friend-puzzle parts.
	/// </summary>
	public static class FacebookScenes
	{
		/// <summary>
		/// These names serve both as Scene keys and as load targets. For example, the no-connection
		/// screen's retry button loads FacebookLevel.
		/// </summary>
		public const string FacebookLevel = "FacebookEmptyLevel";
		public const string NoFriendStatuses = "FacebookNoFriendStatusesScreen";
		public const string NoConnection = "FacebookNoConnectionScreen";

		[Scene(FacebookLevel)]
		private static void FacebookEmptyLevel(string name)
		{
			// The level scene's parts; Fasebook lays out the level from a status once the scene starts.
			LevelScene.BuildScaffolding();
			// The loading object is made before Fasebook so that the lambda on the next line can
			// hand it over. FacebookReport later prints "gone" once Fasebook's reference to it is
			// null.
			GameObject loading = Root("LoadingFacebookUpdates");
			Add<TextMesh>(loading, t => t.text = "Loading your friends' updates...");
			Add<Fasebook>(Root("Fasebook"), f => f.loadingFacebookUpdatesGameObject = loading);
			// The data manager is the scene's on the first visit and is kept from then on, so a status
			// viewed or invalidated is not offered again in this session.
			if (Object.FindObjectOfType(typeof(FacebookDataManager)) == null)
			{
				GameObject data = Root("FacebookDataManager");
				Add<FacebookDataManager>(data);
				Add<DontDestroyOnLoadComponent>(data);
			}
		}

		[Scene(NoFriendStatuses)]
		private static void FacebookNoFriendStatusesScreen(string name)
		{
			// The shared message screen puts the message at the origin and the home button at y
			// -6, so the invite button at y -3 sits between them.
			FacebookMessageScreen("None of your friends has an update left to play. Invite more friends!");
			GameObject invite = Root("InviteButton");
			invite.transform.position = new Vector3(0, -3, 0);
			// The invite object is both the button and the object it names. The
			// FacebookInviteManager that handles InviteFriend is added to that same object on the
			// next line.
			Button(invite, invite, "InviteFriend");
			Add<FacebookInviteManager>(invite);
		}

		[Scene(NoConnection)]
		private static void FacebookNoConnectionScreen(string name)
		{
			FacebookMessageScreen("Could not connect to Facebook.");
			// Retry rebuilds the friend-puzzle level scene, which finds the data manager kept from
			// the first visit and makes no second one.
			LoadButton("RetryButton", 0, -3, FacebookLevel);
		}

		private static void FacebookMessageScreen(string message)
		{
			MainCamera(10);
			Add<TextMesh>(Root("Message"), t => t.text = message);
			LoadButton("HomeButton", 0, -6, Home);
		}

		/// <summary>
		/// As a Setting this runs without starting the engine. Every branch except an unknown word
		/// ends by printing the report.
		/// </summary>
		[HostCommand("facebook", "facebook [login|accept|fail yes|no] [permissions P,P|none] [friend ID NAME | STATUS] [later|now|answer]: the Facebook stand-in's account (logged in, says yes to login, requests fail, permissions, friends; answers at once or on `facebook answer`); prints it and the friend puzzle", Setting = true)]
		private static void FacebookCommand(string args)
		{
			FacebookAccount account = FacebookAccount.Current;
			// Split into at most two words, so a friend's name and status keep their inner spaces.
			// For example, "friend 42 Ann Lee | Hi there" gives what "friend" and rest "42 Ann Lee
			// | Hi there".
			string[] words = args.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string what = words.Length == 0 ? "" : words[0].ToLowerInvariant(), rest = words.Length < 2 ? "" : words[1].Trim();
			switch (what)
			{
				// Only the exact text "yes" sets true, because rest is not lower-cased (unlike
				// what). So "login YES" sets LoggedIn false; the next two flags work the same way.
				case "login": account.LoggedIn = rest == "yes"; break;
				case "accept": account.AcceptsLogin = rest == "yes"; break;
				case "fail": account.RequestsFail = rest == "yes"; break;
				case "permissions":
					account.Permissions = rest == "none" ? new System.Collections.Generic.List<string>() : rest.Split(',').Select(p => p.Trim()).ToList();
					break;
				case "friend":
					// parts[0] always exists because Split returns at least one element. With "42
					// Ann Lee | Hi" the id is "42", the name "Ann Lee" and the status "Hi"; text
					// after a second '|' is not used.
					string[] parts = rest.Split('|').Select(p => p.Trim()).ToArray();
					int space = parts[0].IndexOf(' ');
					if (parts.Length < 2 || space < 0)
					{
						Host.Print("[host] usage: facebook friend ID NAME | STATUS");
						return;
					}
					string id = parts[0].Substring(0, space);
					// Removing any friend with the same id first makes the command replace a
					// friend rather than add a second one, so ids stay unique.
					account.Friends.RemoveAll(f => f.id == id);
					// Each friend gets a blank 50x50 texture named "picture-" plus the id, which
					// is the name the report prints for the picture.
					account.Friends.Add(new FacebookAccount.Friend
					{
						id = id,
						name = parts[0].Substring(space + 1).Trim(),
						status = parts[1],
						picture = new Texture2D(50, 50) { name = "picture-" + id }
					});
					break;
				case "later":
				// One flag serves both words: "later" sets AnswersLater true and "now" sets it
				// false.
				case "now": account.AnswersLater = what == "later"; break;
				case "answer":
					// Frames are stepped only once the engine has started; before Start there are
					// no frames to advance, and the answers are just delivered.
					account.Deliver();
					if (Host.Started)
					{
						Host.Step(3);
					}
					break;
				case "": break;
				// An unknown word returns before the report, so only the error line is printed.
				default: Host.Print("[host] facebook: unknown setting '" + what + "'"); return;
			}
			Host.Print(FacebookReport());
		}

		private static string FacebookReport()
		{
			FacebookAccount a = FacebookAccount.Current;
			// The first report line is the account flags. Then come one line per friend, per post
			// and per dialog, and, only when the engine is running, the screenshot files and the
			// puzzle state.
			string s = "facebook: logged in " + Host.YesNo(a.LoggedIn) + ", says yes to login " + Host.YesNo(a.AcceptsLogin) + ", requests fail " + Host.YesNo(a.RequestsFail)
				+ ", answers " + (a.AnswersLater ? "later" : "now") + ", permissions " + (a.Permissions.Count == 0 ? "none" : string.Join(",", a.Permissions));
			foreach (FacebookAccount.Friend f in a.Friends)
			{
				s += "\n  friend " + f.id + " " + f.name + " (" + (f.picture == null ? "no picture" : f.picture.name) + "): \"" + f.status + "\"";
			}
			foreach (FacebookAccount.Post p in a.Posts)
			{
				s += "\n  posted an image of " + p.Image.Length + " bytes, message \"" + p.Message + "\"";
			}
			foreach (var d in a.Dialogs)
			{
				s += "\n  dialog " + d.Key + ": " + string.Join(", ", d.Value.Select(kv => kv.Key + "=\"" + kv.Value + "\""));
			}
			if (Host.Started && Directory.Exists(Application.persistentDataPath))
			{
				// DefaultIfEmpty turns no matching file into the single word "none".
				s += "\n  screenshot files: " + string.Join(", ", Directory.GetFiles(Application.persistentDataPath, "AZ*Screenshot.png").Select(Path.GetFileName).DefaultIfEmpty("none"))
					+ ", share button " + EndingWordAnimator.postScreenshotToFacebookState;
			}
			// Without a started engine there is nothing to search, so fasebook stays null and the
			// friend-puzzle line is left out.
			Fasebook fasebook = Host.Started ? Object.FindObjectOfType(typeof(Fasebook)) as Fasebook : null;
			if (fasebook != null)
			{
				FasebookFriend friend = fasebook.GetCurrentFriend();
				// The ending word animator's object stays hidden until the level is done; the scene manager links it.
				SceneManagerComponent manager = Object.FindObjectOfType(typeof(SceneManagerComponent)) as SceneManagerComponent;
				// Each link is checked in turn, so a missing manager, animator or attribution
				// object ends in "no attribution" instead of an exception.
				EndingWordAnimator ending = manager == null ? null : manager.linkedEndingWordAnimator;
				GameObject attribution = ending == null ? null : ending.AttributionGameObject;
				// The picture reported is the sprite name of the first child under
				// AttributionIconContainer; an absent or empty container reads "no picture".
				Transform icons = attribution == null ? null : attribution.transform.FindChild("AttributionIconContainer");
				s += "\nfriend puzzle: " + (friend == null ? "no friend" : "friend " + friend.id + " " + friend.name + ", status \"" + friend.Status + "\"")
					+ ", loading object " + (fasebook.loadingFacebookUpdatesGameObject == null ? "gone" : "shown")
					+ (attribution == null ? ", no attribution" : ", attribution \"" + attribution.transform.FindChild("AttributionText").GetComponent<TextMesh>().text + "\" " + (ending.AttributionFinishedAnimatingIn ? "shown" : "hidden") + " with "
					+ (icons != null && icons.childCount > 0 ? "picture " + icons.GetChild(0).GetComponent<tk2dSprite>().spriteName : "no picture"));
			}
			return s;
		}
	}
}
