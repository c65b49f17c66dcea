/*
 * Keeps a map from grid cells to the letter tiles a tree occupies. It uses that map to decide
 * whether words may join, and to carry letters across when trees merge or split. A cell index is a
 * letter's world offset from this object, divided by the cell size and rounded; the cell size is
 * taken from the first word added. IsValidTreeAddition projects the incoming tree's letters into
 * these cells. An occupied cell must hold the same character from a word of the other orientation.
 * A free cell must not touch this tree's letters unless the incoming tree has the same character
 * on that neighbour. Detaching removes a word's letters from the map and gives the word a new
 * tree.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Scripts/Gameplay/Components/Word Trees/WordTreeLetterGridComponent")]
public class WordTreeLetterGridComponent : MonoBehaviour
{
	public WordTreeComponent linkedWordTreeComponent;

	/// <summary>
	/// Width and height of one letter tile after scaling. It stays zero until AddWordToTree sets
	/// it, and every cell index divides by it.
	/// </summary>
	protected Vector2 gridCellSize;

	/// <summary>
	/// Maps a cell index to its letters. A cell can hold more than one letter where words cross,
	/// and lookups read only the first.
	/// </summary>
	protected Dictionary<Vector2, List<LetterComponent>> localPositionToLetterMap =
		new Dictionary<Vector2, List<LetterComponent>>();

    /// <summary>
    /// Splits one word into a new tree made by the scene manager, removes its letters from this map
    /// and resets its collision bookkeeping. The remaining tree's colour reverts when only a single
    /// word is left.
    /// </summary>
    public void DetatchSingleWordFromTree(WordComponent wordToRemove)
    {
        WordTreeComponent wordTree = linkedWordTreeComponent.linkedSceneWordTreeDataManagerComponent.MakeNewTreeForWord(wordToRemove);

        wordTree.linkedWordTreeRecolorComponent.RevertBackgroundColor();

        linkedWordTreeComponent.PlayWordBreakOffSound();

        // The detached word also rotates, through the same call that a tap on a lone word uses.
        wordToRemove.linkedRotateWordComponent.OnRotateWord();

        List<LetterComponent> wordToRemoveLetterList = wordToRemove.GetLetterTileComponents();

        List<Vector2> keysToLetterMapToRemove = new List<Vector2>();

        foreach (KeyValuePair<Vector2, List<LetterComponent>> locationToLetterPositionKeypair in localPositionToLetterMap)
        {
            List<LetterComponent> lettersAtPosition = locationToLetterPositionKeypair.Value;

            for (int i = 0; i < lettersAtPosition.Count; i++ )
            {
                LetterComponent currentLetter = lettersAtPosition[i];

                // Membership is tested against the removed word's own tile list, so letters of
                // other words sharing the cell stay in place.
                if (wordToRemoveLetterList.Contains(currentLetter) == true)
                {
                    lettersAtPosition.Remove(currentLetter);

                    Logger.Log("WordTreeComponent", "Detaching word '" + wordToRemove.wordString + "' from tree. Removing letter '" + currentLetter.letterCharacter 
                               + "' from position " + locationToLetterPositionKeypair.Key
                               );

                    // Emptied cells are collected here and removed after the foreach, because a
                    // Dictionary cannot be changed while it is being enumerated.
                    if (lettersAtPosition.Count == 0)
                    {
                        keysToLetterMapToRemove.Add(locationToLetterPositionKeypair.Key);
                    }
                }
            }
        }

        for (int i = 0; i < keysToLetterMapToRemove.Count; i++ )
        {
            localPositionToLetterMap.Remove(keysToLetterMapToRemove[i]);
        }

        wordToRemove.linkedWordCollidingCheckComponent.RemoveAllCollidingWords();

        // Counts the words left after the removal, so a tree reduced to one word gets its original
        // colour back.
        if (linkedWordTreeComponent.GetAllWordsInTree().Count == 1)
        {
            linkedWordTreeComponent.linkedWordTreeRecolorComponent.RevertBackgroundColor();
        }

        linkedWordTreeComponent.UpdateAllWordChildrenUiElements();
        linkedWordTreeComponent.linkedSceneWordTreeDataManagerComponent.ResetAllWordZPosition();
    }

    public void DetatchAllWordsFromTree()
    {
    }

    /// <summary>
    /// Moves this object's origin onto the first letter of the first word, shifts each word by the
    /// opposite offset and refills the map, so that letter's cell becomes (0, 0). Needs at least
    /// one word with at least one tile.
    /// </summary>
    public void RebuildPositionMap()
    {
        List<WordComponent> words = linkedWordTreeComponent.GetAllWordsInTree();

        LetterComponent firstLetter = words[0].GetLetterTileComponents()[0];

        // Make sure all the letters are centered
        Vector3 positionToSubtract = transform.position - firstLetter.transform.position;
        transform.position = firstLetter.transform.position;

        localPositionToLetterMap.Clear();

        for (int i = 0; i < words.Count; ++i)
        {
            WordComponent currentWord = words[i];
            currentWord.transform.position += positionToSubtract;

            AddWordToPositionMap(currentWord);
        }

        // Releasing and pressing the drag item again restarts an active drag from the rebuilt
        // layout.
        if (linkedWordTreeComponent.IsBeingDragged)
        {
            linkedWordTreeComponent.linkedDraggableComponent.ButtonRelease();
            linkedWordTreeComponent.linkedDraggableComponent.ButtonDown();
        }
    }

    public Dictionary<Vector2, List<LetterComponent>> GetPositionToLetterMapForTree()
    {
        return localPositionToLetterMap;
    }

    /// <summary>
    /// Merges another tree's letters into this map. The background colour animates to the other
    /// tree's colour, every word under the other tree is relinked here, and each letter from the
    /// other tree's map is re-indexed against this origin.
    /// </summary>
    public void AddTreeToTree(WordTreeComponent treeToAdd)
    {
        linkedWordTreeComponent.linkedWordTreeRecolorComponent.AnimateUpdateBackgroundColor(treeToAdd.linkedWordTreeRecolorComponent.TreeColor);

		Dictionary<Vector2, List<LetterComponent>> positionToLetterMapForTreeToAdd = treeToAdd.linkedWordTreeLetterGridComponent.GetPositionToLetterMapForTree();

        // Gather all the words we'll need to move over
        List<WordComponent> wordsInTreeToAdd = new List<WordComponent>();

        // Words are collected before relinking because UpdateLinkageToNewTree reparents them,
        // which would shrink childCount and shift indices mid-loop. Each child is expected to
        // carry a WordComponent.
        int totalChildrenInTreeToAdd = treeToAdd.gameObject.transform.childCount;
        
        for (int i = 0; i < totalChildrenInTreeToAdd; i++)
        {
            GameObject currentChild = treeToAdd.gameObject.transform.GetChild(i).gameObject;
            WordComponent currentWord = currentChild.GetComponent<WordComponent>();
            wordsInTreeToAdd.Add(currentWord); 
        }

        // First change all the word linakges
        WordComponent currentWordComponent = null;

        for (int i = 0; i < totalChildrenInTreeToAdd; i++)
        {
            currentWordComponent = wordsInTreeToAdd[i];
            currentWordComponent.UpdateLinkageToNewTree(linkedWordTreeComponent);
        }

        // Transform our letters into here

        // Update the grid - can't modify the keys of a dictionary so rebuild it basically.
        foreach (KeyValuePair<Vector2, List<LetterComponent>> locationToLetterPositionKeypair in positionToLetterMapForTreeToAdd)
        {
            List<LetterComponent> lettersAtPosition = locationToLetterPositionKeypair.Value;

            for (int i = 0; i < lettersAtPosition.Count; i++)
            {
                LetterComponent currentLetter = lettersAtPosition[i];
                // Cells are recomputed from current world positions. The other tree's keys are
                // relative to its own origin, so they are not reused.
                AddLetterToOurPositionMap(currentLetter);
            }
        }
    }

    /// <summary>
    /// The cell comes from the world offset to this object's position, and a list is created the
    /// first time a cell is used.
    /// </summary>
    protected void AddLetterToOurPositionMap(LetterComponent letterToAdd)
    {
        Vector3 localPosition = letterToAdd.transform.position - transform.position;
        Vector2 gridLocation = GetGridIndexOfLetterBasedOnLocalPosition(localPosition);

        if (localPositionToLetterMap.ContainsKey(gridLocation) == false)
        {
            localPositionToLetterMap[gridLocation] = new List<LetterComponent>();
        }

        localPositionToLetterMap[gridLocation].Add(letterToAdd);

        Logger.Log("WordTreeComponent", "Adding letter '" + letterToAdd.letterCharacter + "' from word '" + letterToAdd.linkedWordComponent.wordString + "' to tree at position '" + gridLocation);
    }

    public void AddWordToPositionMap(WordComponent wordToAdd)
    {
        // Populate the letter tile grid list
        List<LetterComponent> letterTilesInWordToMove = wordToAdd.GetLetterTileComponents();

        for (int i = 0; i < letterTilesInWordToMove.Count; i++)
        {
            LetterComponent currentLetterTile = letterTilesInWordToMove[i];

            AddLetterToOurPositionMap(currentLetterTile);
        }
    }

    /// <summary>
    /// Cell size is measured from the first tile while this object has no children, which is before
    /// the first word is reparented here. Later words reuse that size.
    /// </summary>
    public void AddWordToTree(WordComponent wordToAdd)
    {
        // Populate the letter tile grid list
        List<LetterComponent> letterTilesInWordToMove = wordToAdd.GetLetterTileComponents();

        // Get the size of a single grid cell
        if (transform.childCount == 0)
        {
            tk2dSprite linkedBorderSprite = letterTilesInWordToMove[0].letterSpriteBacking;
            Vector3 wordSize = linkedBorderSprite.GetBounds().size;
            wordSize.x *= linkedBorderSprite.transform.localScale.x;
            wordSize.y *= linkedBorderSprite.transform.localScale.y;
            gridCellSize = new Vector2(wordSize.x, wordSize.y);
        }

        // Now move it there
        wordToAdd.UpdateLinkageToNewTree(linkedWordTreeComponent);

        // Update our grid
        AddWordToPositionMap(wordToAdd);
    }

    /// <summary>
    /// Checks the incoming word's whole tree, not only the word, at the given offset. Example: this
    /// tree holds a horizontal CAT in cells (0,0), (1,0) and (2,0). A vertical ANT placed with A at
    /// (1,0) has N at (1,-1) and T at (1,-2). A lands on A from a horizontal word, so it passes.
    /// The cells of N and T are free, and their only occupied neighbour is (1,0), where the
    /// incoming map also has A. The join is therefore valid.
    /// </summary>
    public bool IsValidTreeAddition(WordComponent wordToAdd, Vector3 offsetOfAddedWord)
    {
		List<LetterComponent> lettersFromWordToAdd = wordToAdd.linkedWordTree.GetAllLettersInTree();

        Dictionary<Vector2, LetterComponent> newTreePositionToLetterMap = new Dictionary<Vector2, LetterComponent>();

        // Populate all the positions the incoming word will be if it were connected
        for (int i = 0; i < lettersFromWordToAdd.Count; i ++)
        {
            LetterComponent currentLetterTile = lettersFromWordToAdd[i];

            // The offset places each letter where the join would put it, here and in the
            // occupancy check below.
            Vector3 difference = currentLetterTile.transform.position - transform.position;
            Vector3 offsetLocalPosition = difference + offsetOfAddedWord;

            Vector2 gridIndex = GetGridIndexOfLetterBasedOnLocalPosition(offsetLocalPosition);
            Logger.Log("WordTreeComponent", "The word '" + wordToAdd.wordString + "' is has letter '" + currentLetterTile.letterCharacter + "' at position '" + gridIndex);
            // Set the new map to the local position of letters in the offset word
            newTreePositionToLetterMap[gridIndex] = currentLetterTile;
        }

        // This second pass needs the complete incoming map from the first pass, because neighbour
        // checks look up cells of letters not yet visited.
        for (int i = 0; i < lettersFromWordToAdd.Count; i++)
        {
            LetterComponent currentLetterTile = lettersFromWordToAdd[i];


            Vector3 difference = currentLetterTile.transform.position - transform.position;

            Vector2 gridIndex = GetGridIndexOfLetterBasedOnLocalPosition(difference + offsetOfAddedWord);

            Logger.Log("WordTreeComponent", "Examining the position of the letter '" + currentLetterTile.letterCharacter + "' in word '" + wordToAdd.wordString + "'. It is at in '" + gridIndex + "' in the tree we're trying to connect to");

            // Once we have a position, determine if that space is occupied or not - we have an open space
            if (localPositionToLetterMap.ContainsKey(gridIndex) == true)
            {
                // Only the first letter in a crossing cell is compared.
                LetterComponent letterInSpotInTree = localPositionToLetterMap[gridIndex][0];

                bool hasDifferentLetter = letterInSpotInTree.letterCharacter != currentLetterTile.letterCharacter;
                bool hasSameRotation = letterInSpotInTree.linkedWordComponent.wordOrientation == currentLetterTile.linkedWordComponent.wordOrientation;

                // If the letter doesn't equal what we're trying to match OR if the orientation of the letter is the same, reject it
                if (hasDifferentLetter || hasSameRotation)
                {
                    Logger.Log("WordTreeComponent", "Rejecting connection because the letter '" + currentLetterTile.letterCharacter + "' in word '" + wordToAdd.wordString + "' is overtop of another letter in the tree it's connecting to '" + letterInSpotInTree.letterCharacter);
                    return false;
                }
            }
            else
            {
                // Check all directions for spaces next to this space
                // Check up vertical
                Vector2 upVerticalGridSpace = new Vector2(gridIndex.x, gridIndex.y + 1);
                Vector2 downVerticalGridSpace = new Vector2(gridIndex.x, gridIndex.y - 1);
                Vector2 rightHorizontalGridSpace = new Vector2(gridIndex.x+1, gridIndex.y);
                Vector2 leftHorizontalGridSpace = new Vector2(gridIndex.x - 1, gridIndex.y);
                
                if (
                   IsSpaceNextToNonConnectingLetterValid(upVerticalGridSpace, newTreePositionToLetterMap) == false ||
                   IsSpaceNextToNonConnectingLetterValid(downVerticalGridSpace, newTreePositionToLetterMap) == false ||
                   IsSpaceNextToNonConnectingLetterValid(rightHorizontalGridSpace, newTreePositionToLetterMap) == false ||
                   IsSpaceNextToNonConnectingLetterValid(leftHorizontalGridSpace, newTreePositionToLetterMap) == false
                   )
                {
                    Logger.Log("WordTreeComponent", "Rejecting connection because the letter '" + currentLetterTile.letterCharacter + "' in word '" + wordToAdd.wordString + "' at space " + gridIndex + ". It has letters next to it");
                    return false;
                }
            }

            Logger.Log("WordTreeComponent", "The letter '" + currentLetterTile.letterCharacter + "' in word '" + wordToAdd.wordString + "'. It is at in '" + gridIndex + "' passed");
        }

        return true;
    }

    /// <summary>
    /// Returns true when the tree has no letter at the cell, or when the incoming tree puts the
    /// same character there. Returns false when the tree's letter sits beside the incoming letter
    /// and the incoming tree has nothing, or a different character, in that cell.
    /// </summary>
    protected bool IsSpaceNextToNonConnectingLetterValid(Vector2 spaceToCheck, Dictionary<Vector2, LetterComponent> wordToAddPositionToLetterMap)
    {
        LetterComponent letterToCheck = GetLetterInPosition(spaceToCheck);

        if (letterToCheck == null)
        {
            // If there isn't a letter there, then there is nothing to even compare against
            return true;
        }
        else
        {
            LetterComponent letterPositionMarkedFromNewTree;
            wordToAddPositionToLetterMap.TryGetValue(spaceToCheck, out letterPositionMarkedFromNewTree);

            // If there is nothing in that position in the word we're trying to add, a letter has spilled into this position, reject
            if (letterPositionMarkedFromNewTree == null)
            {
                Logger.Log("WordTreeComponent", "Found the letter '" + letterToCheck.letterCharacter + "' at space '" + spaceToCheck + "' in word tree"); 
                return false;
            }
            
            // Likewise, if it's the same letter it doesn't count as a spill over, so we return true
            if (letterPositionMarkedFromNewTree.letterCharacter == letterToCheck.letterCharacter)
            {
                return true;
            }
        }
        return false;
    }

    protected LetterComponent GetLetterInPosition(Vector2 position)
    {
        if (localPositionToLetterMap.ContainsKey(position) == true)
        {
            return localPositionToLetterMap[position][0];
        }

        return null;
    }

    /// <summary>
    /// Mathf.Round rounds halves to the even integer, so an offset of 2.5 cells maps to index 2 and
    /// 3.5 maps to 4. Example: cell size (2, 2) and offset (3.1, -1.2) give (1.55, -0.6), which
    /// rounds to (2, -1).
    /// </summary>
    protected Vector2 GetGridIndexOfLetterBasedOnLocalPosition(Vector3 localPosition)
    {
        return new Vector2(
            Mathf.Round(localPosition.x / gridCellSize.x),
            Mathf.Round(localPosition.y / gridCellSize.y)
        );
    }
}
