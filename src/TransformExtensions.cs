/*
 * Builds a text outline of a transform and all its descendants, one name per line, by recursing
 * depth-first and indenting each name with one tab per level below the starting transform.
 */
using UnityEngine;

public static class TransformExtensions {

	public static string GetHierarchy(this Transform transform) {
		return GetHierarchy(transform, 0);
	}

	static string GetHierarchy(Transform transform, int level) {
		
		string tabs = string.Empty;
		
		for (int i = 0; i < level; ++i) {
			tabs += "\t";
		}
		
		string hierarchy = StringExt.Format("{0}{1}\n", tabs, transform.name);
		
		for (int i = 0; i < transform.childCount; ++i) {
			hierarchy += GetHierarchy(transform.GetChild(i), level + 1);
		}
		
		return hierarchy;
	}

}
