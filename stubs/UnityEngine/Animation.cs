// Stand-in for UnityEngine's legacy Animation (plain stand-in of the engine: clip timing only, evaluated on Time.time when asked).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default,
		Once,
		Loop
	}

	public enum PlayMode
	{
		StopSameLayer,
		StopAll
	}

	public enum QueueMode
	{
		CompleteOthers,
		PlayNow
	}

	public class AnimationClip : Object
	{
		// set by the host (Unity computes it from the curves)
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal bool playing;
		internal float startTime;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		// when a clip that stops by itself ends, or +infinity
		internal float EndTime(WrapMode fallback)
		{
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : fallback;
			if (mode != WrapMode.Default && mode != WrapMode.Once)
				return float.PositiveInfinity;
			return startTime + length;
		}
	}

	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		[SerializeField] AnimationClip defaultClip;
		[SerializeField] WrapMode mode;
		readonly List<AnimationState> queued = new List<AnimationState>();	// waiting for the others to complete

		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && this[value.name] == null)
					AddClip(value, value.name);
			}
		}

		// like Unity, setting it also sets the wrap mode of every state
		public WrapMode wrapMode
		{
			get { return mode; }
			set
			{
				mode = value;
				foreach (AnimationState state in states)
					state.wrapMode = value;
			}
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return states.Exists(s => s.playing);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
			{
				state = new AnimationState { name = newName, wrapMode = clip.wrapMode };
				states.Add(state);
			}
			state.clip = clip;
		}

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		// an animation that is already playing goes on without rewinding
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = Find(animation);
			if (state == null)
				return false;
			Advance();
			bool wasPlaying = state.playing;
			// Stops every state whatever the PlayMode, as layers are not kept; Unity with
			// StopSameLayer stops only that layer.
			Stop();
			state.playing = true;
			if (!wasPlaying)
				state.startTime = Time.time;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			// fadeLength is ignored: the clip switches at once, where Unity blends over fadeLength
			// seconds.
			Play(animation, mode);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = Find(animation);
			if (state == null)
				return null;
			Advance();
			if (queue == QueueMode.PlayNow)
			{
				Stop();
				Start(state, Time.time);
			}
			else if (!states.Exists(s => s.playing) && queued.Count == 0)
				Start(state, Time.time);
			else
				queued.Add(state);
			return state;
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			// Also ignores fadeLength, so queued clips start without blending.
			return PlayQueued(animation, queue, mode);
		}

		public void Stop()
		{
			foreach (AnimationState state in states)
				state.playing = false;
			queued.Clear();
		}

		AnimationState Find(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				Debug.LogWarning("Animation: " + name + " has no clip called " + animation + "; nothing plays.");
			return state;
		}

		static void Start(AnimationState state, float time)
		{
			state.playing = true;
			state.startTime = time;
		}

		// ends the clips whose time is over and starts the queued ones at the moment the others ended
		internal void Advance()
		{
			float now = Time.time;
			float lastEnd = float.NegativeInfinity;
			bool anyPlaying = false;
			foreach (AnimationState state in states)
			{
				if (!state.playing)
					continue;
				float end = state.EndTime(mode);
				if (now >= end)
				{
					state.playing = false;
					lastEnd = Mathf.Max(lastEnd, end);
				}
				else
					anyPlaying = true;
			}
			while (!anyPlaying && queued.Count > 0)
			{
				AnimationState next = queued[0];
				queued.RemoveAt(0);
				Start(next, float.IsNegativeInfinity(lastEnd) ? now : lastEnd);
				float end = next.EndTime(mode);
				if (now >= end)
				{
					next.playing = false;
					lastEnd = end;
				}
				else
					anyPlaying = true;
			}
		}
	}
}
