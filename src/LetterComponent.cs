/*
 * Each letter tile tracks the other letter tiles whose trigger colliders overlap its own, glows
 * while one of them could join its word's tree, and on a match adds its word to the other tree.
 * OnTriggerEnter and OnTriggerExit keep currentlyCollidingLetters current. CheckAndPreformMatch
 * and DoValidCollidingLettersExist walk that list and skip letters already in the same tree.
 * IsLetterMatchValidTreeMatch holds the rules, and GetPositionDifferenceBetweenOtherLetter
 * supplies the offset the tree needs. A connection that is made triggers the container's effect
 * sprites, a sound and the glow fading out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LetterComponent : BaseMonoBehaviour 
{
	public String letterCharacter;
	
	[RequiredOrLinkedComponent(false)]
	public TextMesh	letterTextMesh;
	
	[RequiredOrLinkedComponent(false)]
	public tk2dSprite letterSpriteBacking;
	
	[RequiredOrLinkedComponent(false)]
	public WordComponent linkedWordComponent;
	
	[RequiredOrLinkedComponent(false)]
	public PlayLetterConnectionSoundComponent linkedPlayLetterConnectionSoundComponent;
	
	[RequiredOrLinkedComponent(false)]
	public LetterBoundsCheckComponent linkedBoundsCheckComponent;
	
	public tk2dSprite letterShadowBacking;
	
	public Texture2D endCapBackgroundPng;
	
	public LetterConnectionEffectComponent linkedLetterConnectionEffectComponent;
	
	public Texture2D endCapShadowPng;
	
	public tk2dSprite glowEffectSprite;
	
	public AnimationClip glowEffectAnimateIn;
	/// <summary>
	/// True between an animate-in and the next reverse play, so a fade-out only runs after the glow
	/// has been shown.
	/// </summary>
	protected bool glowIsActive = false;
	
	
	/// <summary>
	/// Filled by OnTriggerEnter and emptied one entry at a time by OnTriggerExit.
	/// </summary>
	protected List<LetterComponent> currentlyCollidingLetters = new List<LetterComponent>();
	
	
	protected override void Start ()
	{
		base.Start();        
	}
	
	public override string ToString ()
	{
	     return "'" + letterCharacter + "' in '" + linkedWordComponent;
	}
	
	/// <summary>
	/// Copies letterCharacter to the text mesh and names the object after it, for example
	/// "Letter-A".
	/// </summary>
	public void UpdateTextMesh()
	{
		letterTextMesh.text = letterCharacter;
		this.gameObject.name = "Letter-" + letterCharacter;
	}
	
	public void SetLetterBackgroundColor(Color colorToSet)
	{
	     letterSpriteBacking.color = colorToSet;
	     // The shadow keeps its own color and only takes the new alpha, so fading the backing
	     // fades its shadow with it.
	     Color backingColor = letterShadowBacking.color;
	     backingColor.a = colorToSet.a;
	     letterShadowBacking.color = backingColor;
	}
	
	public void SetLetterTextColor(Color colorToSet)
	{
	     letterTextMesh.color = colorToSet;
	}
	
	public void EnableLetterCollisions(bool bEnable)
	{
		// A disabled collider also stops this letter's OnTriggerEnter and OnTriggerExit calls.
		collider.enabled = bEnable;
	}
	
	/// <summary>
	/// If the tree rules accept the other letter, this adds this word to that letter's tree at the
	/// computed offset, drops the connection effect sprites, plays a sound, fades the glow and
	/// returns false. Otherwise it returns whether the two letters show the same character.
	/// </summary>
	protected bool MakeAnyValidWordConnections(LetterComponent letterComponentToCheckForMatch)
	{
		if(IsLetterMatchValidTreeMatch(letterComponentToCheckForMatch) == true)
		{
			Vector3 activeWordOffsetFromOtherLetter =  GetPositionDifferenceBetweenOtherLetter(letterComponentToCheckForMatch);
			                                                       
			SceneWordTreeDataManagerComponent treeDataComponent = linkedWordComponent.sceneWordTreeDataManagerComponent;                             
			                                                       
			treeDataComponent.AddWordToTree( linkedWordComponent, letterComponentToCheckForMatch.linkedWordComponent, activeWordOffsetFromOtherLetter );
			linkedWordComponent.linkedLetterContainer.CreateAndDropAllConnectionEffectSprites();
			this.linkedPlayLetterConnectionSoundComponent.PlayLetterConnectedSound();
			PlayGlowAnimation(false);
	        return false;
		}
		
		return letterComponentToCheckForMatch.letterCharacter == this.letterCharacter;
	}
	
	protected Vector3 GetPositionDifferenceBetweenOtherLetter(LetterComponent letterComponentToCheckForMatch)
	{
		Vector3 currentLetterPosition = gameObject.transform.localPosition;
		// is the orientation is vertical, we have to swap X and Y
		if(linkedWordComponent.wordOrientation == WordComponent.WordOrientation.VERTICAL)
		{
			// For a vertical word, local (x, y) becomes (-y, -x), so a letter at local (2, 0) is
			// treated as (0, -2).
			float localXPos = currentLetterPosition.x;
			currentLetterPosition.x = -currentLetterPosition.y;
			currentLetterPosition.y = -localXPos;
		}
		// The word's world position plus the adjusted local offset; the word's rotation and scale
		// are not applied.
		Vector3 currentLetterFuturePosition = currentLetterPosition + linkedWordComponent.transform.position;
		// The result points from this letter to the other: the other at (5, 3, 0) and this at (4,
		// 3, 0) give (1, 0, 0).
		Vector3 positionDifference = letterComponentToCheckForMatch.gameObject.transform.position - currentLetterFuturePosition;
	
		return positionDifference;
	}
	
	protected bool IsLetterMatchValidTreeMatch(LetterComponent letterComponentToCheckForMatch)
	{
		// && binds tighter than ||, so this rejects when the word is neither being dragged nor
		// added by a drag this frame, or when the word is rotating.
		if(this.linkedWordComponent.IsBeingDragged() == false && this.linkedWordComponent.linkedWordTree.AddedDraggedWordThisFrame == false 
			|| this.linkedWordComponent.linkedRotateWordComponent.WordIsRotating == true)
		{
			return false;
		}
		bool bTheyShareTheSameOrientation = this.linkedWordComponent.wordOrientation == letterComponentToCheckForMatch.linkedWordComponent.wordOrientation;
        bool bTheyShareTheSameCharacter = letterComponentToCheckForMatch.letterCharacter == this.letterCharacter;

        // Only crossing words can join, so a matching orientation or different characters rule the
        // pair out.
        if (bTheyShareTheSameOrientation || !bTheyShareTheSameCharacter)
		{
			return false;
		}
		
		Vector3 activeWordOffsetFromOtherLetter = GetPositionDifferenceBetweenOtherLetter(letterComponentToCheckForMatch);
		
		WordTreeComponent otherLetterTree = letterComponentToCheckForMatch.linkedWordComponent.linkedWordTree;
		// The other letter's tree decides, given this word and its offset.
		if(otherLetterTree.IsValidTreeAddition(this.linkedWordComponent, activeWordOffsetFromOtherLetter))
		{
			return true;
		}
		
		return false;
	}
	
	public bool CheckAndPreformMatch()
	{
		// Returns on the first colliding letter from another tree for which
		// MakeAnyValidWordConnections reports true; letters already in this word's tree are
		// skipped.
		for(int currCollidingLetterIDX = 0; currCollidingLetterIDX < currentlyCollidingLetters.Count; currCollidingLetterIDX++)
		{
			LetterComponent currentLetterThatThisOneIsColliding = currentlyCollidingLetters[currCollidingLetterIDX];
			if(this.linkedWordComponent.linkedWordTree != currentLetterThatThisOneIsColliding.linkedWordComponent.linkedWordTree
			   && MakeAnyValidWordConnections(currentLetterThatThisOneIsColliding) == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool DoValidCollidingLettersExist()
	{
		// Walks the same list as CheckAndPreformMatch but only asks IsLetterMatchValidTreeMatch
		// and changes nothing; OnTriggerExit uses it to decide whether the glow can fade.
		for(int currCollidingLetterIDX = 0; currCollidingLetterIDX < currentlyCollidingLetters.Count; currCollidingLetterIDX++)
		{
			LetterComponent currentLetterThatThisOneIsColliding = currentlyCollidingLetters[currCollidingLetterIDX];
			if(this.linkedWordComponent.linkedWordTree != currentLetterThatThisOneIsColliding.linkedWordComponent.linkedWordTree
			   && IsLetterMatchValidTreeMatch(currentLetterThatThisOneIsColliding) == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void SetEndCapImage(bool topImage)
	{
		// The sprites are looked up by the textures' asset names, so each texture needs a sprite
		// of the same name in the backing's collection.
		this.letterSpriteBacking.SetSprite( this.endCapBackgroundPng.name );
		this.letterShadowBacking.SetSprite( this.endCapShadowPng.name );
            
		// A bottom end cap is the top image turned 180 degrees about z; a top call leaves the
		// current rotation as it is.
		if(topImage == false)
		{
			this.letterSpriteBacking.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f) );  
			this.letterShadowBacking.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f) );  
		}
	}
	
	
	
	
	protected void OnTriggerEnter(Collider otherCollider)
	{
		GameObject otherObject = otherCollider.gameObject;
		LetterComponent otherLetterComponent = otherObject.GetComponent<LetterComponent>();
		if(otherLetterComponent == null)
		{
			return;
		}
		
        // The glow starts as soon as a valid partner enters, while the letter joins the list
        // whether or not it is valid.
        if(this.IsLetterMatchValidTreeMatch(otherLetterComponent) == true)
		{
			PlayGlowAnimation(true);
		}
		
		currentlyCollidingLetters.Add( otherLetterComponent );
	}
	
	protected void PlayGlowAnimation(bool animateIn)
	{
		// Forward play starts at time 0 with speed 1 and plays a glow sound. Reverse play starts
		// at the clip's end with speed -1 and happens only if the glow is showing, so repeated
		// fade-outs are ignored.
		bool doAnimation = false;
		if(animateIn == true)
		{
			glowEffectSprite.animation[glowEffectAnimateIn.name].speed = 1f;
			glowEffectSprite.animation[glowEffectAnimateIn.name].time = 0f;
			this.glowIsActive = true;
			doAnimation = true;
			this.linkedPlayLetterConnectionSoundComponent.PlayGlowAnimationSounds();
		}
		else 
		{
			if(glowIsActive == true)
			{
				glowEffectSprite.animation[glowEffectAnimateIn.name].speed = -1f;
				glowEffectSprite.animation[glowEffectAnimateIn.name].time = glowEffectSprite.animation[glowEffectAnimateIn.name].length;
				this.glowIsActive = false;
				doAnimation = true;
			}
		}
		
		// Sample applies the time and speed just set at once, before Play starts the clip.
		glowEffectSprite.animation.Sample();
		if(doAnimation == true )
		{      
			glowEffectSprite.animation.Play(glowEffectAnimateIn.name);
		}
	}
	
	protected void OnTriggerExit(Collider otherCollider)
	{
		GameObject otherObject = otherCollider.gameObject;
		LetterComponent otherLetterComponent = otherObject.GetComponent<LetterComponent>();
		if(otherLetterComponent == null)
		{
			return;
		}
		
		// Remove drops only the first matching entry.
		currentlyCollidingLetters.Remove( otherLetterComponent );
		
		// The glow stays on while any remaining colliding letter is still a valid match.
		if(this.DoValidCollidingLettersExist() == false)
		{
			PlayGlowAnimation(false);
		}
	}
	
	public bool IsLetterVisible()
	{
		// Each renderer's isVisible is true when any camera renders it, and both must be.
		bool theyAreBothVisible = letterTextMesh.renderer.isVisible == true
									&& letterSpriteBacking.renderer.isVisible == true;
		return theyAreBothVisible;
	}	
}
