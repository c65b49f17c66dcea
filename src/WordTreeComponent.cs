/*
 * Represents a group of connected words that moves as one. The word list here and the letter grid
 * in the linked grid component are kept in step: each addition goes to the grid first and then to
 * the list. A merged tree hands over all its words and is then destroyed. Dragging raises the tree
 * toward the camera and remembers its position. On release, every word checks its letter matches,
 * the tree snaps back if any check returns true, and the level progress manager is asked to
 * complete the level.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Gameplay/Components/Word Trees/WordTreeComponent")]
public class WordTreeComponent : MonoBehaviour
{
    [RequiredOrLinkedComponent(false)]
    public tk2dUIItem linkedUiItem;

    [RequiredOrLinkedComponent(false)]
    public tk2dUIDragItem linkedDraggableComponent;

    public WordTreeLetterGridComponent linkedWordTreeLetterGridComponent;

    public SceneWordTreeDataManagerComponent linkedSceneWordTreeDataManagerComponent;

    protected List<WordComponent> wordsInTreeList = new List<WordComponent>(); 

    protected bool isBeingDragged;

    /// <summary>
    /// The setter is empty, so the flag changes only through the field, in StartDragging and
    /// StopDragging.
    /// </summary>
    public bool IsBeingDragged
    {
        get { return isBeingDragged; }
        private set { }
    }

    /// <summary>
    /// Set to true by a merge and cleared on this tree's next Update.
    /// </summary>
    public bool AddedDraggedWordThisFrame { get; private set; }

    public WordTreeRecolorComponent linkedWordTreeRecolorComponent;

    protected LevelProgressManager levelProgressManager;

    public Vector3 amountToMoveDetachedWord = new Vector3(2, 2, -5);

    /// <summary>
    /// Subtracted from world z when a drag starts.
    /// </summary>
    public float amountToRaiseWhenDragging = 300.0f;

    protected Vector3 positionBeforeDragging;

    public AudioClip wordBreakOffSound;

    public AudioClip[] invalidConnectionSounds;
    
    public AudioSource linkedAudioSource;
    
    protected void Start()
    {
		levelProgressManager = LevelProgressManager.GetLevelProgressManager();
    }
    
    public List<WordComponent> GetAllWordsInTree()
    {
        return wordsInTreeList;
    }

    public List<LetterComponent> GetAllLettersInTree()
    {
        List<LetterComponent> letterTilesInCurrentTree = new List<LetterComponent>();

        for (int iTileDominoCount = 0; iTileDominoCount < wordsInTreeList.Count; ++iTileDominoCount)
        {
            WordComponent currentWord = wordsInTreeList[iTileDominoCount];

            List<LetterComponent> letterTilesForCurrentWord = currentWord.GetLetterTileComponents();

            for (int i = 0; i < letterTilesForCurrentWord.Count; i++)
            {
                letterTilesInCurrentTree.Add(letterTilesForCurrentWord[i]);
            }
        }

        return letterTilesInCurrentTree;
    }

    public override string ToString()
    {
        string retString = "WordTree - ";
        
        for (int i = 0; i < wordsInTreeList.Count; i++)
        {
            retString += wordsInTreeList[i] + " ";
        }

        return retString;
    }

    public void AddWordToTree(WordComponent wordToAdd)
    {
        // Be sure to add to our grid, then add to our list
        linkedWordTreeLetterGridComponent.AddWordToTree(wordToAdd);
        wordsInTreeList.Add(wordToAdd);
        gameObject.name = ToString();
    }

    public void AddTreeToTree(WordTreeComponent treeToAdd)
    {
        // Add to the grid first
        linkedWordTreeLetterGridComponent.AddTreeToTree(treeToAdd);

        // Then add all the words inside the tree into ourself
        AddedDraggedWordThisFrame = true;
        // Clearing the other tree's list leaves the destroyed tree holding no word references.
        wordsInTreeList.AddRange(treeToAdd.GetAllWordsInTree());
        treeToAdd.wordsInTreeList.Clear();

        // Destroy the old tree we just added
        linkedSceneWordTreeDataManagerComponent.DestroyTree(treeToAdd.gameObject);

        gameObject.name = ToString();
    }

    public void DisableAllColliders()
    {
        for (int i = 0; i < wordsInTreeList.Count; i++)
        {
            wordsInTreeList[i].DisableAllColliders();
        }
    }

    /// <summary>
    /// A word touching exactly one other word is removed from the list and split into its own tree
    /// by the grid. Any other count goes to the grid's DetatchAllWordsFromTree, and the list is
    /// left as it is.
    /// </summary>
    public void DetachTreeFromTree(WordComponent wordToRemove)
    {
        int amountOfWordsConnectedToWord = wordToRemove.linkedWordCollidingCheckComponent.GetNumberOfCollidingWords();

        if (amountOfWordsConnectedToWord == 1)
        {
            wordsInTreeList.Remove(wordToRemove);
            
            linkedWordTreeLetterGridComponent.DetatchSingleWordFromTree(wordToRemove);
        }
        else
        {
            linkedWordTreeLetterGridComponent.DetatchAllWordsFromTree();
        }

        gameObject.name = ToString();
    }

    public void UpdateAllWordChildrenUiElements()
    {
        for (int i = 0; i < wordsInTreeList.Count; i++)
        {
            wordsInTreeList[i].linkedUiItem.UpdateParent();
        }
    }

    protected void Update()
    {
        AddedDraggedWordThisFrame = false;
    }

    public int GetNumberOfWordsInTree()
    {
        return wordsInTreeList.Count;
    }

    /// <summary>
    /// Raises the tree by amountToRaiseWhenDragging and lets the scene manager reset word z
    /// positions. The resulting position is then stored as the snap-back target, so a snap-back
    /// keeps whatever z that reset left.
    /// </summary>
    public void StartDragging()
    {
        isBeingDragged = true;
        Vector3 localTransform = transform.position;
        localTransform.z -= amountToRaiseWhenDragging;
        transform.position = localTransform;
        
        linkedSceneWordTreeDataManagerComponent.ResetAllWordZPosition();

        positionBeforeDragging = transform.position;
    }

    public void StopDragging()
    {
        // Ignored unless a drag is in progress, so repeated releases do nothing.
        if (IsBeingDragged == false)
        {
            return;
        }

		bool didSnapBack = false;

		// There is no early exit, so every word's CheckAndApplyAllLetterMatches runs even after
		// one has returned true.
		for (int i = 0; i < wordsInTreeList.Count; ++i)
		{
			if (wordsInTreeList[i].linkedLetterContainer.CheckAndApplyAllLetterMatches() == true)
			{
				didSnapBack = true;
			}
		}

        if (didSnapBack == true)
        {
			PlayInvalidConnectionSound();
            transform.position = positionBeforeDragging;
        }

        isBeingDragged = false;

        // Turning the drag component off and back on makes Unity run its disable and enable
        // callbacks. The check means a component that was already off stays off.
        if (linkedDraggableComponent.enabled == true)
        {
            linkedDraggableComponent.enabled = false;
            linkedDraggableComponent.enabled = true;
        }

		levelProgressManager.CompleteLevelIfValid();
    }

    public void PlayWordBreakOffSound()
    {
        linkedAudioSource.audio.clip = wordBreakOffSound;
        linkedAudioSource.audio.Play();
    }

    public void PlayInvalidConnectionSound()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can be
        // picked. The array needs at least one clip.
        linkedAudioSource.audio.clip = invalidConnectionSounds[Random.Range(0, invalidConnectionSounds.Length)];
        linkedAudioSource.audio.Play();
    }

    public bool IsValidTreeAddition(WordComponent wordToAdd, Vector3 offsetOfAddedWord)
    {
        return linkedWordTreeLetterGridComponent.IsValidTreeAddition(wordToAdd, offsetOfAddedWord);
    }
}
