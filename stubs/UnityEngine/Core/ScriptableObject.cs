// Stand-in for Unity's UnityEngine.ScriptableObject and UnityEngine.TextAsset (engine module): data assets.
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateQuiet(type);
			if (so != null) Wake(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		// Made without its Awake/OnEnable messages (Resources fills it first).
		internal static ScriptableObject CreateQuiet(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}

		internal static void Wake(ScriptableObject so)
		{
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		public byte[] bytes { get { return m_bytes; } }

		public override string ToString() { return text; }
	}
}
