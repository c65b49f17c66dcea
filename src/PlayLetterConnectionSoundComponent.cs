/*
 * Plays a random clip from one of two arrays on its matching audio source, one for connections and
 * one for the glow.
 */
using UnityEngine;

public class PlayLetterConnectionSoundComponent : MonoBehaviour 
{
	public AudioSource linkedConnectionEffectAudioSourceComponent;
	public AudioSource linkedGlowAnimationAudioSourceComponent;
	
	public AudioClip[] connectionMadeSounds;
	public AudioClip[] glowAnimationSounds;
	
	public void PlayLetterConnectedSound()
	{
		// Random.Range with ints excludes the upper bound, so any index in the array can be
		// picked.
		int randomSoundIndex = Random.Range(0, connectionMadeSounds.Length);
		AudioClip currentSound = connectionMadeSounds[randomSoundIndex];
		
		this.linkedConnectionEffectAudioSourceComponent.audio.clip = currentSound;
		this.linkedConnectionEffectAudioSourceComponent.Play();
	}
	
	public void PlayGlowAnimationSounds()
	{
		int randomSoundIndex = Random.Range(0, glowAnimationSounds.Length);
		AudioClip currentSound = glowAnimationSounds[randomSoundIndex];
		
		this.linkedGlowAnimationAudioSourceComponent.audio.clip = currentSound;
		this.linkedGlowAnimationAudioSourceComponent.Play();
	}
}
