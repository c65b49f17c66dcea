using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns fading sprites at a connected word's letters. The sprites are unparented so they live
/// apart from the letter.
/// </summary>
public class LetterConnectionEffectComponent : MonoBehaviour {
	protected const float checkForDeletionInterval = .5f;
	
	public GameObject effectSpritePrefab;
	public LetterComponent linkedLetterComponent;
	public AnimationClip effectAnimateIn;
	public float lowAlphaEffectPercent = 30.0f;
	public float highAlphaEffectPercent = 100.0f;
	public Vector3 offsetOfSprite = new Vector3(0.0f, 0.0f, 0.0f);
	
	protected Vector3 spriteZLayerStackingOffset = new Vector3(0.0f, 0.0f, -0.01f);
	/// <summary>
	/// This counter is static, reset when a level's SceneWordTreeDataManagerComponent wakes, and it
	/// counts every sprite created since. Each new sprite is pushed 0.01 further along negative z so
	/// later sprites stack on top.
	/// </summary>
	public static int numEffectSprits = 0;//just for printing in editor
	
	public float animateInDelayInterval = 1.0f;
	
	public void CreateAndDropConnectionEffect(int thisLetterPostition, int totalLetters)
	{
		GameObject newEffectSprite = (GameObject) Instantiate(this.effectSpritePrefab);
		newEffectSprite.transform.parent = null;// since letters will be destroyed after connection, these need to be seperate
		
		LetterConnectionEffectPrefabComponent newEffectSpriteComponent = newEffectSprite.GetComponent<LetterConnectionEffectPrefabComponent>();
		
		float rangeOfAlpha = highAlphaEffectPercent - lowAlphaEffectPercent;
		
		Color newSpriteColor = linkedLetterComponent.letterSpriteBacking.color;
		// Alpha falls linearly from high at the first letter to low at the last. With 30 and 100
		// over 5 letters, position 0 gets 100, position 2 gets 65 and position 4 gets 30.
		// A one-letter word is its own first letter and gets the high alpha.
		float alphaToSet = lowAlphaEffectPercent + rangeOfAlpha * (totalLetters > 1 ? ((float)(totalLetters-1-thisLetterPostition)) / ((float)totalLetters-1.0f) : 1.0f);
		newSpriteColor.a = alphaToSet / 100.0f;
		newEffectSpriteComponent.linkedSpriteImage.color = newSpriteColor;
		
		newEffectSprite.transform.position = this.transform.position + offsetOfSprite +  (numEffectSprits * spriteZLayerStackingOffset );
		numEffectSprits++;
		newEffectSprite.transform.rotation = this.transform.rotation * newEffectSprite.transform.rotation;
		
		
		// Effects are staggered: letter n starts n × animateInDelayInterval seconds after this
		// call.
		StartCoroutine( PlayAnimationAfterDelay( animateInDelayInterval * thisLetterPostition, newEffectSpriteComponent ) );
	}
	
	/// <summary>
	/// Keeps the sprite hidden until the delay ends, then plays the clip. It polls every half
	/// second until the clip stops, then destroys the sprite.
	/// </summary>
	public IEnumerator PlayAnimationAfterDelay(float secondsToWait, LetterConnectionEffectPrefabComponent createdEffectSpriteComponent) 
	{
		createdEffectSpriteComponent.linkedSpriteImage.gameObject.SetActive(false);
		yield return new WaitForSeconds(secondsToWait);
		createdEffectSpriteComponent.linkedSpriteImage.gameObject.SetActive(true);
		createdEffectSpriteComponent.linkedAnimationComponent.Play(effectAnimateIn.name);
		
		yield return null;//because animation isPlaying isn't true until the next frame
		
		while(createdEffectSpriteComponent.linkedAnimationComponent.isPlaying == true)
		{
			yield return new WaitForSeconds(checkForDeletionInterval);
		}
	
		Destroy (createdEffectSpriteComponent.gameObject);
	}
}
