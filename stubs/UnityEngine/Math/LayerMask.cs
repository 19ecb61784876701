// Stand-in for Unity's UnityEngine.LayerMask (engine module): a bit mask of the 32 layers and the layer names.
// Only Unity's built-in layer names are known (the project's own names live in its settings, which are not here).
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		private static readonly string[] s_BuiltinNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// <summary>The name of a layer number; empty for a layer without a known name.</summary>
		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < s_BuiltinNames.Length) return s_BuiltinNames[layer];
			return "";
		}
	}
}
