// Stand-in helper, not a Unity type: used by the UI and service stand-ins. Later() hands a
// callback to the engine stand-in's frame loop, which runs it at the start of the next frame
// (dropped by EngineHost.Reset). A hidden component (kept across scene loads, made when first
// needed) raises Canvas.willRenderCanvases once a frame, in the LateUpdate phase.
using System;

namespace UnityEngine
{
	internal sealed class StandInFrameHook : MonoBehaviour
	{
		private static StandInFrameHook s_Instance;

		/// <summary>Makes sure the hidden component exists (again, after the objects were destroyed).</summary>
		internal static void Ensure()
		{
			if (s_Instance != null)
				return;
			GameObject go = new GameObject("StandInFrameHook");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<StandInFrameHook>();
		}

		/// <summary>Runs the action on the next frame.</summary>
		internal static void Later(Action action)
		{
			if (action != null)
				EngineHost.FinishLater(null, action);
		}

		/// <summary>Runs the action on the next frame, then marks the operation done.</summary>
		internal static void Later(AsyncOperation operation, Action action)
		{
			EngineHost.FinishLater(operation, action);
		}

		private void LateUpdate()
		{
			Canvas.SendWillRenderCanvases();
		}
	}
}
