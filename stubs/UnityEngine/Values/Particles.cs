// Stand-in for Unity's particles (engine module): ParticleSystem (with its EmissionModule) and the legacy
// ParticleEmitter / EllipsoidParticleEmitter. They keep their settings and whether they play; no particle is made.
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	/// <summary>One legacy particle (none are ever alive here).</summary>
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float size;
		public Color color;
	}

	public class ParticleSystem : Component
	{
		private bool m_Playing = true;
		private bool m_EmissionEnabled = true;

		public float startSize = 1f;

		/// <summary>A handle on the system's emission settings; changing it changes the system.</summary>
		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System != null && m_System.m_EmissionEnabled; }
				set { if (m_System != null) m_System.m_EmissionEnabled = value; }
			}
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool enableEmission
		{
			get { return m_EmissionEnabled; }
			set { m_EmissionEnabled = value; }
		}

		/// <summary>A system starts playing (play on awake) and plays until stopped.</summary>
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; }
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Stop(bool withChildren) { m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float maxSize = 1f;
		public bool useWorldSpace;

		/// <summary>The live particles: none, since nothing is simulated.</summary>
		public Particle[] particles
		{
			get { return new Particle[0]; }
			set { }
		}

		public void Emit() { }
		public void Emit(int count) { }
	}

	public class EllipsoidParticleEmitter : ParticleEmitter
	{
	}
}
