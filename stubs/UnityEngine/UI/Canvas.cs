// Stand-in for Unity's UnityEngine.Canvas and UnityEngine.RenderMode (UI module of the engine,
// declared here with the rest of the UI). A stand-in that keeps its render mode and sorting;
// nothing is drawn. Canvas.willRenderCanvases is raised once per frame in the LateUpdate phase
// (through a hidden helper component) and by ForceUpdateCanvases.
using System;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();

		private static WillRenderCanvases s_WillRenderCanvases;

		[SerializeField]
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

		public float scaleFactor { get; set; } = 1f;
		[SerializeField]
		private bool m_OverrideSorting;
		[SerializeField]
		private int m_SortingOrder;

		/// <summary>Raised before the canvases would be drawn: once a frame, and by ForceUpdateCanvases.</summary>
		public static event WillRenderCanvases willRenderCanvases
		{
			add
			{
				s_WillRenderCanvases += value;
				StandInFrameHook.Ensure();
			}
			remove
			{
				s_WillRenderCanvases -= value;
			}
		}

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public bool overrideSorting
		{
			get { return m_OverrideSorting; }
			set { m_OverrideSorting = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public static void ForceUpdateCanvases()
		{
			SendWillRenderCanvases();
		}

		internal static void SendWillRenderCanvases()
		{
			WillRenderCanvases handlers = s_WillRenderCanvases;
			if (handlers != null)
				handlers();
		}
	}

	/// <summary>Stand-in for Unity's UnityEngine.CanvasGroup: keeps its alpha (0..1) and raycast flag.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;
		[SerializeField]
		private bool m_BlocksRaycasts = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}
	}
}
