/*
 * Steps the saved audio state to the next AudioState value, wrapping back to the first, and shows
 * the one indicator object that matches. After each change it asks every audio source to update
 * its volume.
 */
using UnityEngine;
using System;

public class CycleAudioStateButtonComponent : MonoBehaviour
{
	public GameObject soundOnGameObject;
	public GameObject musicOffGameObject;
	public GameObject muteGameObject;
	
	private void Start()
	{
		UpdateGameObjectActiveBasedOnState();	
	}
	
	public void CycleAudioState()
	{
		int possibleStateCount = Enum.GetNames(typeof(AudioState)).Length;
		int stateIndex = (int) PlayerDataManager.API.DataManager.CurrentAudioState;
		// The wrap uses the number of enum names, so with three states index 2 becomes (2+1)%3 =
		// 0. This relies on the enum values running from 0 to count-1.
		stateIndex = (stateIndex + 1) % possibleStateCount;
		PlayerDataManager.API.DataManager.CurrentAudioState = (AudioState) stateIndex;
		
		UpdateGameObjectActiveBasedOnState();
	
		AudioSourceTypeComponent.UpdateAllAudioSourceVolumes();
	}
	
	public void UpdateGameObjectActiveBasedOnState()
	{
		// Everything is hidden first, so a state with no matching branch below leaves nothing
		// shown.
		soundOnGameObject.SetActive(false);
		musicOffGameObject.SetActive(false);
		muteGameObject.SetActive(false);
		
		AudioState audioState = PlayerDataManager.API.DataManager.CurrentAudioState;
		if ( audioState == AudioState.AUDIO_ON)
		{
			soundOnGameObject.SetActive(true);
		}
		else if (audioState == AudioState.MUSIC_OFF)
		{
			musicOffGameObject.SetActive(true);
		}
		else if (audioState == AudioState.MUTE_ALL)
		{
			muteGameObject.SetActive(true);
		}
	}
}
