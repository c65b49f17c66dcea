// Stand-in for the engine's legacy animation (UnityEngine), not the engine: clips are placeholders
// with a name and a length; a state plays for its length (at its speed, backwards when the speed is
// negative) and then stops and rewinds to 0. A clip may key the animated object's local rotation
// (Euler degrees) with two keys, at 0 and at its length: while playing (and at Sample) the value is
// sampled linearly at the state's time; the last key stays once it ends.
// Prefabs list an Animation's clips in its `clips` field; `clip` is the default clip. A clip's
// `events` are sent (SendMessage to the Animation's object) when a forward play reaches their time; one
// whose method returns IEnumerator runs as a coroutine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
		public Vector3[] localRotation;

		internal void SampleAt(Transform t, float time)
		{
			float f = length > 0f ? time / length : 1f;
			if (localRotation != null) t.localRotation = Quaternion.Euler(Vector3.Lerp(localRotation[0], localRotation[1], f));
		}
	}

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationState
	{
		internal Animation owner;
		float startTime, startedAt, speedValue = 1f;
		bool playing;

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
		}

		public float length { get { return clip.length; } }

		public float time
		{
			get { return playing && Running() ? startTime + (Time.time - startedAt) * speedValue : startTime; }
			set { startTime = value; startedAt = Time.time; }
		}

		public float speed
		{
			get { return speedValue; }
			set { time = time; speedValue = value; }
		}

		internal bool isPlaying { get { return playing && Running(); } }

		// Stops the state (rewound) once its time has left the clip.
		bool Running()
		{
			float t = startTime + (Time.time - startedAt) * speedValue;
			if (speedValue >= 0f ? t < length : t > 0f) return true;
			clip.SampleAt(owner.transform, speedValue >= 0f ? length : 0f);
			Stop();
			return false;
		}

		internal void Play()
		{
			if (isPlaying) return;
			playing = true;
			startedAt = Time.time;
			if (speedValue > 0f)
				foreach (AnimationEvent e in clip.events)
					if (e.time >= startTime) owner.dueEvents.Add(new KeyValuePair<float, string>(Time.time + (e.time - startTime) / speedValue, e.functionName));
		}

		internal void Sample()
		{
			if (isPlaying) clip.SampleAt(owner.transform, time);
		}

		internal void Stop()
		{
			playing = false;
			startTime = 0f;
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();
		List<AnimationState> states;
		internal List<KeyValuePair<float, string>> dueEvents = new List<KeyValuePair<float, string>>();

		// Built on first use; a copy made by Instantiate starts its own states from the original's.
		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null) states.Add(new AnimationState(this, c, c.name));
					if (clip != null && Find(clip.name) == null) states.Add(new AnimationState(this, clip, clip.name));
				}
				else if (states.Count > 0 && states[0].owner != this)
				{
					states = states.ConvertAll(s => new AnimationState(this, s.clip, s.name));
				}
				return states;
			}
		}

		AnimationState Find(string name)
		{
			return states.Find(s => s.name == name);
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null) states.Remove(old);
			states.Add(new AnimationState(this, clip, newName));
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state) s.Stop();
			state.Play();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States) s.Stop();
			dueEvents.Clear();
		}

		void Update()
		{
			Sample();
			foreach (KeyValuePair<float, string> e in dueEvents.ToArray())
				if (e.Key <= Time.time + 0.0001f && dueEvents.Remove(e))
					gameObject.SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
		}

		public void Sample()
		{
			foreach (AnimationState s in States) s.Sample();
		}

		public bool isPlaying
		{
			get { return States.Exists(s => s.isPlaying); }
		}
	}
}
