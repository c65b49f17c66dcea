/*
 * Turns one friend's status text into a word puzzle level. Start finds the data manager and makes
 * sure there is a valid session with friend permission, logging in or reauthenticating when
 * needed, and then one friend status is delivered to DisplayAfriendStatusLevel. currentFriend acts
 * as a guard, so only one status is handled at a time. The status text goes to
 * CreateLevelFromString. That method picks the best solvable word set, lays out a solution in the
 * time left, shows it and starts the level. On failure it invalidates the phrase, clears the guard
 * and asks for another status.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LevelGeneration;

public class Fasebook : MonoBehaviour
{
	
	protected FacebookDataManager facebookDataManager;

	protected Assem displayedAssem;

	/// <summary>
	/// Stays non-null while a status is being turned into a level; both request paths return early
	/// while it is set.
	/// </summary>
	protected FasebookFriend currentFriend;

	public GameObject loadingFacebookUpdatesGameObject;

	// LEVEL GENERATION PARAMS
	public int minWordLength = 2;
	public int maxSolutionWidth = 12;
	public int maxSolutionHeight = 12;
	public int nWordSetsToTestForQuality = 100;
	/// <summary>
	/// Total time budget shared by word set search and solution layout; zero or less turns off the
	/// early stop in GetBestSolvableWordSet.
	/// </summary>
	public float solutionSearchTimeOutSeconds = 2f;
	public int minWordsInSolution = 2;
	public int maxWordsInSolution = 5;
	public bool generateBorder = true;
	public bool shrinkwrapBorder = true;
	public int borderBuffer = 1;
	public int borderExternalBlockingSize = 30;
	public string outOfStatusupdatesScene = "FacebookNoFriendStatusesScreen";
	public string failedToConnectScene = "FacebookNoConnectionScreen";

	/// <summary>
	/// If no FacebookDataManager exists in the scene, nothing is requested and the component stays
	/// idle.
	/// </summary>
	void Start() {
		facebookDataManager = FindObjectOfType(typeof(FacebookDataManager)) as FacebookDataManager;
		if(facebookDataManager == null) return;
		if(facebookDataManager.FacebookIsLocalSessionValid()) {
			if(!facebookDataManager.FacebookHaveFriendPermission()) {
				facebookDataManager.FacebookReauthenticateWithReadPermission(DisplayAfriendStatusLevel);
			} else {
				AskForAFriendStatus();
			}
		} else {
			facebookDataManager.FacebookLoginWithReadPermission(DisplayAfriendStatusLevel);
		}
	}

	void Update() {
	}
	
	void OnGUI() {
		if(facebookDataManager == null) return;
	}

	void OnDestroy() {
	}

	public FasebookFriend GetCurrentFriend() {
		return currentFriend;
	}

	/// <summary>
	/// Compares y to x, so sorting puts the highest quality first.
	/// </summary>
	static Comparison<WordSet> compareQuality = delegate(WordSet x, WordSet y) {
		return y.Quality().CompareTo(x.Quality());
	};

	/// <summary>
	/// Collects word sets until nWordSetsToTestForQuality are gathered, the generator runs out, or
	/// the time limit passes, then returns the best one, or null if none was produced.
	/// </summary>
	protected WordSet GetBestSolvableWordSet(string headline, Stopwatch stopwatch) {
		// Only a quarter of the budget goes to this search; with the default 2 seconds it stops
		// after 0.5 seconds.
		float quitAfterSeconds = solutionSearchTimeOutSeconds / 4f;
		List<WordSet> bids = new List<WordSet>();
		IEnumerator<WordSet> gen = WordSetGenerator.GenerateSolvableWordSetsFromSentence(headline, minWordLength, maxSolutionWidth, maxSolutionHeight, minWordsInSolution, maxWordsInSolution, quitAfterSeconds, stopwatch).GetEnumerator();
		bool gaveUp = false;

		while(bids.Count < nWordSetsToTestForQuality && !gaveUp && gen.MoveNext()) {
			WordSet ws = gen.Current;
			bids.Add(ws);
			if(solutionSearchTimeOutSeconds > 0 && (stopwatch.ElapsedMilliseconds / 1000f) >= quitAfterSeconds) {
				gaveUp = true;
			}
		}

		if(bids.Count == 0) {
			return null;
		}

		bids.Sort(compareQuality);
		
		return bids[0];
	}

	/// <summary>
	/// All the work runs before the single yield, so it finishes within the first step of
	/// StartCoroutine. The stopwatch passed on to the search makes its time count against the
	/// layout budget.
	/// </summary>
	protected IEnumerator CreateLevelFromString(string mainline, string secondary, Action<string, string, string> FailureCallback) {
		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();

		WordSet bestSolvableWordSet = null;
		try {
			bestSolvableWordSet = GetBestSolvableWordSet(mainline, stopwatch);
		} catch(LevelGenerationException lge) {
			UnityEngine.Debug.Log("CreateLevelFromString(): LEVEL GENERATION EXCEPTION: "+lge.Message);
			facebookDataManager.InvalidatePhrase(mainline, secondary);
			FailureCallback("Could not find bestSolvableWordSet.", mainline, secondary);
			yield break;
		}
		
		if(bestSolvableWordSet == null || bestSolvableWordSet.Count < minWordsInSolution) {
			facebookDataManager.InvalidatePhrase(mainline, secondary);
			FailureCallback("Could not find bestSolvableWordSet.", mainline, secondary);
			yield break;
		}
		
		displayedAssem = null;
		
		// For example, 2 seconds minus 0.7 seconds used leaves 1.3 seconds; a negative result is
		// clamped to 0 below.
		float secondsLeftForFindingSolutions = solutionSearchTimeOutSeconds - (stopwatch.ElapsedMilliseconds / 1000f);
		stopwatch.Stop();
		
		try {
			displayedAssem = LevelGenerator.GenerateSolutionFromWords(bestSolvableWordSet, 0, minWordLength, maxSolutionWidth, maxSolutionHeight, secondsLeftForFindingSolutions >= 0 ? secondsLeftForFindingSolutions : 0);
		} catch(LevelGenerationException lge) {
			UnityEngine.Debug.Log("CreateLevelFromString(): LevelGenerationException: " + lge.Message);
			displayedAssem = null;
		}

		if(displayedAssem == null) {
			facebookDataManager.InvalidatePhrase(mainline, secondary);
			FailureCallback("Could not generate a solution from WordSet.  This should never happen because bestSolvableWordSet is supposed to be solvable.", mainline, secondary);
			yield break;
		}

		// Depends on currentFriend having been set by DisplayAfriendStatusLevel before this
		// coroutine started.
		SolutionDisplayer.ShowSolution(displayedAssem, 0, false, false, mainline, secondary, currentFriend.id);

		if(generateBorder) {
			BoundingShape.GenerateGrid(null, shrinkwrapBorder, borderBuffer, false, 1, borderExternalBlockingSize);
		}
		
		SolutionDisplayer.UnsolveSolution(null);
		
		SceneManagerComponent manager = FindObjectOfType(typeof(SceneManagerComponent)) as SceneManagerComponent;
		manager.linkedLevelProgressManager.InitializeNewLevelData();
		manager.linkedEndingWordAnimator.PlayTransitionIn();
		Destroy(loadingFacebookUpdatesGameObject);
		
		yield return null;
	}


	protected void AskForAFriendStatus() {
		// Skips the request while a friend's level is in progress; OnFailureToCreateLevel clears
		// the field first so a retry can go ahead.
		if(currentFriend != null) return;
		
		StartCoroutine(facebookDataManager.GetAFriendsStatus(DisplayAfriendStatusLevel));
	}
	
	protected void DisplayAfriendStatusLevel(KeyValuePair<string, FasebookFriend> friendKV) {
		if(currentFriend != null) return;

		string mainline = friendKV.Key;
		FasebookFriend friend = friendKV.Value;

		// A null key or friend means no more statuses, so the out-of-statuses scene is loaded.
		if(mainline == null || friend == null) {
			currentFriend = null;
			UnityEngine.Application.LoadLevel(outOfStatusupdatesScene);
			return;
		}

		// The friend's Status is used as the puzzle phrase and the name as the secondary line; the
		// key is only checked for null.
		string secondary = friend.Status;
		string name = friend.name;
		currentFriend = friend;
		
		facebookDataManager.QueueViewedPhrase(secondary);
		StartCoroutine(CreateLevelFromString(secondary, name, OnFailureToCreateLevel));
	}

	public void ConnectionFailure() {
		currentFriend = null;
		SolutionDisplayer.UnlistenForFriendProfileLoaded();
		UnityEngine.Application.LoadLevel(failedToConnectScene);
	}

	protected void OnFailureToCreateLevel(string message, string phrase, string attribution) {
		currentFriend = null;
		AskForAFriendStatus();
	}
}
