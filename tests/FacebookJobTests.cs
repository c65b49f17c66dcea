/*
 * Exercises the Facebook levels end to end through the host, and checks the border BoundingShape
 * builds around a generated crossword. xUnit makes a fresh instance per test, so the constructor
 * and Dispose bracket every test. Before each test the host is reset, and a FacebookAccount is
 * made Current before Host.Start; each test shapes its friends, permissions and failing or delayed
 * answers. Afterwards the account is replaced and the temporary directory is removed. Tests drive
 * the game with Host.Run command strings and Host.Tap, then inspect live objects found by type or
 * name and the account's record of posts and dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LevelGeneration;
using PelriBex.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 9-11 (friend puzzle, screenshot sharing, invites) through the host, with the Facebook
// stand-in's account set here; the border of BoundingShape.
public class FacebookJobTests : IDisposable
{
	const string Cat = "The cat ate the rat at noon";
	/// <summary>
	/// A fresh GUID per instance keeps each test's data directory apart, and Dispose deletes it.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-fb-" + Guid.NewGuid().ToString("N"));
	readonly FacebookAccount account = new FacebookAccount { AcceptsLogin = true };

	public FacebookJobTests()
	{
		Host.Reset();
		FacebookAccount.Current = account;
		Host.Start(dir);
	}

	public void Dispose()
	{
		Host.Reset();
		FacebookAccount.Current = new FacebookAccount();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	void Friend(string id, string name, string status)
	{
		// The picture's name, picture-<id>, is what the attribution sprite's name is later checked
		// against.
		account.Friends.Add(new FacebookAccount.Friend { id = id, name = name, status = status, picture = new Texture2D(50, 50) { name = "picture-" + id } });
	}

	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	static EndingWordAnimator Ending() { return Find<SceneManagerComponent>().linkedEndingWordAnimator; }

	static Transform PictureHolder()
	{
		return Ending().AttributionGameObject.transform.FindChild("AttributionIconContainer");
	}

	[Fact]
	public void Job9_AStatusBecomesALevelOnceThenNoneLeftThenNoConnection()
	{
		// Only friend 2's status is the Cat phrase, and the test expects that friend to become
		// current.
		Friend("1", "Ann Lee", "zzz qqq");
		Friend("2", "Bob Ray", Cat);
		Host.Run("scene FacebookEmptyLevel");
		Assert.True(account.LoggedIn && account.Permissions.Contains(FacebookDataManager.FRIEND_PERMISSION));
		Fasebook fasebook = Find<Fasebook>();
		Assert.Equal("2", fasebook.GetCurrentFriend().id);
		Assert.True(fasebook.loadingFacebookUpdatesGameObject == null);
		List<string> words = SolutionDisplayer.GetAllWordComponents(null).Select(w => w.wordString).ToList();
		// Matching is case-sensitive against the phrase's space-split words, so each shown word
		// must keep the phrase's casing.
		Assert.True(words.Count >= 2 && words.All(w => Cat.Split(' ').Contains(w)));
		Assert.NotNull(GameObject.Find(BoundingShape.BOUNDING_SHAPE_GAMEOBJECT_NAME));
		Assert.Equal("Bob Ray", Ending().AttributionGameObject.transform.FindChild("AttributionText").GetComponent<TextMesh>().text);
		Assert.Equal(1, PictureHolder().childCount);
		// The attribution shows once the closing passage is in, and the auto zoom widens to frame it.
		Assert.False(Ending().AttributionGameObject.activeSelf);
		Host.Run("console beatlevel", "wait 10");
		Assert.True(Ending().AttributionGameObject.activeSelf && Ending().AttributionFinishedAnimatingIn);
		foreach (Transform part in Ending().AttributionGameObject.transform)
		{
			// Every child of the attribution must score below zero, and its name labels a failure.
			Assert.True(Find<AutoZoomCameraComponent>().GetObjectMostOutsideBound(part.gameObject) < 0, part.name);
		}

		// A second visit with the same friends is expected to find no status left to play.
		Host.Run("scene FacebookEmptyLevel");
		Assert.Equal(FacebookScenes.NoFriendStatuses, Application.loadedLevelName);
		account.RequestsFail = true;
		Host.Run("tap HomeButton", "scene FacebookEmptyLevel");
		Assert.Equal(FacebookScenes.NoConnection, Application.loadedLevelName);
	}

	[Fact]
	public void Job9_ReauthorizesAndAPictureThatArrivesLaterReachesTheAttribution()
	{
		account.LoggedIn = true;
		// AnswersLater holds each reply until a "facebook answer" command: the first releases the
		// statuses, the second the friend's picture.
		account.AnswersLater = true;
		Friend("2", "Bob Ray", Cat);
		Host.Run("scene FacebookEmptyLevel");
		Assert.Contains(FacebookDataManager.FRIEND_PERMISSION, account.Permissions);
		Assert.True(Find<Fasebook>().loadingFacebookUpdatesGameObject != null);
		Host.Run("facebook answer");
		Assert.True(Find<Fasebook>().loadingFacebookUpdatesGameObject == null);
		Assert.Equal(0, PictureHolder().childCount);
		Host.Run("facebook answer");
		Assert.Equal("picture-2", PictureHolder().GetChild(0).GetComponent<tk2dSprite>().spriteName);
	}

	[Fact]
	public void Job10_ShareButtonPostsTheScreenshotOnceAndRemovesTheFile()
	{
		account.Permissions.Add(Facebook.PUBLISH_PERMISSION);
		Friend("2", "Bob Ray", Cat);
		Host.Run("scene FacebookEmptyLevel", "console beatlevel", "wait 6");
		CyclePostScreenshotToFacebookButtonComponent button = Find<CyclePostScreenshotToFacebookButtonComponent>();
		Assert.True(button.postScreenshotToFacebookDefaultGameObject.activeSelf);
		// Holding the post's reply lets the working state be seen before the post completes.
		account.AnswersLater = true;
		// A tap near the button's edge shares and stays in the level.
		Transform share = GameObject.Find("ShareButton").transform;
		Host.Tap(share.GetComponent<tk2dUIItem>(), share.position + new Vector3(1.2f, -1.2f, 0));
		Host.Run("wait 1");
		Assert.Equal(LevelProgressManager.LevelState.ANIMATING_OUT, LevelProgressManager.GetLevelProgressManager().CurrentLevelState);
		string file = Path.Combine(Application.persistentDataPath, "AZFacebookEmptyLevelScreenshot.png");
		Assert.True(button.postScreenshotToFacebookWorkingGameObject.activeSelf);
		byte[] bytes = File.ReadAllBytes(file);
		// The second tap comes while the post is pending, and a single post means it did not share
		// again.
		Host.Run("tap ShareButton", "wait 1", "facebook answer");
		Assert.True(button.postScreenshotToFacebookDoneGameObject.activeSelf);
		Assert.Equal(bytes, Assert.Single(account.Posts).Image);
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void Job11_InviteButtonOpensTheRequestDialog()
	{
		Host.Run("scene FacebookNoFriendStatusesScreen", "tap InviteButton");
		var dialog = Assert.Single(account.Dialogs);
		Assert.Equal("apprequests", dialog.Key);
		Assert.Equal(FacebookInviteManager.FACEBOOK_INVITE_TITLE, dialog.Value["title"]);
		Assert.Equal(FacebookInviteManager.FACEBOOK_INVITE_MESSAGE, dialog.Value["message"]);
	}

	// Fasebook's values: shrinkwrapped, a buffer of one straight step, outline one tile thick.
	[Fact]
	public void BorderFreesEveryTileBesideALetterAndBlocksTheTilesBeyond()
	{
		Assem assem = LevelGenerator.GenerateSolutionFromPhrase("cat ate rat at", 0, 2, 12, 12, 10f, 0, -1);
		SolutionDisplayer.ShowSolution(assem, 0, false, false, null, null, null);
		BoundingShape.GenerateGrid(null, true, 1, false, 1, 30);
		List<int[]> letters = new List<int[]>();
		foreach (Word w in assem.WordsList())
		{
			KeyValuePair<int, int> o = assem.WordOrigin(w, true);
			for (int i = 0; i < w.Length(); i++)
				letters.Add(assem.WordIsVertical(w) ? new[] { o.Key, o.Value + i } : new[] { o.Key + i, o.Value });
		}
		List<Bounds> blocks = GameObject.Find(BoundingShape.BOUNDING_SHAPE_GAMEOBJECT_NAME).GetComponentsInChildren<BoxCollider>().Select(b => b.bounds).ToList();
		float size = SolutionDisplayer.LETTER_SIZE;
		// The scan runs four tiles past the letters on every side, so tiles beyond the border are
		// checked too.
		for (int x = letters.Min(l => l[0]) - 4; x <= letters.Max(l => l[0]) + 4; x++)
		{
			for (int y = letters.Min(l => l[1]) - 4; y <= letters.Max(l => l[1]) + 4; y++)
			{
				// Beside means a Manhattan distance of at most 1, which is the letter's own tile
				// or one of its four neighbours; with a letter at 3,5, tile 4,5 is beside and 4,6
				// is not.
				bool beside = letters.Any(l => Math.Abs(l[0] - x) + Math.Abs(l[1] - y) <= 1);
				// Grid row y maps to negative world y; tile 2,1 is tested at (2.5, -1.5) times the
				// letter size.
				bool blocked = blocks.Any(b => b.Contains(new Vector3((x + 0.5f) * size, -(y + 0.5f) * size, 0)));
				// Exactly one must hold: every tile beside a letter is free and every other tile
				// in the window is blocked.
				Assert.True(beside != blocked, "tile " + x + "," + y);
			}
		}
	}
}
