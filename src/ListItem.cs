/*
 * Sets up an object as a list entry that only raises trigger events. Its collider becomes a
 * trigger and its rigidbody is made kinematic, gravity-free and frozen on every axis, so physics
 * never moves it. PlayAnimIn and PlayAnimOut play a scale-up or scale-down clip on the object's
 * own Animation, when it has one. They also play the matching highlight fade on a child named
 * ScrollableChunkScrim, when that child has an Animation. Because of ExecuteInEditMode, this setup
 * also runs in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode()]
public class ListItem : MonoBehaviour 
{
	private const string CHILD_SCRIM_NAME 		= 	"ScrollableChunkScrim";
	private const string SCALE_UP_ANIM_NAME 	= 	"UI_StoreScrollableChunkScaleUpAnimation";
	private const string SCALE_DOWN_ANIM_NAME 	= 	"UI_StoreScrollableChunkScaleDownAnimation";
	private const string FADE_OUT_ANIM_NAME		= 	"UI_StoreScrollableChunkScaleDownHighlightAnimation";
	private const string FADE_IN_ANIM_NAME 		= 	"UI_StoreScrollableChunkScaleUpHighlightAnimation";

	
	private void Start () 
	{
		InitListItem();
	}
	protected virtual void InitListItem()
	{
		// As a trigger, the collider reports overlaps with the snapper through trigger callbacks
		// rather than colliding physically.
		collider.isTrigger = true;
		rigidbody.constraints = 	RigidbodyConstraints.FreezePositionX | 
									RigidbodyConstraints.FreezePositionY | 
									RigidbodyConstraints.FreezePositionZ | 
									RigidbodyConstraints.FreezeRotationX | 
									RigidbodyConstraints.FreezeRotationY | 
									RigidbodyConstraints.FreezeRotationZ;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
	}
	
	public virtual void PlayAnimIn()
	{
		if(animation != null)
		{
			animation.Play(SCALE_UP_ANIM_NAME);
		}
		
		// Scaling up is paired with the scrim's fade-in clip, and scaling down with its fade-out
		// clip.
		PlayChildScrimFade(true);
	}
	public virtual void PlayAnimOut()
	{	
		if(animation != null)
		{
			animation.Play(SCALE_DOWN_ANIM_NAME);
		}
		
		PlayChildScrimFade(false);
	} 
	
	
	
	private void PlayChildScrimFade(bool fadeIn)
	{
		// The child is looked up by name on every call. If it is missing or renamed, the fade is
		// silently skipped.
		Transform child = transform.FindChild(CHILD_SCRIM_NAME);
		GameObject scrim = null;
		if(child)
		{
			scrim = child.gameObject;
		}
	
		if(scrim != null && scrim.animation != null)
		{
			if(fadeIn)
			{
				scrim.animation.Play(FADE_IN_ANIM_NAME);
			}
			else
			{
				scrim.animation.Play(FADE_OUT_ANIM_NAME);
			}
		}
	}
	

	
}
