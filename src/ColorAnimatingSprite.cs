/*
 * Copies a public colour onto a tk2d sprite, dividing each channel by keyframeScale. If no sprite
 * is linked it falls back to one on the same object. It writes only on frames where the colour has
 * changed since the last write.
 */
using UnityEngine;

public class ColorAnimatingSprite : MonoBehaviour
{
	public tk2dBaseSprite tk2dSpriteToAnimate;
	public Color spriteColor;
	public float keyframeScale = 1f;


	protected Color lastFramesColor;

	private void Start()
	{
		if (tk2dSpriteToAnimate == null)
		{
			tk2dSpriteToAnimate = gameObject.GetComponent<tk2dBaseSprite>();
			if (tk2dSpriteToAnimate == null)
			{
				Debug.LogError("The ColorAnimatingSprite doesn't have a sprite to animate! It's on game object " + gameObject.name);
			}
		}
		// Recording the starting colour means the sprite is first written only after spriteColor
		// changes from this value.
		lastFramesColor = spriteColor;
	}

	private void Update()
	{

		if (lastFramesColor != spriteColor)
		{
			Color c;
			c = new Color();
			// With keyframeScale 2, a red value of 1 reaches the sprite as 0.5.
			c.a = spriteColor.a / keyframeScale;
			c.r = spriteColor.r / keyframeScale;
			c.b = spriteColor.b / keyframeScale;
			c.g = spriteColor.g / keyframeScale;
			tk2dSpriteToAnimate.color = c;
			lastFramesColor = spriteColor;
		}
	}
}
