/*
 * Marks which item of a snappable list is current, using this object's children as shortcuts. At
 * Start the children are collected and sorted left to right by world x. In sprite mode every
 * child's tk2dSprite is dimmed to half alpha and the current one is raised to full. Otherwise all
 * children are hidden and only the current one is shown. SetIndex is subscribed to the list's
 * OnScrolledToItem only when the list is snappable.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListShortcutHandler : MonoBehaviour 
{
	public ScrollableList 			list 				= 	null;  
	public bool 					useSprites 			= 	true;
	
	private List<Transform> 		shortcutTransforms	=	null;
	/// <summary>
	/// Only children that have a tk2dSprite are added here, so an icon index can differ from a
	/// transform index when some children lack a sprite.
	/// </summary>
	private List<tk2dSprite> 		shortcutIcons		= 	null;
	private int 					currentIndex		= 	0;

	private void Start () 
	{
		InitShortcutSprites();
		if(list != null)
		{
			if(list.IsSnappableList)
			{
				list.OnScrolledToItem += SetIndex;
			}
		}
	}
	
	private void InitShortcutSprites()
	{
		shortcutTransforms 	= 	new List<Transform>(transform.childCount);
		shortcutIcons 		= 	new List<tk2dSprite>();
		
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			
			if(!useSprites)
			{
				child.gameObject.SetActive(false);
			}
			
			shortcutTransforms.Add(child);
		}
		
		// Sorting makes shortcut i match the i-th item from the left, whatever the child order in
		// the hierarchy.
		shortcutTransforms.Sort(new HorizontalCompare());
		
		if(useSprites)
		{
			foreach(Transform t in shortcutTransforms)
			{
					tk2dSprite sprite = t.GetComponent<tk2dSprite>();
					
					if(sprite != null)
					{
						SetSpriteAlpha(sprite, 0.5f);
						shortcutIcons.Add(sprite);
					}
			}
		}
		
	}
	
	private void SetSpriteAlpha(tk2dSprite sprite, float alpha )
	{
		Color color  = sprite.color;
		color.a 	 = alpha;
		sprite.color = color;
	}
	
	
	
	public void SetIndex(int newIndex)
	{
	
		// Negative indices are ignored. Indices at or beyond the shortcut count are also ignored,
		// and the current highlight stays as it is.
		if(newIndex > -1)
		{
			
			if(useSprites && newIndex < shortcutIcons.Count) 
			{
				// Example: from current 0, SetIndex(2) dims icon 0 to 0.5 and lights icon 2 at
				// 1.0. Before the first call, no icon is at full alpha.
				var oldSprite = shortcutIcons[currentIndex];
				SetSpriteAlpha(oldSprite, 0.5f);
				
				currentIndex =  newIndex;
				
				var newSprite = shortcutIcons[currentIndex];
				SetSpriteAlpha(newSprite, 1f);
			}

			
			if(!useSprites && newIndex < shortcutTransforms.Count) 
			{
				// In this mode, switching hides the old shortcut and shows the new one. Before the
				// first SetIndex, every shortcut is hidden.
				shortcutTransforms[currentIndex].gameObject.SetActive(false);
				currentIndex =  newIndex;
				shortcutTransforms[currentIndex].gameObject.SetActive(true);	
			}
			
		}
	}
}
