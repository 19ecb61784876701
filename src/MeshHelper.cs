using UnityEngine;

/// <summary>
/// Shows or hides every renderer under a transform (itself included, inactive children too)
/// without deactivating the objects.
/// </summary>
public static class MeshHelper
{
	public static void HideMesh(Transform root)
	{
		SetRenderersEnabled(root, false);
	}

	public static void ShowMesh(Transform root)
	{
		SetRenderersEnabled(root, true);
	}

	private static void SetRenderersEnabled(Transform root, bool enabled)
	{
		if(root == null) {
			return;
		}
		foreach(Renderer r in root.GetComponentsInChildren<Renderer>(true)) {
			r.enabled = enabled;
		}
	}
}
