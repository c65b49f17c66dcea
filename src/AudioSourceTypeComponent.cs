using System.Collections;
using UnityEngine;

public class AudioSourceTypeComponent : MonoBehaviour 
{
	public enum PelriBexAudioType
	{
		SOUND_EFFECTS,
		MUSIC
	}

	public PelriBexAudioType audioSourceType; 

	public tk2dUISoundItem associatedSoundItem;
	public AudioSource associatedAudioSource;

	void Start()
	{
		// First we try to find reference in inspector if the component is attached directly, if not we find it manually
		if (associatedSoundItem == null)
		{
			associatedSoundItem = gameObject.GetComponent<tk2dUISoundItem>();
		}

		if (associatedAudioSource == null)
		{
			associatedAudioSource = gameObject.GetComponent<AudioSource>();
		}

		// We dont know the audio settings by this time, so we clear them first
		SetVolumeOnAssociatedComponent(0); 

		// Check the current volume. 
		UpdateAudioVolume(); 

	}

	public void UpdateAudioVolume()
	{
		StartCoroutine(UpdateAudioVolumeCoroutine()); 
	}

	public IEnumerator UpdateAudioVolumeCoroutine()
	{
		// We wait until we know things are initialized
		while (PlayerDataManager.API == null)
		{
			// Polls once per frame until PlayerDataManager.API exists. Until then the volume stays
			// at the zero set in Start.
			yield return null; 
		}

		// Set the audioState 
		AudioState currentState = PlayerDataManager.API.DataManager.CurrentAudioState; 

		// Change volume if we're muting the music
		if (audioSourceType == PelriBexAudioType.MUSIC)
		{
			// Music mutes under MUSIC_OFF or MUTE_ALL, while sound effects below mute only under
			// MUTE_ALL.
			if (currentState == AudioState.MUSIC_OFF || currentState == AudioState.MUTE_ALL)
			{
				SetVolumeOnAssociatedComponent(0); 
			}
			else
			{
				SetVolumeOnAssociatedComponent(1.0f); 
			}
		}

		// Change volume if we're muting all
		else if (audioSourceType == PelriBexAudioType.SOUND_EFFECTS)
		{
			if (currentState == AudioState.MUTE_ALL)
			{
				SetVolumeOnAssociatedComponent(0);
			}
			else
			{
				SetVolumeOnAssociatedComponent(1.0f); 
			}
		}
	} 

	void SetVolumeOnAssociatedComponent(float volume)
	{
		if (associatedAudioSource != null)
		{
			associatedAudioSource.volume = volume; 
		}

		if (associatedSoundItem != null)
		{
			// The sound item has no volume, so zero disables it and any other value enables it.
			if (volume == 0.0f)
			{
				associatedSoundItem.enabled = false; 
			}
			else
			{
				associatedSoundItem.enabled = true; 
			}
		}
	}

	public static void UpdateAllAudioSourceVolumes()
	{
		// FindObjectsOfType returns only active components, so inactive ones keep their earlier
		// volume.
		AudioSourceTypeComponent[] allObjects = FindObjectsOfType(typeof(AudioSourceTypeComponent)) as AudioSourceTypeComponent[]; 

		for (int i = 0; i < allObjects.Length; ++i)
		{
			allObjects[i].UpdateAudioVolume(); 
		}
	}
}
