/*
 * Downloads asset bundles with UnityWebRequest, keeps the loaded ones in memory under a lowercase
 * name and loads assets from them either directly or in a coroutine. Every LoadAssetBundle
 * overload ends in the five-argument one, which starts one download per distinct URI and makes
 * later requests for the same URI wait for it. A bundle is stored under the lowercased last path
 * segment of its URI, and callers pass that same name, in any case, as the bundle ID when loading
 * assets. Results reach callers through the callbacks they pass in, and a download error is also
 * logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

public class AssetBundleManager : MonoBehaviour
{
    public Action InitializationSuccess;
    public Action InitializationFailed;

    /// <summary>
    /// Loaded bundles keyed by the name GetAssetBundleNameFromUri derives. For example, a URI
    /// ending in /bundles/Sample is stored under sample.
    /// </summary>
    protected Dictionary<string, AssetBundle> m_assetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Holds every URI ever passed to the full LoadAssetBundle and is never emptied. A URI whose
    /// download failed is not fetched again, so later requests for it report failure.
    /// </summary>
    protected HashSet<string> m_requestedAssetBundlesURI = new HashSet<string>();
    /// <summary>
    /// Holds the URIs whose download is still running. WaitForAssetBundleCoroutine polls this set
    /// each frame until the download coroutine removes the entry.
    /// </summary>
    private HashSet<string> m_pendingAssetBundlesURI = new HashSet<string>();

    public virtual void Initialize()
    {
        InitializationSuccess.InvokeSafe();
    }

    /// <summary>
    /// Returns null when no bundle is stored under the lowercased ID. The ID must match the last
    /// URI segment the bundle was downloaded from.
    /// </summary>
    public T LoadFromBundle<T>(string assetBundleID, string resourceName) where T : UnityEngine.Object
    {
        T resource = null;

        assetBundleID = assetBundleID.ToLower();

        // then get the asset bundle
        if (m_assetBundles.ContainsKey(assetBundleID))
        {
            AssetBundle bundle = m_assetBundles[assetBundleID];

            resource = bundle.LoadAsset<T>(resourceName);
        }

        return resource;
    }

    public UnityEngine.Object LoadFromBundle(string assetBundleID, string resourceName)
    {
        UnityEngine.Object resource = LoadFromBundle<UnityEngine.Object>(assetBundleID, resourceName);
        return resource;
    }

    public void LoadFromBundleAsync<T>(string assetBundleID, string resourceName, Action<T> onAssetLoaded) where T : UnityEngine.Object
    {
        StartCoroutine(LoadFromBundleCoroutine(assetBundleID, resourceName, onAssetLoaded));
    }

    /// <summary>
    /// Uses version 1 and a CRC of 0, which UnityWebRequest treats as skipping the CRC check.
    /// </summary>
    public void LoadAssetBundle(string assetBundleUri, Action onAssetBundleLoaded, Action onAssetBundleLoadFailed)
    {
        LoadAssetBundle(assetBundleUri, 1, 0, onAssetBundleLoaded, onAssetBundleLoadFailed);
    }

    public void LoadAssetBundle(string assetBundleUri, int version)
    {
        LoadAssetBundle(assetBundleUri, version, 0, null, null);
    }

    public void LoadAssetBundle(string assetBundleUri, int version, Action onAssetBundleLoaded, Action onAssetBundleLoadFailed)
    {
        LoadAssetBundle(assetBundleUri, version, 0, onAssetBundleLoaded, onAssetBundleLoadFailed);
    }

    public void LoadAssetBundle(string assetBundleUri, int version, int crc)
    {
        LoadAssetBundle(assetBundleUri, version, crc, null, null);
    }

    public void LoadAssetBundle(string assetBundleUri, int version, int crc, Action onAssetBundleLoaded, Action onAssetBundleLoadFailed)
    {
        // A repeated URI starts no download; its callbacks fire once the first request has
        // finished, according to whether a bundle is stored.
        if (m_requestedAssetBundlesURI.Contains(assetBundleUri) == false)
        {
            m_requestedAssetBundlesURI.Add(assetBundleUri);
            m_pendingAssetBundlesURI.Add(assetBundleUri);
            StartCoroutine(LoadAssetBundleCoroutine(assetBundleUri, version, crc, onAssetBundleLoaded, onAssetBundleLoadFailed));
        }
        else
        {
            StartCoroutine(WaitForAssetBundleCoroutine(assetBundleUri, onAssetBundleLoaded, onAssetBundleLoadFailed));
        }
    }

    private IEnumerator LoadFromBundleCoroutine<T>(string assetBundleID, string resourceName, Action<T> onAssetLoaded) where T : UnityEngine.Object
    {
        assetBundleID = assetBundleID.ToLower();

        // Check if the asset bundle is downloaded.
        if (m_assetBundles.ContainsKey(assetBundleID))
        {
            AssetBundle bundle = m_assetBundles[assetBundleID];
            AssetBundleRequest request = bundle.LoadAssetAsync<T>(resourceName);

            // Polls once per frame until the asynchronous load completes. A missing bundle instead
            // reports null straight away, without waiting a frame.
            while (!request.isDone)
            {
                yield return null;
            }

            onAssetLoaded.InvokeSafe((T)request.asset);
        }
        else
        {
            onAssetLoaded.InvokeSafe(null);
        }
    }

    private IEnumerator LoadAssetBundleCoroutine(string assetBundleUri, int version, int crc, Action onAssetBundleLoaded, Action onAssetBundleLoadFailed)
    {
        // Version and CRC are cast to uint, so a negative value wraps around; for example, -1
        // becomes 4294967295.
        using (UnityWebRequest uwr = UnityWebRequest.GetAssetBundle(assetBundleUri, (uint)version, (uint)crc))
        {
            yield return uwr.SendWebRequest();

            // The URI is removed before the result is checked, on both success and failure.
            // Waiting coroutines then resume and check m_assetBundles themselves.
            m_pendingAssetBundlesURI.Remove(assetBundleUri);

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError("assetBundle download error: " + uwr.error + " assetBundle uri " + assetBundleUri);

                onAssetBundleLoadFailed.InvokeSafe();
            }
            else
            {
                string uri = GetAssetBundleNameFromUri(assetBundleUri);

                AssetBundle bundle = null;

                // If another URI with the same last segment already stored a bundle, the content
                // is not extracted and the existing entry is kept. The success callback still
                // fires.
                if (!m_assetBundles.ContainsKey(uri))
                {
                    bundle = DownloadHandlerAssetBundle.GetContent(uwr);
                }

                if (bundle != null)
                {
                    m_assetBundles.Add(uri, bundle);
                }

                onAssetBundleLoaded.InvokeSafe();
            }
        }
    }

    private IEnumerator WaitForAssetBundleCoroutine(string assetBundleUri, Action onAssetBundleLoaded, Action onAssetBundleLoadFailed)
    {
        while (m_pendingAssetBundlesURI.Contains(assetBundleUri))
        {
            yield return null;
        }

        if (m_assetBundles.ContainsKey(GetAssetBundleNameFromUri(assetBundleUri)))
        {
            onAssetBundleLoaded.InvokeSafe();
        }
        else
        {
            onAssetBundleLoadFailed.InvokeSafe();
        }
    }

    /// <summary>
    /// Returns an empty string when the URI contains no slash, so all such URIs share one key.
    /// </summary>
    private string GetAssetBundleNameFromUri(string uri)
    {
        string result = string.Empty;

        int indexOfLastSlash = uri.LastIndexOf("/");

        if (indexOfLastSlash != -1)
        {
            result = uri.Substring(indexOfLastSlash + 1).ToLower();
        }

        return result;
    }
}
