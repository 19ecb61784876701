// Stand-in for Unity's lighting and render settings (engine module): Light, Projector, ReflectionProbe, WindZone,
// RenderSettings and QualitySettings keep their values; nothing is lit, projected or drawn.
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class Light : Behaviour
	{
	}

	public class Projector : Behaviour
	{
		public Material material;
		public float nearClipPlane = 0.1f;
		public float farClipPlane = 100f;
		public bool orthographic;
		public float orthographicSize = 10f;
		public int ignoreLayers;
	}

	public class ReflectionProbe : Behaviour
	{
		public int cullingMask = -1;

		// Rendering is not done: the request is accepted; returns a render id.
		public int RenderProbe() { return 0; }
	}

	public class WindZone : Component
	{
		public float windMain = 1f;
		public float windTurbulence = 1f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static float fogDensity = 0.01f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class QualitySettings
	{
		private static int s_Level;

		public static float shadowDistance = 150f;

		/// <summary>The index of the current quality level (0, the first, until one is set).</summary>
		public static int GetQualityLevel() { return s_Level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Math.Max(0, index); }
	}
}
