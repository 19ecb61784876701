// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and TrailRenderer (engine module): they keep their
// materials and settings and draw nothing. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_SharedMaterials;
		private Material[] m_Materials;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The materials shared with other renderers; a blank material when none was given.</summary>
		public Material[] sharedMaterials
		{
			get
			{
				if (m_SharedMaterials == null) m_SharedMaterials = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
				return (Material[])m_SharedMaterials.Clone();
			}
			set
			{
				m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
				m_Materials = null;
			}
		}

		public Material sharedMaterial
		{
			get
			{
				Material[] shared = sharedMaterials;
				return shared.Length > 0 ? shared[0] : null;
			}
			set { sharedMaterials = new Material[] { value }; }
		}

		/// <summary>This renderer's own copies of its materials, made on first use, as Unity does.</summary>
		public Material[] materials
		{
			get
			{
				if (m_Materials == null)
				{
					Material[] shared = sharedMaterials;
					m_Materials = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
						m_Materials[i] = shared[i] != null ? new Material(shared[i]) : null;
					m_SharedMaterials = (Material[])m_Materials.Clone();
				}
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_SharedMaterials = (Material[])m_Materials.Clone();
			}
		}

		public Material material
		{
			get
			{
				Material[] own = materials;
				return own.Length > 0 ? own[0] : null;
			}
			set { materials = new Material[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1f;
		public float endWidth = 1f;
	}
}
