/*
 * Tracks which words this word currently overlaps. RemoveAllCollidingWords first removes this word
 * from each partner's list and then clears its own, keeping both sides in step.
 */
using System.Collections.Generic;

using UnityEngine;

public class WordCollidingCheckComponent : MonoBehaviour
{
	// MEMBER VARIABLES
	public WordComponent linkedWordComponent;
	
	protected List<WordComponent> currentlyCollidingWord = new List<WordComponent>();
	
	//
	// MEMBER METHODS
	//
	
	// UTILITY METHODS
	public void AddCollidingWord(WordComponent wordToAdd)
	{
		// Duplicates are not checked, and a later Remove drops only one occurrence.
		currentlyCollidingWord.Add(wordToAdd);
	}
	
	public void RemoveCollidingWord(WordComponent wordToRemove)
	{
		currentlyCollidingWord.Remove(wordToRemove);
	}
	
	public void RemoveAllCollidingWords()
	{
		for(int index = 0; index < currentlyCollidingWord.Count; index++)
		{
			currentlyCollidingWord[index].linkedWordCollidingCheckComponent.RemoveCollidingWord(linkedWordComponent);
		}
		
		currentlyCollidingWord.Clear();
	}
	
	public List<WordComponent> GetAllCurrentlyCollidingWords()
	{
		// Returns the live list rather than a copy, so caller changes affect this component.
		return currentlyCollidingWord;
	}
	
	public int GetNumberOfCollidingWords()
	{
		return currentlyCollidingWord.Count;
	}
}
