// Stand-in for Unity's immediate-mode GUI and gizmos (engine module): GUI, GUIContent, GUISkin, GUIStyle,
// GUIStyleState, Gizmos. Nothing is drawn; the skin keeps its values. It is a stand-in written from the game's
// calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class GUIContent
	{
		public static GUIContent none = new GUIContent();

		public string text = "";
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI
	{
		private static GUISkin s_Skin;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null) s_Skin = new GUISkin();
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static void Box(Rect position, GUIContent content) { }
		public static void Label(Rect position, string text) { }

		/// <summary>Returns the text unchanged (there is no keyboard to edit it).</summary>
		public static string TextArea(Rect position, string text) { return text; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
