/*
 * Plays a rotation clip for one letter, chosen from its word's current orientation: the
 * to-vertical clip for HORIZONTAL, and the to-horizontal clip for any other value.
 */
using UnityEngine;

public class RotateLetterComponent : BaseMonoBehaviour
{
	[RequiredOrLinkedComponent(false)]
	public LetterComponent linkedLetterComponent = null;

	
	public AnimationClip rotateToVerticleLetterAnimation = null;
	public AnimationClip rotateToHorizontalLetterAnimation = null;

	
	
	public RotateLetterComponent() : base() {}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}
	
	public void OnRotateLetter() {
	
		// RotateWordComponent calls this for each letter before it flips wordOrientation, so the
		// orientation read here is the one being left.
		if (linkedLetterComponent.linkedWordComponent.wordOrientation == WordComponent.WordOrientation.HORIZONTAL)
		{
			animation.Play(rotateToVerticleLetterAnimation.name);
		}
		else
		{
			animation.Play(rotateToHorizontalLetterAnimation.name);
		}

	}
	
	
	
	
}
