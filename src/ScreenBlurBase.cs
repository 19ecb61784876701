using System.Collections;
using UnityEngine;

/// <summary>
/// Takes one blurred picture of what a camera shows: at the end of the first frame the camera is
/// drawn into a reduced texture, which the blur material then softens for a number of passes.
/// A subclass picks the camera (InitCamera) and uses the picture when it is ready (DoAtEnd); the
/// component then switches itself off.
/// </summary>
public class ScreenBlurBase : MonoBehaviour
{
	/// <summary>
	/// The screen size is divided by this for the picture; a smaller picture blurs more.
	/// </summary>
	[SerializeField]
	private int m_downsample = 4;

	[SerializeField]
	private int m_iterations = 3;

	[SerializeField]
	private Material m_blurMaterial;

	protected Camera sourceCamera;

	private RenderTexture m_blurredTexture;

	protected virtual void Start()
	{
		InitCamera();
		StartCoroutine(BlurAtEndOfFrame());
	}

	/// <summary>
	/// Sets sourceCamera; by default the main camera.
	/// </summary>
	protected virtual void InitCamera()
	{
		sourceCamera = Camera.main;
	}

	/// <summary>
	/// Runs once the blurred picture is ready.
	/// </summary>
	protected virtual void DoAtEnd()
	{
		enabled = false;
	}

	/// <summary>
	/// The blurred picture, or null before it is taken.
	/// </summary>
	public Texture GetBlurredTexture()
	{
		return m_blurredTexture;
	}

	private IEnumerator BlurAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();

		int width = Mathf.Max(1, Screen.width / Mathf.Max(1, m_downsample));
		int height = Mathf.Max(1, Screen.height / Mathf.Max(1, m_downsample));
		RenderTexture source = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);

		if (sourceCamera != null)
		{
			RenderTexture previousTarget = sourceCamera.targetTexture;
			sourceCamera.targetTexture = source;
			sourceCamera.Render();
			sourceCamera.targetTexture = previousTarget;
		}

		// Each pass blurs from one texture into the other; the last written one is the result.
		RenderTexture destination = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
		for (int i = 0; i < m_iterations; i++)
		{
			Graphics.Blit(source, destination, m_blurMaterial);
			RenderTexture swap = source;
			source = destination;
			destination = swap;
		}
		m_blurredTexture = source;

		DoAtEnd();
	}
}
