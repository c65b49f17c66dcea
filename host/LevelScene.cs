// The level scenes Level-C-L: the scene's managers, camera, lights, theme and buttons, linked as the
// level scene holds them (LevelScene.BuildScaffolding, reusable); the level's words come from the phrase given for it (`phrase C-L TEXT`),
// laid out as the friend-puzzle level does (Fasebook): a solvable word set (WordSetGenerator), its
// crossword (LevelGenerator), SolutionDisplayer.ShowSolution with the phrase as the closing passage,
// BoundingShape around the solved words, SolutionDisplayer.UnsolveSolution, then
// LevelProgressManager.InitializeNewLevelData and the transition in. Also the chapter-complete screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LevelGeneration;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using static PelriBex.Host.Scenes;

namespace PelriBex.Host
{
	public static partial class Scenes
	{
		public const string ChapterComplete = "ChapterCompleteScreen";
		public const string FreeLevelsAwarded = "FreeLevelsAwardedScreen";

		/// Level phrases by "C-L" (chapter number - level number).
		public static readonly Dictionary<string, string> Phrases = new Dictionary<string, string>();

		[HostCommand("phrase", "phrase C-L TEXT: the phrase of level scene Level-C-L (its words and closing passage)", Setting = true)]
		private static void PhraseCommand(string args)
		{
			int space = args.IndexOf(' ');
			if (space < 0)
			{
				Host.Print("[host] usage: phrase C-L TEXT");
				return;
			}
			Phrases[args.Substring(0, space)] = args.Substring(space + 1).Trim();
		}

		/// What a tap on that level's button on the level select screen does: a LevelSelectButtonComponent
		/// shows the level and takes the click (an unlocked level loads and becomes the session's level).
		[HostCommand("play", "play C-L: tap the level select button of level C-L (loads it when unlocked)")]
		private static void PlayCommand(string args)
		{
			string[] parts = args.Split('-');
			Data.LevelPackData pack;
			Data.ChapterData chapter = PlayerDataManager.API.LevelPackManager.GetChapterFromChapterNum(int.Parse(parts[0]), out pack);
			Data.LevelData level = chapter[int.Parse(parts[1]) - 1];
			Host.InFrame(() =>
			{
				GameObject go = new GameObject("LevelButton-" + args);
				LevelSelectButtonComponent button = LevelButton(go);
				button.ShowButton(level);
				button.OnLevelSelectClicked();
				if (!level.Unlocked)
				{
					Host.Print("[host] level " + args + " is locked");
				}
				Object.Destroy(go);
			});
			Host.Step(3);
		}

		[Scene("Level-*")]
		private static void Level(string name)
		{
			SceneManagerComponent manager = LevelScene.BuildScaffolding();
			string key = name.Substring("Level-".Length), phrase;
			if (!Phrases.TryGetValue(key, out phrase) || phrase.Length == 0)
			{
				Host.Print("[host] " + name + " has no phrase (phrase " + key + " TEXT); the level is empty");
				return;
			}
			AfterWake(() => LayOutLevel(manager, phrase));
		}

		/// The chapter-complete screen: its animation plays as the scene starts, and the event at the
		/// clip's end calls ChapterCompleteAnimationFinishedEvent (next chapter, free levels or home).
		[Scene(ChapterComplete)]
		private static void ChapterCompleteScreen(string name)
		{
			MainCamera(12);
			GameObject screen = Root("ChapterCompleteAnimation");
			AnimationClip clip = Clip("ChapterComplete", 3f);
			clip.events = new AnimationEvent[] { new AnimationEvent { functionName = "TriggerNextChapterCompleteAction", time = clip.length } };
			Animation animation = Add<Animation>(screen, a => a.clip = clip);
			Add<ChapterCompleteAnimationFinishedEvent>(screen, c => c.freeLevelCompleteAnimationScene = FreeLevelsAwarded);
			AfterWake(() => animation.Play());
		}

		/// What Fasebook.CreateLevelFromString does with a status, here with the level's phrase.
		private static void LayOutLevel(SceneManagerComponent manager, string phrase)
		{
			GameObject idle = new GameObject("PhraseLayout");
			idle.SetActive(false);
			PhraseLayout layout = idle.AddComponent<PhraseLayout>();
			Assem assem = null;
			try
			{
				assem = layout.LayOut(phrase);
			}
			catch (LevelGenerationException e)
			{
				Debug.Log("[host] level generation: " + e.Message);
			}
			if (assem == null)
			{
				Host.Print("[host] no level can be laid out from \"" + phrase + "\"; the level is empty");
				return;
			}
			SolutionDisplayer.ShowSolution(assem, 0, false, false, phrase, null, null);
			Host.Print("[host] solved layout (first letter's position): " + string.Join(", ", SolutionDisplayer.GetAllWordComponents(null).Select(w =>
				w.wordString + (w.wordOrientation == WordComponent.WordOrientation.VERTICAL ? " vertical" : " horizontal") + " at " + Host.V(w.GetLetterTileComponents()[0].transform.position))));
			BoundingShape.GenerateGrid(null, layout.shrinkwrapBorder, layout.borderBuffer, false, 1, layout.borderExternalBlockingSize);
			SolutionDisplayer.UnsolveSolution(null);
			manager.linkedLevelProgressManager.InitializeNewLevelData();
			manager.linkedEndingWordAnimator.PlayTransitionIn();
		}
	}

	/// The friend-puzzle level's own search for a phrase's crossword, with its values; kept on an
	/// inactive object, so it never starts (Fasebook.Start would ask Facebook for a status).
	public class PhraseLayout : Fasebook
	{
		public Assem LayOut(string phrase)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			WordSet best = GetBestSolvableWordSet(phrase, stopwatch);
			return best == null || best.Count < minWordsInSolution ? null : LevelGenerator.GenerateSolutionFromWords(best, 0, minWordLength, maxSolutionWidth,
				maxSolutionHeight, Math.Max(0, solutionSearchTimeOutSeconds - stopwatch.ElapsedMilliseconds / 1000f));
		}
	}

	/// The parts every level scene holds, linked as that scene holds them: the scene manager with the
	/// level progress manager (tag LevelProgressManager), the word tree data manager and word layer, the
	/// level transition clips, the ending word animator (on the passage background; pause button, watermark), the bounding
	/// conditions manager, the level information with its theme, lights and music, the tk2dCamera with
	/// auto and pinch zoom, the share button and the level title. Roots come from Scenes.Root; the caller lays out words.
	public static class LevelScene
	{
		public static SceneManagerComponent BuildScaffolding()
		{
			GameObject managerObject = Root("SceneManager");
			SceneManagerComponent manager = Add<SceneManagerComponent>(managerObject);

			Camera camera = MainCamera(12);
			tk2dCamera zoomCamera = Add<tk2dCamera>(camera.gameObject);
			Add<AutoZoomCameraComponent>(camera.gameObject, z =>
			{
				z.linkedCamera = zoomCamera;
				z.linkedSceneManagerComponent = manager;
			});
			Add<PinchZoomCameraComponent>(camera.gameObject, z => z.selectedCamera = zoomCamera);
			Add<tk2dUIManager>(Root("tk2dUIManager"));
			foreach (string light in new string[] { "Light_Ambient", "Light_Intro", "Light_Persistent" })
			{
				Add<Light>(Root(light));
			}

			GameObject wordLayer = Root("WordLayer");
			manager.linkedSceneWordTreeDataManagerComponent = Add<SceneWordTreeDataManagerComponent>(Root("SceneWordTreeDataManager"), d =>
			{
				d.linkedSceneManagerComponent = manager;
				d.linkedWordLayer = wordLayer;
				d.wordTreePrefab = (GameObject)Resources.Load("WordTree");
			});
			Add<WordLayerComponent>(wordLayer, w => w.linkedSceneWordTreeDataManagerComponent = manager.linkedSceneWordTreeDataManagerComponent);

			GameObject progress = Root("LevelProgressManager", "LevelProgressManager");
			Add<AudioSource>(progress, a => a.clip = Sound("LevelComplete"));
			manager.linkedLevelProgressManager = Add<LevelProgressManager>(progress, p => p.linkedSceneManagerComponent = manager);

			GameObject bounds = Root("BoundingConditionsManager");
			Add<AudioSource>(bounds, a => a.clip = Sound("WordsInBounds"));
			manager.linkedBoundingConditionsManager = Add<BoundingConditionsManager>(bounds, b =>
			{
				b.wordNotInBoundsAnimation = Clip("WordNotInBounds", 0.5f);
				b.linkedScenedManagerComponent = manager;
			});

			GameObject pause = Root("PauseButton");
			pause.transform.position = new Vector3(-19, 10, -50);
			Add<tk2dSprite>(pause, s => s.spriteName = "PauseButton");
			GameObject overlay = Root("Overlay");
			GameObject watermark = Child(overlay, "ScreenshotWatermark", 0, -10, -50);
			watermark.tag = PelriBexEngine.SCREENSHOT_WATERMARK_TAG;
			Add<tk2dSprite>(watermark, s => s.spriteName = "ScreenshotWatermark");
			watermark.SetActive(false);

			// The transition clips play on their own object; the ending word animator's object is the passage
			// background, hidden until the level is done, whose clip's end event shows the attribution.
			Animation endingAnimations = Add<Animation>(Root("LevelTransition"), a => a.clips.AddRange(new AnimationClip[] { Clip("LevelTransitionIn", 1f), Clip("LevelTransitionOut", 1f) }));
			GameObject ending = Root("EndingWordAnimator");
			ending.transform.position = new Vector3(0, 0, 10);
			Add<AudioSource>(ending, a => a.clip = Sound("PassageRevealed"));
			Add<tk2dSprite>(ending, s => s.spriteName = "FinalPassageBackground");
			AnimationClip passageIn = Clip("FinalPassageBackgroundIn", 1f);
			passageIn.events = new AnimationEvent[] { new AnimationEvent { functionName = "PlayAttributionAnimationIn", time = passageIn.length } };
			Animation passageAnimation = Add<Animation>(ending, a => a.clip = passageIn);
			manager.linkedEndingWordAnimator = Add<EndingWordAnimator>(ending, e =>
			{
				e.linkedSceneManagerComponent = manager;
				e.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
				e.genericLevelWordTransitionIn = Clip("LevelTransitionIn", 1f);
				e.genericLevelWordTransitionOut = Clip("LevelTransitionOut", 1f);
				e.nonDraggableWordAnimateIn = Clip("NonDraggableWordAnimateIn", 0.5f);
				e.finalPassageBackgroundAnimationComponent = passageAnimation;
				e.linkedAnimationComponentWithEndingAnimations = endingAnimations;
				e.chapterCompleteScreenName = ChapterComplete;
				e.freeLevelsCompleteScreenName = FreeLevelsAwarded;
				e.linkedPauseButton = pause;
				e.linkedImageWatermark = watermark;
			});

			// The share button, kept in the top right corner of the view whatever the zoom.
			GameObject share = Root("ShareButton");
			share.transform.position = new Vector3(18, 9, -50);
			Button(share, ending, "PostScreenshotToFacebook", 3, 3);
			Add<CyclePostScreenshotToFacebookButtonComponent>(share, c =>
			{
				c.postScreenshotToFacebookDefaultGameObject = Child(share, "Default");
				c.postScreenshotToFacebookWorkingGameObject = Child(share, "Sending");
				c.postScreenshotToFacebookDoneGameObject = Child(share, "Done");
			});
			Add<UneffectedByCameraPosition>(share, u => u.linkedCameraToTrack = zoomCamera);

			GameObject title = Root("LevelName");
			Add<TextMesh>(title);
			Add<SetTextToLevelNameOnStart>(title);

			GameObject levelInformation = Root("UniqueLevelInformation");
			AudioSource music = Add<AudioSource>(Child(levelInformation, "BackgroundMusic"), a => a.loop = true);
			Add<UniqueLevelInformationComponent>(levelInformation, u =>
			{
				u.linkedSceneManagerComponent = manager;
				u.levelThemeInformationPrefab = (GameObject)Resources.Load("LevelTheme");
				u.backgroundMusicComponent = music;
				u.backgroundMusicClip = Sound("LevelMusic", 120);
			});
			return manager;
		}
	}
}
