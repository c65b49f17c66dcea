/*
 * Builds and rearranges the on-screen word objects for a puzzle: ShowSolution lays out an Assem's
 * words at tile positions, then can set a final phrase in centred lines and an attribution caption
 * with an optional friend profile icon. Tile coordinates (x grows right, y grows down) become
 * centred world positions through WordTranslationByTileCoords, which both NewWordInTileCoords and
 * MoveWord use. UnsolveSolution scatters a solution's words, longest first, along an inward
 * clockwise spiral inside a 14 by 9 tile area, and falls back to stacking rows once the spiral
 * fails. Objects are found and replaced by fixed names and tags. A single static listener waits
 * for a late-loading profile image until the next ShowSolution, or its own firing, removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace LevelGeneration
{
	public static class SolutionDisplayer {

		/// <summary>
		/// Spiral directions in the order UnsolveSolution turns through them; since tile y grows
		/// downward on screen, RIGHT, DOWN, LEFT, UP runs clockwise.
		/// </summary>
		public enum Dir
		{
			RIGHT,
			DOWN,
			LEFT,
			UP
		}

		public const string SOLUTION_GAMEOBJECT_NAME = "Solution";
		public const string FINAL_PHRASE_GAMEOBJECT_NAME = "FinalPassage";
		/// <summary>
		/// World units per tile: WordTranslationByTileCoords multiplies every tile coordinate by
		/// this, while INTER_WORD_SPACING and INTER_LINE_SPACING are given in tiles.
		/// </summary>
		public const float LETTER_SIZE = 3.2f;
		public const float INTER_WORD_SPACING = 0.7f;
		public const float INTER_LINE_SPACING = 0.9f;
		public const string FINAL_PHRASE_WORD_TAG = "EndFillWord";
		public const string ATTRIBUTION_GAMEOBJECT_NAME = "Attribution";
		public const string ATTRIBUTION_TAG = "Attribution";
		public const float ATTRIBUTION_LETTER_SIZE = 1.2f;
		/// <summary>
		/// Width and height in tiles of the area UnsolveSolution spirals within; the width also
		/// sets the final phrase's target line length.
		/// </summary>
		public const int UNSOLVE_AREA_WIDTH = 14;
		public const int UNSOLVE_AREA_HEIGHT = 9;



		/// <summary>
		/// Holds the one pending profile-image subscription so it can be removed later;
		/// UnlistenForFriendProfileLoaded unsubscribes it and clears this field.
		/// </summary>
		public static FriendProfileImageListener profileImageListener = null;

			//passes showIndex to ShowWordAssembly
			//passes showIndex, fbFriendId to ShowAttribution
		public static Dictionary<GameObject, Word> ShowSolution(Assem assemToShow, int showIndex, bool transpose, bool groupSolution, string finalPhrase, string attribution, string fbFriendId)
		{
			// Drops any listener left from an earlier attribution, so an image for that
			// attribution is no longer waited for.
			UnlistenForFriendProfileLoaded();

			if (assemToShow == null) {
				return null;
			} else {

				// Keys are the created word objects and values are the Word each one shows;
				// callers get null only when assemToShow is null.
				Dictionary<GameObject, Word>  solutionGOs = ShowWordAssembly(assemToShow, showIndex, transpose, groupSolution);

				if ((finalPhrase != null) && (finalPhrase.Length > 0)) {
					// The assembly's word strings tell ShowFinalPhrase which phrase words to
					// highlight.
					ShowFinalPhrase(finalPhrase, (assemToShow == null) ? new List<string>() : assemToShow.WordsAsStrings());
				}

				if ((attribution != null) && (attribution.Length > 0)) {
					//show attribution
					ShowAttribution(attribution, fbFriendId);
				}

				return solutionGOs;
			}
		}

		public static Dictionary<GameObject, Word> ShowWordAssembly(Assem assem, int solutionIndex, bool transpose, bool groupSolution) 
		{

			Dictionary<GameObject, Word> wordGameObjects = new Dictionary<GameObject, Word>();

			GameObject solutionObj = null;
			
			if (groupSolution)
			{
				// Example: solutionIndex 0 with transpose gives "Solution1t"; an object that
				// already has that name is destroyed and replaced, so repeated calls don't stack
				// copies.
				string solutionObjName = SOLUTION_GAMEOBJECT_NAME + (solutionIndex+1) + (transpose ? "t" : String.Empty);
				
				solutionObj = GameObject.Find(solutionObjName);
				if (solutionObj != null)
				{
					GameObject.Destroy(solutionObj);
				}
				
				solutionObj = new GameObject(solutionObjName);
			}


			if (transpose) {
				// Transpose is called on the passed Assem before its words and origins are read,
				// so the positions and orientations below follow the transposed layout.
				assem.Transpose();
			}

			foreach (Word w in assem.WordsList()) {

				KeyValuePair<int,int> wordOriginXYInTiles = assem.WordOrigin(w, true);

				// The integer tile origin is widened to floats, the form
				// WordTranslationByTileCoords takes.
				KeyValuePair<float, float> cocos2dOriginXY = new KeyValuePair<float, float>(wordOriginXYInTiles.Key, wordOriginXYInTiles.Value);

				// Each word is tagged "Words", the tag GetAllWordComponents searches for when it
				// is given no parent; the colour is the black-grey midpoint pulled 20% toward
				// blue.
				GameObject goForWord = NewWordInTileCoords(w.ToString(), ("word-" + w.ToString().ToLower()), groupSolution ? solutionObj.transform : null, assem.WordIsVertical(w), cocos2dOriginXY, Color.Lerp(Color.Lerp(Color.black, Color.grey, 0.5f), Color.blue, 0.2f), "Words");
				// The dictionary is keyed by the object NewWordInTileCoords returns, which is the
				// one UpdateToNewWordPrefab hands back.
				wordGameObjects[goForWord] = w;
			}
			return wordGameObjects;
		}

		/// <summary>
		/// Creates a named object, parented and tagged when those are given, at a tile origin. It
		/// attaches a WordComponent holding the text, orientation and colour, then returns whatever
		/// UpdateToNewWordPrefab returns. Position is set as localPosition, so it is relative to
		/// the parent when there is one.
		/// </summary>
		private static GameObject NewWordInTileCoords(string s, string name, Transform parent, bool vertical, KeyValuePair<float,float> originXY, Color color, string tag)
		{

			GameObject newWord = new GameObject(name);
			if (parent != null)
			{
				newWord.transform.parent = parent;
			}

			if (tag != null)
			{
				newWord.tag = tag;
			}

			KeyValuePair<float, float> newWordTranslation = WordTranslationByTileCoords(originXY, s.Length , vertical);
			newWord.transform.localPosition = new Vector3(newWordTranslation.Key, newWordTranslation.Value, 0);

			WordComponent wordComponent = newWord.AddComponent("WordComponent") as WordComponent;
			wordComponent.wordString = s;
			wordComponent.wordOrientation = vertical ? WordComponent.WordOrientation.VERTICAL : WordComponent.WordOrientation.HORIZONTAL;
			wordComponent.wordColor = color;

			newWord = wordComponent.UpdateToNewWordPrefab();

			return newWord;
		}


		/// <summary>
		/// Returns the world position of a word's centre from the tile of its first letter; tile y
		/// grows down, so y is negated. Example with length 4 at origin (2,1): horizontal gives x =
		/// 2*3.2 + 2*3.2 = 12.8 and y = -1.6 - 3.2 = -4.8; vertical gives x = 1.6 + 6.4 = 8.0 and y
		/// = -6.4 - 3.2 = -9.6.
		/// </summary>
		private static KeyValuePair<float, float> WordTranslationByTileCoords(KeyValuePair<float,float> wordOriginXYinTiles, int wordLength, bool vertical)
		{
			float originX = wordOriginXYinTiles.Key;
			float originY = wordOriginXYinTiles.Value;
			
			float xOffset, yOffset;
			
			if (vertical)
			{
				xOffset = LETTER_SIZE * 0.5f + LETTER_SIZE * originX;
				yOffset = ((wordLength / 2f) * -1f * LETTER_SIZE) - (LETTER_SIZE * originY);
			}
			else
			{
				xOffset = (wordLength / 2f) * LETTER_SIZE + LETTER_SIZE * originX;
				yOffset = (LETTER_SIZE * -0.5f) - (LETTER_SIZE * originY);
			}
			
			return new KeyValuePair<float, float>(xOffset, yOffset);
		}


		/// <summary>
		/// Splits the phrase on spaces (runs of spaces yield no empty words), wraps it into lines
		/// near the unsolve width, and rebuilds the final-phrase objects; words that match entries
		/// of draggableWords are highlighted.
		/// </summary>
		public static void ShowFinalPhrase(string finalPhrase, List<string> draggableWords)
		{
			
			string[] finalPhraseWordsArray = finalPhrase.Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);
			var finalPhraseWords = new List<string>(finalPhraseWordsArray);
			var lines = ArrangeIntoLines(finalPhraseWords, TargetLineWidth(finalPhraseWords));
			
			PlaceFinalPhraseLines(lines, draggableWords);
		}
		
		
		private static int TargetLineWidth(List<string> words)
		{
			return UNSOLVE_AREA_WIDTH;
		}
		
		
		/// <summary>
		/// Gap between final-phrase lines in tiles; it shrinks as the line count grows so tall
		/// blocks stay compact. Example: 5 lines give 0.9 * 0.75 = 0.675.
		/// </summary>
		private static float InterLineSpacing(List<List<string>> lines)
		{
			int n = lines.Count;
			if (n <= 4) { return INTER_LINE_SPACING; }
			if (n <= 6) { return INTER_LINE_SPACING * 0.75f; }
			if (n <= 8) { return INTER_LINE_SPACING * 0.5f; }
			if (n <= 10) { return INTER_LINE_SPACING * 0.25f; }
			return INTER_LINE_SPACING * 0.1f;
		}
		
		
		/// <summary>
		/// Greedy word wrap, measured in characters plus one space between words. A word that
		/// doesn't fit starts a new line. The exception is a word longer than the target that
		/// contains '/': it is broken at its slashes into pieces, each on its own line.
		/// </summary>
		private static List<List<string>> ArrangeIntoLines(List<string> words, int targetLineWidth)
		{
			var lines = new List<List<string>>();
			
			var wordsLeft = new List<string>(words);
			
			var currentLine = new List<string>();
			
			int currentLineWidth = 0;
			
			while (wordsLeft.Count > 0)
			{
				string el = wordsLeft[0];
				wordsLeft.RemoveAt(0);

				int posAfterThisWord = currentLineWidth + 1 + el.Length;
				if (currentLine.Count == 0) { posAfterThisWord--; } //first word doesn't have the space on its left.
				
				// A word may overrun the target by a quarter of its length, rounded down. Example:
				// the line "the quick" is 9 wide; adding "brown" gives 9 + 1 + 5 = 15, which is
				// allowed since 15 <= 14 + 5/4 = 15.
				if ((currentLine.Count == 0) || (posAfterThisWord <= targetLineWidth + el.Length/4))
				{
					currentLine.Add(el);
					currentLineWidth = posAfterThisWord;
				}
				else if ((el.Length > targetLineWidth) && (el.IndexOf('/') >= 0))
				{ //takes care of really long words that contain a slash
					// This branch is reached only when the line already holds words, because an
					// empty line takes any word in the first branch; those words are closed off as
					// their own line first.
					if (currentLine.Count > 0)
					{
						lines.Add(currentLine);
						currentLine = new List<string>();
						currentLineWidth = 0;
					}
					
					// Each slash-separated piece keeps its slash except the last, and pieces are
					// joined while the text so far plus the next piece fits the target; "//"
					// yields no empty pieces. Example: "aaaaaaaaaa/bbbbbbbbbb" gives 11 + 10 = 21
					// > 14, so it becomes two pieces.
					string[] subWordsArray = el.Split(new string[] {"/"}, StringSplitOptions.RemoveEmptyEntries);
					var subLines = new List<string>();
					string subLine = String.Empty;
					for (int j=0; j<subWordsArray.Length; j++)
					{
						string subWord = subWordsArray[j];
						if ((subLine.Length == 0) || (subLine.Length + subWord.Length <= targetLineWidth))
						{
							subLine += subWord + (((j < subWordsArray.Length - 1)) ? "/" : String.Empty);
						}
						else
						{
							subLines.Add(subLine);
							subLine = String.Empty;
							subLine += subWord + (((j < subWordsArray.Length - 1)) ? "/" : String.Empty);
						}
					}
					if (subLine.Length > 0) { subLines.Add(subLine); }
					
					// Every joined piece becomes a one-word line, and the loop leaves currentLine
					// empty with width 0, so the next word starts a fresh line.
					foreach (string subWord in subLines)
					{
						currentLine.Add(subWord);
						lines.Add(currentLine);
						currentLine = new List<string>();
					}
				}
				else
				{
					// Closes the full line and starts the next one with this word alone.
					lines.Add(currentLine);
					currentLine = new List<string>();
					currentLine.Add(el);
					currentLineWidth = el.Length;
				}
			}
			
			// Keeps the last unfinished line; empty input gives no lines.
			if (currentLine.Count > 0) { lines.Add(currentLine); }
			
			return lines;
		}
		
		
		/// <summary>
		/// Destroys and recreates the FinalPassage parent, then places each word horizontally. Each
		/// line is centred on x = 0 and the whole block is centred vertically. x and y are tile
		/// units that go through WordTranslationByTileCoords.
		/// </summary>
		private static void PlaceFinalPhraseLines(List<List<string>> lines, List<string> wordsInPlay)
		{
			// This copy is consumed as matches are found, so a repeated phrase word is highlighted
			// only as many times as it appears in wordsInPlay.
			var wordsInPlayLeft = new List<string>(wordsInPlay);

			//despawn the "FinalPassage" objects
			GameObject parentFinalPhraseObj = GameObject.Find(FINAL_PHRASE_GAMEOBJECT_NAME);
			if (parentFinalPhraseObj != null)
			{
				GameObject.Destroy(parentFinalPhraseObj);
			}
			parentFinalPhraseObj = new GameObject(FINAL_PHRASE_GAMEOBJECT_NAME);
			
			
			float startingXoffset;
			
			// Block height in tiles is one per line plus the gaps. Example: 3 lines at spacing 0.9
			// give 3 + 1.8 = 4.8, so y starts at -2.4 and the lines sit at -2.4, -0.5 and 1.4, top
			// to bottom.
			float blockHeight = lines.Count + ((lines.Count - 1) * InterLineSpacing(lines));
			float y = (blockHeight/2f) * -1f;
			
			foreach (List<string> line in lines)
			{
				// Line width is the letters plus spacing after each word; the spacing after the
				// last word is taken off below, and x starts half that width left of 0.
				float sumWordsLength = 0;
				foreach (string word in line)
				{
					sumWordsLength += word.Length + INTER_WORD_SPACING;
				}
				sumWordsLength = sumWordsLength - INTER_WORD_SPACING;
				startingXoffset = (sumWordsLength/2f) * -1f;

				float x = startingXoffset;



				foreach (string el in line)
				{
					string[] wordPartsSeparatedByPunctuation = Word.SeparatePunctuationFromEnds(el);
					string wordWithoutPunctuationAtEnds = wordPartsSeparatedByPunctuation[1];
					string leadingPunctuation = wordPartsSeparatedByPunctuation[0];
					string trailingPunctuation = wordPartsSeparatedByPunctuation[2];
					
					// Matching ignores case and the word's end punctuation, and each match removes
					// one entry from the pool.
					int adjustIndex = wordsInPlayLeft.FindIndex(delegate(string el2) { return el2.ToLower().Equals(wordWithoutPunctuationAtEnds.ToLower()); } );
					if (adjustIndex >= 0) { wordsInPlayLeft.RemoveAt(adjustIndex); }
					
					// Matched words are split into leading punctuation, letters and trailing
					// punctuation, so only the letters get the half-yellow colour; an unmatched
					// word is one clear-coloured piece.
					if (adjustIndex >= 0)
					{
						if (leadingPunctuation.Length > 0)
						{
							NewWordInTileCoords(leadingPunctuation, "punc-" + leadingPunctuation, parentFinalPhraseObj.transform, false, new KeyValuePair<float, float>(x, y), Color.clear, FINAL_PHRASE_WORD_TAG);
							x += leadingPunctuation.Length;
						}
						if (wordWithoutPunctuationAtEnds.Length > 0)
						{
							NewWordInTileCoords(wordWithoutPunctuationAtEnds, "word-" + wordWithoutPunctuationAtEnds.ToLower(), parentFinalPhraseObj.transform, false, new KeyValuePair<float, float>(x, y), Color.Lerp(Color.clear, Color.yellow, 0.5f), FINAL_PHRASE_WORD_TAG);
							x += wordWithoutPunctuationAtEnds.Length;
						}
						if (trailingPunctuation.Length > 0)
						{
							NewWordInTileCoords(trailingPunctuation, "punc-" + trailingPunctuation, parentFinalPhraseObj.transform, false, new KeyValuePair<float, float>(x, y), Color.clear, FINAL_PHRASE_WORD_TAG);
							x += trailingPunctuation.Length;
						}
						
						
					}
					else
					{
						NewWordInTileCoords(el, "word-"+el, parentFinalPhraseObj.transform, false, new KeyValuePair<float, float>(x, y), Color.clear, FINAL_PHRASE_WORD_TAG);
						x += el.Length;
					}
					
					
					// x advances by the character count plus spacing, matching the width used for
					// centring the line.
					x += INTER_WORD_SPACING;
				}

				// Each line moves one tile plus the gap downward.
				y += 1f + InterLineSpacing(lines);
			}
		}
		
		
		/// <summary>
		/// Replaces the object tagged Attribution with a fresh AttributionString prefab, placed at
		/// the lowest y and leftmost first-letter x among final-phrase words. It sets the prefab's
		/// wrapped text and adds a profile icon when a friend id resolves to a friend.
		/// </summary>
		public static void ShowAttribution(string attribution, string fbFriendId = null)
		{
			GameObject attributionParentObj = GameObject.FindGameObjectWithTag(ATTRIBUTION_TAG);
			if (attributionParentObj != null)
			{
				GameObject.Destroy(attributionParentObj);
			}
			
			// Word objects sit at their centres, so the left edge comes from each word's first
			// letter tile rather than from the word's position.
			float minY = float.MaxValue, leastX = float.MaxValue;
			foreach (WordComponent w in GameObject.FindObjectsOfType(typeof(WordComponent)) as WordComponent[])
			{
				if (w.tag == FINAL_PHRASE_WORD_TAG)
				{
					if (minY > w.transform.position.y) { minY = w.transform.position.y; }
					w.linkedLetterContainer.RebuildLetterLists();
					if (w.GetLetterTileComponents()[0].transform.position.x < leastX) { leastX = w.GetLetterTileComponents()[0].transform.position.x; }
				}
			}

			UnityEngine.Object attributionStringPrefab = Resources.Load("AttributionString");
		
			GameObject attributionParent = GameObject.Instantiate(attributionStringPrefab) as GameObject;
			
			// The icon container is optional; without a child of that name, ShowAttributionIcon
			// later returns without doing anything.
			GameObject attributionIconContainer = attributionParent.transform.FindChild("AttributionIconContainer") ? attributionParent.transform.FindChild("AttributionIconContainer").gameObject : null;
			
			Vector3 attributionParentPosition = new Vector3(leastX, minY, 0);
			attributionParent.transform.position = attributionParentPosition;

			attributionParent.GetComponentInChildren<TextMesh>().text = AttributionTextWithNewlines(attribution);

			
			// With a cached texture the icon is shown at once. Otherwise a listener is stored in
			// the static field and subscribed to profileImageLoaded; it is removed when it fires
			// for this id, or on the next ShowSolution.
			if ((fbFriendId != null) && (fbFriendId.Length > 0))
			{
				FacebookDataManager fb = GameObject.FindObjectOfType(typeof(FacebookDataManager)) as FacebookDataManager;
				if (fb != null)
				{
					FasebookFriend friend = fb.GetFriend(fbFriendId);
					
					if (friend != null)
					{	
						Texture2D tex = friend.profileImage;
						if (tex != null)
						{
							ShowAttributionIcon(tex, attributionIconContainer);
						}
						else
						{ //note: this should never be run since we prefetch images
							profileImageListener = new FriendProfileImageListener(fbFriendId, attributionIconContainer);
							FacebookDataManager.profileImageLoaded += profileImageListener.ListenForFriendProfileLoaded;
						}
						
					}
				}
			}
		}
		
		/// <summary>
		/// Replaces the text "&amp;#8217" with an apostrophe and rejoins the words with single
		/// spaces. A new line starts once the current line has reached 48 characters, so lines can
		/// run past 48. Example with 10-letter words: lengths go 10, 21, 32, 43, 54, and the sixth
		/// word starts a new line.
		/// </summary>
		private static string AttributionTextWithNewlines(string attribution)
		{
			string cleaned_attrb = Regex.Replace(attribution, "&#8217", "'");
			string[] attributionWordsArray = cleaned_attrb.Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);

			string textWithNewlines = String.Empty;
			int currentSegmentLength = 0;
			foreach (string el in attributionWordsArray)
			{ //first word
				if (textWithNewlines.Length == 0) { textWithNewlines += el; currentSegmentLength += el.Length; continue; }
				else if (currentSegmentLength >= 48)
				{
					textWithNewlines += System.Environment.NewLine + el;
					currentSegmentLength = el.Length;
				}
				else
				{
					textWithNewlines += " " + el;
					currentSegmentLength += el.Length + 1;
				}
			}
			return textWithNewlines;
		}

		
		
	
	
		/// <summary>
		/// Builds a sprite from the whole texture with anchor (0,0) and parents it to the container
		/// at zero offset and unit scale. It names and tags the sprite, then gives it a
		/// ColorAnimatingSprite whose spriteColor is white with zero alpha.
		/// </summary>
		public static void ShowAttributionIcon(Texture2D iconTex, GameObject parentObj)
		{
			if (parentObj == null) { return; }
			
			GameObject iconSprite = tk2dSprite.CreateFromTexture(iconTex, tk2dSpriteCollectionSize.ForResolution(1f, iconTex.width, iconTex.height), new Rect(0,0,iconTex.width, iconTex.height), new Vector2(0,0));
			iconSprite.transform.parent = parentObj.transform;

			iconSprite.transform.localPosition = new Vector3(0,0,0);
			iconSprite.transform.localScale = new Vector3(1,1,1);
			iconSprite.name = "AttributionIcon";
			iconSprite.tag = ATTRIBUTION_TAG;

			
			ColorAnimatingSprite cas = iconSprite.AddComponent<ColorAnimatingSprite>();
			cas.spriteColor = new Color(1, 1, 1, 0);
		}
		
	
	
	
	
	
	
	/// <summary>
	/// Lays out every word under solutionNode, or every object tagged Words when solutionNode is
	/// null, longest first, so long words are tried on the outer spiral while the space is widest.
	/// All spiral state is shared by ref across the per-word calls.
	/// </summary>
	public static void UnsolveSolution(GameObject solutionNode)
	{
		List<WordComponent> allWords = GetAllWordComponents(solutionNode);

		allWords.Sort(delegate(WordComponent w1, WordComponent w2) {
			return w2.wordString.Length.CompareTo(w1.wordString.Length);
		});

		Dir dir = Dir.RIGHT;
		// Starts at the top-left tile of a 14 by 9 area around the origin, so the bounds become
		// left -7, right 7, top -4 and bottom 5.
		int x = -7, y = -4;
		
		int boundLeft = x, boundRight = x + UNSOLVE_AREA_WIDTH, boundTop = y, boundBottom = y + UNSOLVE_AREA_HEIGHT;
		
		// Starts at 1, so a first word that fails RIGHT gets one turn before the fallback; after
		// any placement it resets to 0, which allows two turns.
		int atCorner = 1;
		
		bool fault = false;
		
		// Left edge and next free row for the fallback, which stacks words one per row once fault
		// is set.
		int overallX = x;

		int lowestFreeY = y;

		foreach (WordComponent w in allWords)
		{
			PlaceUnsolvedWord(w, ref x, ref y, ref boundLeft, ref boundRight, ref boundTop, ref boundBottom, ref dir, ref atCorner, ref fault, overallX, ref lowestFreeY);
		}
	}
		
		


	/// <summary>
	/// Places one word at the spiral cursor if it fits along the current direction; otherwise it
	/// turns to the next edge, shrinks the bounds and retries by recursion. x and y mark the tile
	/// for the next word's first letter (RIGHT, DOWN) or last letter (LEFT, UP).
	/// </summary>
	public static void PlaceUnsolvedWord(WordComponent w, ref int x, ref int y, ref int boundLeft, ref int boundRight, ref int boundTop, ref int boundBottom, ref Dir dir, ref int atCorner, ref bool fault, int overallXleft, ref int lowestFreeY)
	{
		string printWordStr = w.wordString;
		int printWordLength = printWordStr.Length;
		
		// Once the spiral has failed, this word and every later one goes on its own row at
		// overallXleft, each one row further down.
		if (fault)
		{
			MoveWord(w, overallXleft, lowestFreeY , false);
			lowestFreeY += 1;
			return;
		}
		
		bool nextMoveInBounds = false;
		// Each test needs the word plus one gap tile to end strictly inside the bound. Example: a
		// 6-letter first word at x = -7 gives -7 + 1 + 6 = 0 < 7, so it fits and x moves to 0. A
		// second 6-letter word gives 7, which is not < 7, so the cursor turns DOWN at (6, -4).
		if ((dir == Dir.RIGHT) && (y >= boundTop)  && (x + 1 + printWordLength < boundRight)) { nextMoveInBounds = true; }
		if ((dir == Dir.DOWN) && (x < boundRight) && (y + 1 + printWordLength < boundBottom)) { nextMoveInBounds = true; }
		if ((dir == Dir.LEFT) && (y < boundBottom) && (x - 1 - printWordLength >= boundLeft)) { nextMoveInBounds = true; }
		if ((dir == Dir.UP) && (x >= boundLeft) && (y - 1 - printWordLength >= boundTop)) { nextMoveInBounds = true; }
		
		if (nextMoveInBounds)
		{
			if (dir == Dir.RIGHT)
			{
				MoveWord(w, x, y, false);
				// lowestFreeY tracks the row below the lowest letter placed by RIGHT, DOWN and
				// LEFT moves; UP moves don't change it.
				if (y+1 > lowestFreeY) { lowestFreeY = y + 1; }
				x += 1 + printWordLength;
			}
			if (dir == Dir.DOWN)
			{
				MoveWord(w, x, y, true);
				// lowestFreeY moves to the row below the word's last letter.
				if (y + printWordLength > lowestFreeY) { lowestFreeY = y + printWordLength; }
				y += 1 + printWordLength;
			}
			if (dir == Dir.LEFT)
			{
				// Words are drawn from their origin rightward or downward, so for LEFT and UP the
				// origin is shifted back to make the word end on the cursor tile.
				MoveWord(w, x - printWordLength + 1, y, false);
				if (y+1 > lowestFreeY) { lowestFreeY = y + 1; }
				x -= 1 + printWordLength;
			}
			if (dir == Dir.UP)
			{
				MoveWord(w, x, y - printWordLength + 1, true);
				y -= 1 + printWordLength;
			}
			atCorner = 0;
		}
		else
		{
			// Two turns in a row without placing this word means no edge fits it.
			if (atCorner >= 2)
			{
				fault = true;
			}
			else
			{
				// Each turn jumps the cursor to the corner where the next edge begins and pulls in
				// the edge just used by two tiles, leaving a one-tile gap between spiral rings.
				if (dir == Dir.RIGHT) 
				{
					x = boundRight - 1;
					y = boundTop;
					boundTop += 2;
					dir = Dir.DOWN;
				}
				else if (dir == Dir.DOWN)
				{
					x = boundRight - 1;
					y = boundBottom - 1;
					boundRight -= 2;
					dir = Dir.LEFT;
				}
				else if (dir == Dir.LEFT)
				{
					x = boundLeft;
					y = boundBottom - 1;
					boundBottom -= 2;
					dir = Dir.UP;
				}
				else if (dir == Dir.UP)
				{
					x = boundLeft;
					y = boundTop;
					boundLeft += 2;
					dir = Dir.RIGHT;
				}
				atCorner++;
				
				// Bounds that meet or cross leave no room, which also ends the spiral.
				if ((boundLeft >= boundRight) || (boundTop >= boundBottom))
				{
					fault = true;
				}
			}
			
			// Retries the same word in the new direction, or in the fallback rows if fault was
			// just set; the depth stays small because atCorner or fault stops turning within two
			// turns.
			PlaceUnsolvedWord(w, ref x, ref y, ref boundLeft, ref boundRight, ref boundTop, ref boundBottom, ref dir, ref atCorner, ref fault, overallXleft, ref lowestFreeY);
		}
	}



		/// <summary>
		/// Returns the WordComponents on the direct children of parentNode, or on every object
		/// tagged Words, the tag ShowWordAssembly gives each word.
		/// </summary>
		public static List<WordComponent> GetAllWordComponents(GameObject parentNode)
	{
		List<WordComponent> allWords = new List<WordComponent>();
		if (parentNode != null) { //only get the words for this solution (this is a sibling structure, so we shouldn't do .Count on our returned array)
			foreach (Transform obj in parentNode.transform) {
				foreach (WordComponent word in obj.GetComponents<WordComponent>()) { 
					allWords.Add(word);
				}
			} 
		} else { //need to walk through the solution nodes (and in each solution node, walk through its word-tags (called "Words", which is a sibling bunch of WordComponents)
			foreach(GameObject solutionNode in GameObject.FindGameObjectsWithTag("Words")) {
				foreach (WordComponent word in solutionNode.GetComponents<WordComponent>()) {
					allWords.Add(word);
				}
			}
		}

		return allWords;
	}
		
		
	
		/// <summary>
		/// Moves an existing word to a tile origin in the given orientation using the same centre
		/// calculation as creation. It assigns world position rather than local position, then
		/// calls UpdateToNewWordPrefab and ignores its return value.
		/// </summary>
		public static void MoveWord(WordComponent w, int newOriginX, int newOriginY, bool vertical)
		{			
			w.wordOrientation = vertical ? WordComponent.WordOrientation.VERTICAL : WordComponent.WordOrientation.HORIZONTAL;
			KeyValuePair<float, float> newOriginXY = new KeyValuePair<float, float>(newOriginX, newOriginY);

			KeyValuePair<float, float> transXY = WordTranslationByTileCoords(newOriginXY, w.wordString.Length, vertical);

			w.gameObject.transform.position = new Vector3(transXY.Key, transXY.Value, 0);
			w.UpdateToNewWordPrefab();
		}
	
	
	/// <summary>
	/// Does nothing when no listener is stored; otherwise it unsubscribes the listener so it
	/// receives no more events.
	/// </summary>
	public static void UnlistenForFriendProfileLoaded()
	{
		if (profileImageListener != null)
		{
			FacebookDataManager.profileImageLoaded -= profileImageListener.ListenForFriendProfileLoaded;
			profileImageListener = null;
		}
	}

	
	}

	/// <summary>
	/// One-shot handler that ties a friend id to the icon container waiting for that friend's
	/// image.
	/// </summary>
	public class FriendProfileImageListener
	{
		private string fbId;
		private GameObject parentObj;
		
		public FriendProfileImageListener(string fbId, GameObject parentObj)
		{
			this.fbId = fbId;
			this.parentObj = parentObj;
		}
		
		
		/// <summary>
		/// Ignores images for other ids. For the matching id it unsubscribes through the static
		/// field before showing the icon; a null image leaves the container empty.
		/// </summary>
		public void ListenForFriendProfileLoaded(string loadedFbId, Texture2D profileImage)
		{
			if (loadedFbId != fbId) { return; }
			
			SolutionDisplayer.UnlistenForFriendProfileLoaded();

			if (profileImage != null)
			{
				SolutionDisplayer.ShowAttributionIcon(profileImage, parentObj);
			}
		}
	}
}
