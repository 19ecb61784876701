// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener (engine module): no sound is made.
// A source keeps its settings and plays in time: it is playing from Play until its clip's length has passed
// (for ever when looping), measured on the unscaled clock and the pitch. It is a stand-in written from the
// game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_Length;

		/// <summary>Length in seconds; placeholders (the sound files are not here) have length 0.</summary>
		public float length { get { return m_Length; } }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public bool loop;

		private bool m_Playing;
		private bool m_Paused;
		// Playback position at m_Since (unscaled time), while playing and not paused.
		private float m_Position;
		private float m_Since;

		private float Now { get { return Time.unscaledTime; } }

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get
			{
				float t = m_Position;
				if (m_Playing && !m_Paused) t += (Now - m_Since) * Math.Abs(pitch);
				float len = clip != null ? clip.length : 0f;
				if (len > 0f)
				{
					if (loop) t %= len;
					else if (t > len) t = len;
				}
				return t;
			}
			set
			{
				m_Position = Math.Max(0f, value);
				m_Since = Now;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused || clip == null) return false;
				if (loop) return true;
				float played = m_Position + (Now - m_Since) * Math.Abs(pitch);
				return played < clip.length;
			}
		}

		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_Position = 0f;
			m_Since = Now;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Position = 0f;
		}

		public void Pause()
		{
			if (!m_Playing || m_Paused) return;
			m_Position = time;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_Since = Now;
		}

		// A one-shot sound does not change what the source is playing.
		public void PlayOneShot(AudioClip clip) { }
	}
}
