using UnityEngine;

/// <summary>
/// Enumerates the audio states of the App.
/// </summary>
public enum AudioState
{
	/// <summary>
	/// The audio on state, all Audio On.
	/// </summary>
	AUDIO_ON,
	/// <summary>
	/// The music off state, e.g. music off audio on.
	/// </summary>
	MUSIC_OFF,
	/// <summary>
	/// The mute all state, no sound
	/// </summary>
	MUTE_ALL
}
