// Stand-in for Unity's UnityEngine.RectOffset (engine module): four edge sizes in pixels (layout padding).
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}
}
