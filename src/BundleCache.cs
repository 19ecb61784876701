/*
 * Loads asset bundles from the persistent data folder and keeps each loaded bundle in a static
 * dictionary keyed by its file name, so a later request for the same name reuses the stored bundle
 * instead of reading the file again. LoadFromResourcesOrBundle loads from Resources by path and
 * name and logs when nothing is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class BundleCache
{
	/// <summary>
	/// Keyed by bundle file name and shared by all callers; both bundle methods check the key
	/// first, so they read a given name from disk at most once.
	/// </summary>
	protected static Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();

	public static AssetBundle LoasAssetBundle(string assetBundle){
		AssetBundle result;
		if (!assetBundles.ContainsKey (assetBundle)) {
			Debug.Log ("{0}/{1}".Format(Application.persistentDataPath, assetBundle));
			// The path is persistentDataPath and the bundle name joined by a slash, e.g. bundle
			// "planes" gives "<persistentDataPath>/planes".
			result = AssetBundle.LoadFromFile ("{0}/{1}".Format(Application.persistentDataPath, assetBundle));
			assetBundles.Add (assetBundle, result);
		} else {
			result = assetBundles [assetBundle];
		}
		return result;
	}

	public static Object LoadFromResourcesOrBundle(string path, string name, string assetBundle){
		Object result = Resources.Load ("{0}/{1}".Format (path, name));
		if (result == null)
			Debug.Log ("Loading Resources failed:" + "{0}/{1}".Format (path, name));
		return result;
	}

	public static AssetBundleRequest LoadFromBundleAsync(string path, string name, string assetBundle){
		AssetBundle result;
		if (!assetBundles.ContainsKey (assetBundle)) {
			// Unlike LoasAssetBundle, this checks that the file exists and returns null when it is
			// missing, so callers must handle a null request.
			if (File.Exists ("{0}/{1}".Format (Application.persistentDataPath, assetBundle))) {
				result = AssetBundle.LoadFromFile ("{0}/{1}".Format(Application.persistentDataPath, assetBundle));
				assetBundles.Add (assetBundle, result);
			} else {
				return null;
			}
		} else {
			result = assetBundles [assetBundle];
		}
		// Returns the asynchronous request for the asset with this name; the caller waits on it to
		// get the loaded object.
		return result.LoadAssetAsync (name);
	}
}
