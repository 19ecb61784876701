// Stand-in for Unity's UnityEngine.Material and Shader (engine module): a material keeps its shader, colour,
// textures and named properties; Shader keeps global values and keywords. Nothing is drawn.
// It is a stand-in written from the game's calls, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		private static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();
		private static readonly Dictionary<string, Matrix4x4> s_GlobalMatrices = new Dictionary<string, Matrix4x4>();
		private static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

		/// <summary>A shader of that name (shaders are not compiled here, so any name is found).</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}

		/// <summary>A number that stands for the property name; the same name always gives the same number.</summary>
		public static int PropertyToID(string name)
		{
			lock (s_PropertyIds)
			{
				int id;
				if (!s_PropertyIds.TryGetValue(name, out id))
				{
					id = s_PropertyIds.Count + 1;
					s_PropertyIds[name] = id;
				}
				return id;
			}
		}

		internal static string IdToName(int id)
		{
			lock (s_PropertyIds)
			{
				foreach (KeyValuePair<string, int> pair in s_PropertyIds)
					if (pair.Value == id) return pair.Key;
			}
			return "#" + id;
		}

		public static void SetGlobalFloat(string name, float value) { s_GlobalFloats[name] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_GlobalMatrices[name] = value; }
		public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();

		public Shader shader;

		// For placeholders made by the engine stand-in (Resources.Load of a material).
		private Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of 'source' with its shader and property values.</summary>
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			shader = source.shader;
			foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_TextureScales) m_TextureScales[p.Key] = p.Value;
		}

		/// <summary>The main colour ("_Color"); white until set.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>The main texture ("_MainTex").</summary>
		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
		public float GetFloat(string name)
		{
			float v;
			return m_Floats.TryGetValue(name, out v) ? v : 0f;
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
		public Color GetColor(string name)
		{
			Color c;
			return m_Colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdToName(nameID), value); }
		public Texture GetTexture(string name)
		{
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}

		public void SetTextureScale(string name, Vector2 value) { m_TextureScales[name] = value; }
	}
}
