/*
 * Turns a word between horizontal and vertical. It plays a sound through the word's audio source,
 * asks every letter to play its own rotation clip, flips the word's orientation and plays the
 * matching word clip. WordIsRotating stays true for the length of that clip. After that, the
 * owning word tree, if any, rebuilds its letter position map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RotateWordComponent : BaseMonoBehaviour
{
	[RequiredOrLinkedComponent(false)]
	public WordComponent linkedWordComponent = null;

	public AnimationClip rotateToVerticleWordAnimation = null;
	public AnimationClip rotateToHorizontalWordAnimation = null;
	
	public AudioClip rotationSound = null;

	
	public bool WordIsRotating {get; private set;}
	
	public RotateWordComponent() : base() {}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		WordIsRotating = false;
	}
	

	public void OnRotateWord() {
		
		linkedWordComponent.linkedAudioSource.audio.clip = rotationSound;
		linkedWordComponent.linkedAudioSource.audio.Play();
		
		List<LetterComponent> liste = linkedWordComponent.GetLetterTileComponents();
		 	
		for(int i = 0; i < liste.Count;  i++) {
		
			// Every letter tile must carry a RotateLetterComponent.
			RotateLetterComponent letterRotation = liste[i].gameObject.GetComponent<RotateLetterComponent>();
			
			// Letters are rotated before the orientation below changes, because each letter picks
			// its clip from the old orientation.
			letterRotation.OnRotateLetter();
		}
		

		string animationToPlay = string.Empty;
		
		// If we are currently horizontal, we're about to be vertical
		if (linkedWordComponent.wordOrientation == WordComponent.WordOrientation.HORIZONTAL)
		{
			animationToPlay = rotateToVerticleWordAnimation.name;
			linkedWordComponent.wordOrientation = WordComponent.WordOrientation.VERTICAL;
		}
		// Else, we are currently vertical, and we are about to be horizontal
		else if (linkedWordComponent.wordOrientation == WordComponent.WordOrientation.VERTICAL)
		{
			animationToPlay = rotateToHorizontalWordAnimation.name;
			linkedWordComponent.wordOrientation = WordComponent.WordOrientation.HORIZONTAL;
		}

		
		animation.Play(animationToPlay);
		
		WordIsRotating = true;

		// A new rotation cancels the pending finish from an earlier one. The rebuild and the
		// clearing of WordIsRotating then happen once, timed by the latest clip.
		this.StopAllCoroutines();
		this.StartCoroutine(OnRotationAnimationFinished(animation[animationToPlay].length));
	}

	protected IEnumerator OnRotationAnimationFinished(float animationLength)
	{
		yield return new WaitForSeconds(animationLength);
		
		// The map is rebuilt only after the wait, once the word clip has run its full length.
		if(linkedWordComponent.linkedWordTree != null)  {
			linkedWordComponent.linkedWordTree.linkedWordTreeLetterGridComponent.RebuildPositionMap();
		}
		WordIsRotating = false;
	}
}
