/*
 * Plays an AudioSource when asked. At Start, if no source is linked, it falls back to the
 * AudioSource on the same object and logs an error if there is none.
 */
using UnityEngine;

public class PlaySoundComponent : BaseMonoBehaviour, IPlaySound
{
	public AudioSource audioSourceToPlay = null;

	public PlaySoundComponent() { }
	
	protected override void Start()
	{
		base.Start();
		if((audioSourceToPlay == null)) {
			audioSourceToPlay = audio;			
			if(audioSourceToPlay == null) {
				Debug.LogError("PlaySoundComponent is expecting an audio source component, either linked to it or in the same game object.", this);
			}
		}
	}
	
	public void PlaySound() {
		// Uses whatever source Start resolved, so a call made before Start only works if a source
		// was linked directly.
		audioSourceToPlay.Play();
	}
}
