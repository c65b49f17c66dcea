/*
 * Exposes the sprite and Animation that LetterConnectionEffectComponent shows, plays and destroys.
 */
using UnityEngine;

public class LetterConnectionEffectPrefabComponent : MonoBehaviour 
{
	public tk2dBaseSprite linkedSpriteImage;
	public Animation linkedAnimationComponent;
}
