// Stand-in for Unity's legacy animation (engine module): Animation, AnimationState, AnimationClip, TrackedReference.
// Clips are not loaded (they live in model files that are not here), so a state asked for by name is made on
// demand with an empty placeholder clip of that name. Poses are not applied. A state plays in time: from
// Play/Blend until its clip's length has passed at its speed, on the scaled game clock.
// It is a stand-in written from the game's calls, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TrackedReference
	{
		/// <summary>True when the reference is there.</summary>
		public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
	}

	public class AnimationClip : Object
	{
		private float m_Length;

		/// <summary>Length in seconds; placeholder clips have length 0.</summary>
		public float length { get { return m_Length; } }

		// Poses are not applied: sampling the clip onto an object is accepted and changes nothing.
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class AnimationState : TrackedReference
	{
		private readonly AnimationClip m_Clip;
		private readonly string m_Name;
		private float m_Time;
		private float m_Since;
		private bool m_Running;

		public float speed = 1f;

		internal AnimationState(string name, AnimationClip clip)
		{
			m_Name = name;
			m_Clip = clip;
		}

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

		/// <summary>Time in seconds into the clip.</summary>
		public float time
		{
			get { return m_Running ? m_Time + (Time.time - m_Since) * speed : m_Time; }
			set
			{
				m_Time = value;
				m_Since = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Start()
		{
			m_Time = time;
			m_Since = Time.time;
			m_Running = true;
		}

		internal void Halt()
		{
			m_Running = false;
			m_Time = 0f;
		}

		/// <summary>Running and not yet past either end of its clip.</summary>
		internal bool IsRunning
		{
			get
			{
				if (!m_Running) return false;
				float t = time;
				return speed >= 0f ? t < length : t > 0f;
			}
		}
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;

		/// <summary>The state of the named clip (made with a placeholder clip when the animation does not have it yet).</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					AnimationClip placeholder = new AnimationClip();
					placeholder.name = name;
					state = new AnimationState(name, placeholder);
					m_States[name] = state;
				}
				return state;
			}
		}

		public AnimationClip GetClip(string name)
		{
			return this[name].clip;
		}

		public bool Play()
		{
			if (clip == null) return false;
			AnimationState state;
			if (!m_States.TryGetValue(clip.name ?? "", out state) || state.clip != clip)
			{
				state = new AnimationState(clip.name, clip);
				m_States[clip.name ?? ""] = state;
			}
			return Play(state);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			return state != null && Play(state);
		}

		private bool Play(AnimationState state)
		{
			foreach (AnimationState other in m_States.Values)
				if (other != state) other.Halt();
			state.time = state.speed < 0f ? state.length : 0f;
			state.Start();
			return true;
		}

		/// <summary>Plays the named state from its current time alongside the others.</summary>
		public void Blend(string animation)
		{
			AnimationState state = this[animation];
			if (state != null) state.Start();
		}

		/// <summary>Plays the named state after the others (here at once, since nothing else really plays).</summary>
		public AnimationState CrossFadeQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state != null)
			{
				state.time = 0f;
				state.Start();
			}
			return state;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return name != null && m_States.TryGetValue(name, out state) && state.IsRunning;
		}
	}
}
