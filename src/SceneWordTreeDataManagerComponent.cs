/*
 * Keeps track of the scene's words and word trees. At Start it gathers every object tagged "Words"
 * and gives each a back reference to this manager. Each word without a parent is wrapped in a new
 * tree made from wordTreePrefab under linkedWordLayer, and then all trees are spaced evenly in z.
 * Optional re-theming cycles word colour indices through the level's tile colour set and refreshes
 * every tree. Merges go through AddWordToTree. The file also defines comparers that sort
 * transforms by x, y or z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SceneWordTreeDataManagerComponent : MonoBehaviour
{
	public SceneManagerComponent linkedSceneManagerComponent = null;
	
	[RequiresLinkToGameObject]
	public GameObject linkedWordLayer = null;
	
	[RequiresLinkToGameObject]
	public GameObject wordTreePrefab = null;
	
	/// <summary>
	/// Trees are added only by MakeNewTreeForWord and removed only by DestroyTree.
	/// ResetAllWordZPosition lays out exactly these trees.
	/// </summary>
	protected List<WordTreeComponent> wordTreesList = new List<WordTreeComponent>();

	
	/// <summary>
	/// Cleared and refilled on each InitializeSceneData. GetAllWordsInScene returns this same list
	/// object.
	/// </summary>
	protected List<WordComponent> wordList = new List<WordComponent>();
	
	
	
	public float zLayerDistanceBetweenWords = 3f;
	public float zLayerLowestWordLocation = -20f;
	
	
	protected void Awake() {
		// The static counter is reset here so that each scene starts counting from zero.
		LetterConnectionEffectComponent.numEffectSprits = 0;
	}
	
	
	[ExecuteInEditMode]
	public static int RebuildAllWordsInSceneFromPrefabs() {
		// Calls UpdateToNewWordPrefab on every WordComponent found and returns how many there
		// were.
		WordComponent[] wordsInScene = FindObjectsOfType(typeof (WordComponent)) as WordComponent[];
		for(int i = 0; i < wordsInScene.Length; ++i) {
			wordsInScene[i].UpdateToNewWordPrefab();			
		}
		return wordsInScene.Length;
	}
	
	protected void Start()
	{
		InitializeSceneData();
		
		var managers = FindObjectsOfType(typeof(tk2dUIManager)) as tk2dUIManager[];
		// The loop stops at Length-1, so the last manager in the returned array survives and all
		// others are destroyed. With zero or one manager, nothing is destroyed.
		for(int i = 0; i < managers.Length-1; ++i) {
			DestroyObject(managers[i].gameObject);
		}
	}

	public void InitializeSceneData(bool rethemeLevel = false)
	{
		GameObject[] wordObjects = GameObject.FindGameObjectsWithTag("Words");
		wordList.Clear();
		for (int i = 0; i < wordObjects.Length; i++)
		{
			GameObject wordObject = wordObjects[i];
			// Every object tagged "Words" must have a WordComponent.
			WordComponent wordComponent = wordObject.GetComponent<WordComponent>();
			wordList.Add(wordComponent);
			wordComponent.sceneWordTreeDataManagerComponent = this;
			
			//If this has no parent, create a new WordTree for it
			
			if(wordObject.transform.parent == null) {
				// Only root-level words get a new tree; words that already have a parent are left
				// where they are.
				MakeNewTreeForWord(wordComponent);
			}
		}
		if(rethemeLevel) {
			// Re-theming requires a UniqueLevelInformationComponent in the scene.
			UniqueLevelInformationComponent levelInformation = (FindObjectOfType(typeof (UniqueLevelInformationComponent))) as UniqueLevelInformationComponent;
			
			int colorIndexInTheme = 0;
			for(int wordIndex = 0; wordIndex < wordList.Count; ++wordIndex) {
				WordComponent word = wordList[wordIndex];
				word.wordColorIndexInTheme = colorIndexInTheme;
				// Example: with 3 colours and 5 words, the indices are 0, 1, 2, 0, 1.
				colorIndexInTheme = (colorIndexInTheme+1)%levelInformation.GetLevelInformation().tileColorSet.Length;
			}
			
			levelInformation.RefreshLevelThemeFromPrefab ();
			
			for(int treeIndex = 0; treeIndex < wordTreesList.Count; ++treeIndex) {
				wordTreesList[treeIndex].linkedWordTreeRecolorComponent.RevertBackgroundColor();
				
				wordTreesList[treeIndex].linkedWordTreeLetterGridComponent.RebuildPositionMap();
			}

		}
		// Runs whether or not the level was re-themed.
		ResetAllWordZPosition();
	}
	
	public List<WordComponent> GetAllWordsInScene () {
		return wordList;
	}
	
	public void DestroyTree (WordTreeComponent treeToDestroy)
	{
		wordTreesList.Remove(treeToDestroy);
		Destroy(treeToDestroy.gameObject);
	}
	public void DestroyTree (GameObject treeToDestroyGameObject) {
		WordTreeComponent treeToDestroy = treeToDestroyGameObject.GetComponent<WordTreeComponent>();
		DestroyTree (treeToDestroy);
	}
	public void ResetAllWordZPosition () {
		
		
		// Sorting by current z keeps the trees' existing depth order while their spacing is reset.
		List<WordTreeComponent> SortedListByZ = (from WordTreeComponent item in wordTreesList
			orderby item.transform.position.z
			select item).ToList ();
		
		
		for (int i = 0; i < SortedListByZ.Count; i++)
		{
			Transform transform = SortedListByZ[i].transform;
			Vector3 position = transform.position;
			// Example: 3 trees, spacing 3, lowest -20 gives z of -26, -23 and -20. The last tree
			// always lands exactly on zLayerLowestWordLocation.
			float newZ = i * zLayerDistanceBetweenWords - zLayerDistanceBetweenWords*(SortedListByZ.Count-1) + zLayerLowestWordLocation;
			position.z = newZ;
			transform.position = position;
		}
	}
	
	public WordTreeComponent MakeNewTreeForWord(WordComponent wordForTree) {
		GameObject wordTreeGameObject = Instantiate(wordTreePrefab) as GameObject;
		WordTreeComponent wordTreeComponent = wordTreeGameObject.GetComponent<WordTreeComponent>();
		wordTreeGameObject.transform.parent = linkedWordLayer.transform;
		wordTreeComponent.linkedUiItem.UpdateParent();
		
		wordTreeComponent.linkedSceneWordTreeDataManagerComponent = this;
		
		// The tree starts at the word's first letter tile, so the word needs at least one letter.
		wordTreeGameObject.transform.position = wordForTree.GetLetterTileComponents()[0].transform.position;
		

		// The tree takes its background and text colours from the word, then shows that
		// background.
		wordTreeComponent.linkedWordTreeRecolorComponent.InitWordTreeRecolorComponent(wordForTree.wordColor, wordForTree.textColor);
		wordTreeComponent.linkedWordTreeRecolorComponent.RevertBackgroundColor();
		
		wordTreeComponent.AddWordToTree(wordForTree);
		
		wordTreesList.Add(wordTreeComponent);
		
		return wordTreeComponent;
	}

	/// <summary>
	/// Registers each word as colliding with the other. It then shifts the whole tree of the added
	/// word by lettersPositionDifference and merges that tree into the destination word's tree.
	/// </summary>
	public void AddWordToTree(WordComponent wordToAdd, WordComponent wordDestination, Vector3 lettersPositionDifference)
	{
		wordToAdd.PlayPutDownAnimation();
		wordToAdd.linkedWordCollidingCheckComponent.AddCollidingWord(wordDestination);
		wordDestination.linkedWordCollidingCheckComponent.AddCollidingWord(wordToAdd);
		
		Vector3 treePosition = wordToAdd.linkedWordTree.transform.position + lettersPositionDifference;
		wordToAdd.linkedWordTree.transform.position = treePosition;

		
		wordDestination.linkedWordTree.AddTreeToTree(wordToAdd.linkedWordTree);
	}
}
	
	/// <summary>
	/// Orders transforms by ascending world x, left to right; ListShortcutHandler uses this.
	/// </summary>
	public class HorizontalCompare : IComparer<Transform>
	{
		// Compare is used to determine if the current object is
		// less than, equal to, or greater than the parameter
		public int Compare(Transform left, Transform right)
		{
			// Exact float comparison, so only identical x values count as equal.
			if (left.position.x == right.position.x)
			{
				return 0;
			}
			if (left.position.x  > right.position.x)
			{
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// Orders transforms by descending world y, so higher objects come first.
	/// </summary>
	public class VerticalCompare : IComparer<Transform>
	{
		// Compare is used to determine if the current object is
		// less than, equal to, or greater than the parameter
		public int Compare(Transform left, Transform right)
		{
			if (left.position.y == right.position.y)
			{
				return 0;
			}
			if (left.position.y < right.position.y)
			{
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// Orders transforms by ascending world z.
	/// </summary>
	public class DepthCompare : IComparer<Transform>
	{
		// Compare is used to determine if the current object is
		// less than, equal to, or greater than the parameter
		public int Compare(Transform left, Transform right)
		{
			if (left.position.z  == right.position.z)
			{
				return 0;
			}
			if (left.position.z  > right.position.z)
			{
				return 1;
			}
			return -1;
		}
	}
