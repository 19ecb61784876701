// Stand-in for Unity's UnityEngine.TextMesh and FontStyle (engine module): 3D text that keeps its text and colour
// and draws nothing. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public sealed class TextMesh : Component
	{
		public string text = "Hello World";
		public Color color = Color.white;
	}
}
