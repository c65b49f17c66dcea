// Stand-in for the engine's sound (UnityEngine), not the engine: clips are blank placeholders with a
// name and a length; nothing is heard. A source "plays" its clip for the clip's length (for ever
// when it loops).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float startedAt;
		bool playing;

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.time;
		}

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
	}
}
