/*
 * Plays one animation clip on a linked or local Animation, optionally alternating direction on
 * each call. Start resolves the Animation and logs missing links.
 */
using UnityEngine;

public class PlayAnimationComponent : BaseMonoBehaviour
{
	public AnimationClip animationClipToPlay;
	public Animation animationComponentToPlayClipOn;//if none is linked, defaults to animation component of object
	protected int iNumberOfTimesClicked = 0;
	public bool reverseEveryOtherPlay = false;
	
	public PlayAnimationComponent()
	{
		
	}
	
	protected override void Start()
	{
		base.Start();
		if(animationClipToPlay == null)
		{
			Debug.LogError("PlayAnimationComponentComponent is expecting an animation clip to play, but it doesn't.", this);
		}
		
		if(animationComponentToPlayClipOn == null)
		{
			// Falls back to this object's Animation; the clip-presence check below runs only for a
			// linked component.
			animationComponentToPlayClipOn = this.animation;
			if(animationComponentToPlayClipOn == null)
			{
				Debug.LogError("PlayAnimationComponentComponent is expecting an animation component, either linked to it or in the same game object.", this);
			}
		}
		else if(animationClipToPlay != null && animationComponentToPlayClipOn[animationClipToPlay.name] == null)
		{
			Debug.LogError("The animation component in this PlayAnimationComponentComponent doesn't have the animation clip '" +  this.animationClipToPlay.name + "'", this);
		}
	}
	
	
	public void PlayAnimation()
	{
		if(this.reverseEveryOtherPlay == true)
		{
			// The counter rises before the test, so the first call plays in reverse from the
			// clip's end, the second forward from 0, and so on.
			iNumberOfTimesClicked++;
			AnimationState state = animationComponentToPlayClipOn[animationClipToPlay.name];
			if(iNumberOfTimesClicked % 2 == 0)
			{
				state.speed = 1.0f;//(normal)
				state.time = 0.0f;
			}
			else 
			{
				state.speed = -1.0f;
				state.time = state.length;
			}
		}
		this.animationComponentToPlayClipOn.Play(animationClipToPlay.name);
	}
}
