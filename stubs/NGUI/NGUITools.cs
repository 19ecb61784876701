// Stand-in for NGUI's NGUITools (Tasharen NGUI 3.x, global namespace): helpers for building and finding
// parts of the UI hierarchy. It is a stand-in written from the game's calls, not NGUI's code.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Clones prefab as a child of parent, placed at the parent's origin with no rotation and unit
	/// scale, on the parent's layer. A null parent leaves the clone at the root.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate((Object)prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first camera that draws the layer: the main camera if it does, else any other, else null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;

		Object[] cameras = Object.FindObjectsOfType(typeof(Camera));
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera cam = cameras[i] as Camera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

	/// <summary>The component T on go or the nearest of its parents, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Puts go and all its descendants on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}
}
