/*
 * Keeps the letters of one word, taken from this object's direct children and ordered left to
 * right by local x. It applies color, collision, visibility, bounds and matching calls to all of
 * them. RebuildLetterLists runs in Awake and again whenever a caller needs to pick up changed
 * children; the other methods only loop over the lists it built.
 * CreateAndDropAllConnectionEffectSprites passes each letter its index and the letter count, which
 * set the effect's alpha and delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class LetterContainerComponent : MonoBehaviour 
{
	/// <summary>
	/// Kept in the same order as letterGameObjects; a child without a LetterComponent is logged and
	/// still added, as a null entry.
	/// </summary>
	protected List<LetterComponent> letterComponents = new List<LetterComponent>();
	protected List<GameObject> letterGameObjects = new List<GameObject>();
	
	private void Awake()
	{
		RebuildLetterLists();
	}
	
	public void RebuildLetterLists()
	{
		letterComponents.Clear();
		letterGameObjects.Clear();
		
		for(int childIDX = 0; childIDX < this.transform.childCount; childIDX++)
		{
			GameObject letterGameObject = this.transform.GetChild(childIDX).gameObject;
			LetterComponent letterComponent = letterGameObject.GetComponent<LetterComponent>();
			if(letterComponent == null)
			{
				Debug.LogError("LetterContainerComponent::Start() - There's something in a letter container that's not a LetterComponent!", this);
			}
			
			letterComponents.Add(letterComponent);
			letterGameObjects.Add(letterGameObject);
		}
		
		// Letters are sorted by local x so that index 0 is the leftmost letter. That index sets
		// each connection effect's alpha and delay. The components follow their objects' order, so
		// a null entry keeps its place.
		letterGameObjects = letterGameObjects.OrderBy(arg => arg.transform.localPosition.x).ToList();
		// OrderBy is stable, so letters with equal x keep their child order; ToList builds new
		// lists, so lists handed out earlier keep the old contents.
		letterComponents = letterGameObjects.Select(arg => arg.GetComponent<LetterComponent>()).ToList();
	}
	
	public void SetAllLettersBackgroundColor(Color newColor)
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			currLetterComponent.SetLetterBackgroundColor(newColor);
		}
	}
	
	public void DisableAllBoxColliders()
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			currLetterComponent.collider.enabled = false;
		}
	}
	
	public void SetAllLettersTextColor(Color newColor)
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			currLetterComponent.SetLetterTextColor(newColor);
		}
	}
	
	public void EnableAllLetterCollisions(bool bEnable)
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			currLetterComponent.EnableLetterCollisions(bEnable);
		}
	}
	
	/// <summary>
	/// Returns false at the first hidden letter; an empty container counts as visible.
	/// </summary>
	public bool AreLettersVisible()
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			if( currLetterComponent.IsLetterVisible() == false)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// For four letters, indices 0 to 3 go out with a total of 4, so the leftmost letter gets the
	/// highest alpha and no delay.
	/// </summary>
	public void CreateAndDropAllConnectionEffectSprites()
	{
		int totalNumLetters = letterComponents.Count;
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			LetterComponent currLetterComponent = letterComponents[letterIDX];
			currLetterComponent.linkedLetterConnectionEffectComponent.CreateAndDropConnectionEffect( letterIDX , totalNumLetters);
			
		}
	}
	
	/// <summary>
	/// Returns false at the first letter out of bounds; an empty container counts as in bounds.
	/// </summary>
	public bool AreLettersInBounds()
	{
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			if( letterComponents[letterIDX].linkedBoundsCheckComponent.IsTileInBounds() == false)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Does not stop at the first match, so every letter gets its check, and the result is true if
	/// any one reported true.
	/// </summary>
	public bool CheckAndApplyAllLetterMatches()
	{
		bool bWasAWordConnection = false;
		for(int letterIDX = 0; letterIDX < letterComponents.Count; letterIDX++)
		{
			if(letterComponents[letterIDX].CheckAndPreformMatch() == true)
			{
				bWasAWordConnection = true;
			}
		}
		return bWasAWordConnection; 
	}
	
	/// <summary>
	/// Returns the list itself, not a copy.
	/// </summary>
	public List<LetterComponent> GetAllLetterComponents()
	{
		return this.letterComponents;
	}
	
	public List<GameObject> GetAllLetterGameObjects()
	{
		return this.letterGameObjects;
	}	
}
