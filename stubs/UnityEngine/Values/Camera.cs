// Stand-in for Unity's UnityEngine.Camera (engine module): a camera that keeps its settings and does the real
// projection math (perspective or orthographic, Screen size, the camera's transform); it draws nothing.
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling = true;
		public RenderTexture targetTexture;

		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		private Shader m_ReplacementShader;
		private string m_ReplacementTag;

		/// <summary>The viewport rectangle, in fractions of the screen (each 0..1).</summary>
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x0 = Mathf.Clamp01(value.x), y0 = Mathf.Clamp01(value.y);
				float x1 = Mathf.Clamp01(value.xMax), y1 = Mathf.Clamp01(value.yMax);
				m_Rect = new Rect(x0, y0, x1 - x0, y1 - y0);
			}
		}

		/// <summary>The first enabled camera tagged "MainCamera" in the scene, else any enabled camera, else null.</summary>
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c == null || !c.isActiveAndEnabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (any == null) any = c;
				}
				return any;
			}
		}

		// Rendering is not done: these calls are accepted, the shader kept.
		public void Render() { }

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			m_ReplacementShader = shader;
			m_ReplacementTag = replacementTag;
		}

		private float PixelX { get { return m_Rect.x * TargetWidth; } }
		private float PixelY { get { return m_Rect.y * TargetHeight; } }
		private float PixelWidth { get { return m_Rect.width * TargetWidth; } }
		private float PixelHeight { get { return m_Rect.height * TargetHeight; } }
		private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		private float Aspect { get { return PixelHeight > 0f ? PixelWidth / PixelHeight : 1f; } }

		/// <summary>Camera space here: x right, y up, z forward along the view, in world units.</summary>
		private Vector3 WorldToLocal(Vector3 p)
		{
			return Quaternion.Inverse(transform.rotation) * (p - transform.position);
		}

		private Vector3 LocalToWorld(Vector3 p)
		{
			return transform.position + transform.rotation * p;
		}

		// Half size of the view at depth z (x: half width, y: half height).
		private Vector2 HalfExtent(float z)
		{
			float halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * Aspect, halfH);
		}

		/// <summary>Viewport point: x, y from 0 (bottom left) to 1 (top right) of the camera's rect; z the distance in front.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = WorldToLocal(position);
			Vector2 half = HalfExtent(local.z);
			float nx = half.x != 0f ? local.x / half.x : 0f;
			float ny = half.y != 0f ? local.y / half.y : 0f;
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		/// <summary>Screen point in pixels (bottom left is 0, 0); z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(PixelX + v.x * PixelWidth, PixelY + v.y * PixelHeight, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return LocalToWorld(local);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = PixelWidth != 0f ? (position.x - PixelX) / PixelWidth : 0f;
			float vy = PixelHeight != 0f ? (position.y - PixelY) / PixelHeight : 0f;
			return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
		}

		/// <summary>Camera space to world, with camera space looking down its -Z axis (the rendering convention).</summary>
		public Matrix4x4 cameraToWorldMatrix
		{
			get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); }
		}
	}
}
