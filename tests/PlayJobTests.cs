using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using PelriBex.Host;
using UnityEngine;
using Xunit;

// Jobs 4 (play a level), 5 (after a chapter) and 14 (camera) through the host's level scenes, plus the
// win check.
public class PlayJobTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-play-" + Guid.NewGuid().ToString("N"));
	string played;

	public PlayJobTests()
	{
		Host.Reset();
		Host.Run("data " + dir);
	}

	public void Dispose()
	{
		Host.Run("scene HomeScreen");
		Host.Reset();
		Directory.Delete(dir, true);
	}

	void Play(string level, string phrase)
	{
		played = Host.Run("phrase " + level + " " + phrase, "play " + level, "wait 2");
	}

	static WordComponent Word(string word) { return Host.FindWord(word); }

	static Vector3 Letter(string word, int index) { return Word(word).GetLetterTileComponents()[index].transform.position; }

	static int Trees() { return GameObject.FindGameObjectsWithTag("Tree").Length; }

	static LevelProgressManager.LevelState State() { return LevelProgressManager.GetLevelProgressManager().CurrentLevelState; }

	static bool Vertical(string word) { return Word(word).wordOrientation == WordComponent.WordOrientation.VERTICAL; }

	// Equal on screen (x and y; trees are restacked in z).
	static bool Near(Vector3 a, Vector3 b) { return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) < 0.01f; }

	static string F(float f) { return f.ToString(CultureInfo.InvariantCulture); }

	// Drags the word so its letter `index` ends on `target`.
	static void DragTo(string word, int index, Vector3 target)
	{
		Vector3 d = target - Letter(word, index);
		Host.Run("drag " + word + " " + F(d.x) + " " + F(d.y));
	}

	static void DragOnto(string word, int index, string other, int otherIndex) { DragTo(word, index, Letter(other, otherIndex)); }

	// Where the word's first letter lay in the solved layout.
	Vector3 Solved(string word)
	{
		Match m = Regex.Match(played, word + " \\w+ at \\(([-\\d.]+),([-\\d.]+)\\)");
		return new Vector3(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 0);
	}

	static bool SameTree(string a, string b) { return Word(a).linkedWordTree == Word(b).linkedWordTree; }

	[Fact]
	public void Job4DragsJoinSnapBackRotateDetachAndCompleteTheLevel()
	{
		Play("1-1", "dogs and cats nap");
		Assert.Equal(4, Trees());
		Assert.True(Vertical("and") && Vertical("nap") && !Vertical("dogs") && !Vertical("cats"));
		Color before = Word("dogs").linkedWordTree.linkedWordTreeRecolorComponent.TreeColor;
		Color goal = Word("and").linkedWordTree.linkedWordTreeRecolorComponent.TreeColor;
		// A drop off the letter by less than a tile, nearer the next one, joins and snaps onto it.
		DragTo("and", 2, Letter("dogs", 0) + new Vector3(2f, 0, 0));
		Assert.True(SameTree("and", "dogs"));
		Assert.True(Near(Letter("dogs", 0), Letter("and", 2)));
		Assert.NotEqual(before, Word("dogs").linkedWordTree.linkedWordTreeRecolorComponent.TreeColor);
		Assert.Contains("sounds playing: LetterConnected", Host.Report());
		// The joined tree's colour turns gradually.
		Color turning = Word("dogs").GetLetterTileComponents()[0].letterSpriteBacking.color;
		Assert.True(turning != before && turning != goal);
		Host.Run("wait 1");
		Assert.Equal(goal, Word("dogs").GetLetterTileComponents()[0].letterSpriteBacking.color);

		// Same orientation on an equal letter: snaps back with the invalid sound.
		Vector3 cats = Letter("cats", 0);
		DragOnto("cats", 3, "dogs", 3);
		Assert.True(Near(cats, Letter("cats", 0)));
		Assert.Contains("InvalidConnection", Host.Report());

		Host.Run("tap cats", "wait 0.5");
		Assert.True(Vertical("cats"));
		DragOnto("cats", 3, "dogs", 3);
		Host.Run("tap nap", "wait 0.5");
		// A cross on an equal letter whose neighbour spills next to the tree snaps back.
		Vector3 nap = Letter("nap", 0);
		DragOnto("nap", 0, "and", 1);
		Assert.True(Near(nap, Letter("nap", 0)));
		DragOnto("nap", 1, "cats", 1);
		Assert.Equal(1, Trees());
		Host.Run("wait 0.5");
		Assert.Equal(LevelProgressManager.LevelState.PLAYING, State());

		// A tap on a word of a larger tree detaches (and turns) it; turned back and dropped, it joins.
		Host.Run("tap and", "wait 0.5");
		Assert.Equal(2, Trees());
		Assert.False(Vertical("and"));
		Host.Run("tap and", "wait 0.5", "drag and 0 0");
		Assert.Equal(1, Trees());

		DragTo("dogs", 0, Solved("dogs"));
		Assert.Equal(LevelProgressManager.LevelState.ANIMATING_OUT, State());
		Assert.Contains("chapter 1: CU", Host.Report());
		// The words move onto their places in the closing passage.
		Host.Run("wait 6");
		foreach (Transform place in GameObject.Find("FinalPassage").transform)
		{
			Assert.True(Near(place.position, Word(place.GetComponent<WordComponent>().wordString).transform.position));
		}
		Host.Run("tap", "wait 2");
		Assert.Equal("Level-1-2", Application.loadedLevelName);
	}

	[Fact]
	public void Job4AfterLevel20ATapShowsChapterCompleteAndBeforeAnUnownedLevelTheFreeLevels()
	{
		Host.Run("console clearch1");
		Play("1-20", "the dog ran far");
		Host.Run("console beatlevel", "wait 6", "tap", "wait 1.5");
		Assert.Equal(Scenes.ChapterComplete, Application.loadedLevelName);

		// An ad owns levels 2-1 to 2-4; after 2-4 the next level is not owned.
		Host.Run("wait 3", "tap WatchAdButton", "tap NextButton");
		for (int level = 1; level <= 4; level++)
		{
			Play("2-" + level, "cats and dogs");
			Host.Run("console beatlevel");
		}
		Host.Run("wait 6", "tap", "wait 1.5");
		Assert.Equal(Scenes.FreeLevelsAwarded, Application.loadedLevelName);
	}

	[Fact]
	public void Job5ChapterCompleteGoesToFreeLevelsTheNextChapterOrHome()
	{
		Host.Run("console clearch1", "play 1-20", "scene " + Scenes.ChapterComplete, "wait 3.2");
		Assert.Equal(Scenes.FreeLevelsAwarded, Application.loadedLevelName);
		Host.Run("tap WatchAdButton", "tap NextButton");
		Assert.Equal(Scenes.ChapterSelect, Application.loadedLevelName);
		// On the chapter select screen the popup's next button closes the popup in place.
		Host.Run("tap LevelPackPanel/WatchAdButton");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(FreeLevelsAwardedNextButtonComponent)));
		Host.Run("tap NextButton");
		Assert.Equal(Scenes.ChapterSelect, Application.loadedLevelName);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(FreeLevelsAwardedNextButtonComponent)));

		Host.Run("console unlockall", "play 1-20", "scene " + Scenes.ChapterComplete, "wait 3.2");
		Assert.Equal("Level-2-1", Application.loadedLevelName);
		Assert.Equal("Level-2-1", PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel.LevelSceneName);
		Host.Run("play 3-20", "scene " + Scenes.ChapterComplete, "wait 3.2");
		Assert.Equal(Scenes.Home, Application.loadedLevelName);
	}

	[Fact]
	public void Job14CameraFollowsWordsZoomsByPinchAndScrollAndKeepsTheShareButton()
	{
		Play("1-1", "the cat ate a tart");
		Camera camera = Camera.main;
		tk2dCamera zoom = camera.GetComponent<tk2dCamera>();
		Transform share = GameObject.Find("ShareButton").transform;
		Vector3 onScreen = camera.WorldToViewportPoint(share.position);
		float start = zoom.ZoomFactor;
		Host.Run("drag cat 30 0", "wait 3");
		Assert.True(zoom.ZoomFactor < start - 0.05f);
		start = zoom.ZoomFactor;
		Host.Run("scroll -1");
		Assert.True(zoom.ZoomFactor < start - 0.09f);
		start = zoom.ZoomFactor;
		Host.Run("pinch 300");
		Assert.True(zoom.ZoomFactor > start + 0.05f);
		Assert.True((camera.WorldToViewportPoint(share.position) - onScreen).magnitude < 0.01f);
		Assert.True(Math.Abs(share.localScale.x * zoom.ZoomFactor - 1) < 0.01f);
	}

	[Fact]
	public void WinCheckNeedsOneTreeWithEveryWordInBounds()
	{
		Play("1-1", "dogs and");
		Host.Run("tap dogs", "wait 0.5");
		float size = LevelGeneration.SolutionDisplayer.LETTER_SIZE;
		DragTo("dogs", 0, Solved("dogs"));
		// A drop on a different letter (n on g) stays where it is: two trees, all in bounds.
		DragTo("and", 1, Letter("dogs", 2));
		Host.Run("wait 0.5");
		Assert.Contains("words in bounds: yes", Host.Report());
		Assert.Equal(2, Trees());
		Assert.Equal(LevelProgressManager.LevelState.PLAYING, State());

		Host.Run("drag dogs 0 " + F(3 * size));
		DragOnto("and", 2, "dogs", 0);
		Host.Run("wait 0.5");
		Assert.Equal(1, Trees());
		Assert.False(Word("dogs").IsWordInBounds());
		Assert.Equal(LevelProgressManager.LevelState.PLAYING, State());

		Host.Run("drag dogs 0 " + F(-3 * size));
		Assert.Equal(LevelProgressManager.LevelState.ANIMATING_OUT, State());
	}
}
