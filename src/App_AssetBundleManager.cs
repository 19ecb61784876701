using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Loads the content bundles for the airports the player owns and raises InitializationSuccess once
/// every load started in Initialize has called back.
/// </summary>
public class App_AssetBundleManager : AssetBundleManager
{
    /// <summary>
    /// Number of loads started in Initialize that have not called back yet; success is raised when
    /// it drops back to zero.
    /// </summary>
    private int m_assetBundleInLoadingCount = 0;
    private List<AssetBundlesData> m_assetBundlesData;

    public void Initialize(List<AssetBundlesData> data, List<RW_Airport> neededAirports)
    {
        m_assetBundleInLoadingCount = 0;

        m_assetBundlesData = data;

        // Select asset bundles that should be cached based on the current loaded airports by the player.
        List<AssetBundlesData> assetBundlesToCache = new List<AssetBundlesData>();
        for (int i = 0; i < m_assetBundlesData.Count; i++)
        {
            if (neededAirports.Find(a => StringExt.EqualsIgnoreCase(a.Ident, m_assetBundlesData[i].ID)) != null)
            {
                assetBundlesToCache.Add(m_assetBundlesData[i]);
            }
        }

        // We want to only preload one asset bundle at a time. Set this flag when true indicates only one bundle should be preloaded.
        bool loadedTheFirstNotCachedBundle = false;

        // The loop stops after the first uncached bundle, so at most one download starts per
        // Initialize, in list order.
        for (int i = 0; i < assetBundlesToCache.Count && !loadedTheFirstNotCachedBundle; i++)
        {
            AssetBundlesData assetBundleData = assetBundlesToCache[i];
            string assetBundleUrl = assetBundleData.GetURL;

            bool needToDownloadAndCache = !IsAssetBundleChached(assetBundleUrl, assetBundleData.Version);

            if (needToDownloadAndCache)
            {
                RConsole.Log(assetBundleUrl + " not cached, download and load it", DebugTags.DEBUG_ASSET_BUNDLES);
                m_assetBundleInLoadingCount++;
                // The same handler serves success and failure, so a failed download still counts
                // down and does not stall initialization.
                LoadAssetBundle(assetBundleUrl, assetBundleData.Version, OnAssetBundleLoaded, OnAssetBundleLoaded);
                loadedTheFirstNotCachedBundle = true;
            }
        }

        // load already cached bundles
        for (int i = 0; i < assetBundlesToCache.Count; i++)
        {
            AssetBundlesData assetBundleData = assetBundlesToCache[i];
            string assetBundleUrl = assetBundleData.GetURL;

            bool cached = IsAssetBundleChached(assetBundleUrl, assetBundleData.Version);

            if (cached)
            {
                RConsole.Log(assetBundleUrl + " cached, load it", DebugTags.DEBUG_ASSET_BUNDLES);
                m_assetBundleInLoadingCount++;
                // A URI that was already requested makes the base class call back once the first
                // request has finished (at once if it has), which keeps the counter balanced.
                LoadAssetBundle(assetBundleUrl, assetBundleData.Version, OnAssetBundleLoaded, OnAssetBundleLoaded);
            }
        }

        // Removing first keeps repeated Initialize calls from registering the handler more than
        // once.
        PlayerData.AirportsUpdated -= OnAirportUpdated;
        PlayerData.AirportsUpdated += OnAirportUpdated;

        // Nothing to load, so success is raised here because no callback will raise it.
        if (m_assetBundleInLoadingCount == 0)
        {
            InitializationSuccess.InvokeSafe();
        }
    }

    /// <summary>
    /// Loads the updated airport's bundle and the one after it in data order; an airport with no
    /// matching entry is ignored.
    /// </summary>
    private void OnAirportUpdated(RW_Airport airport)
    {
        // Get the index of the item.
        int dataIndex = m_assetBundlesData.FindIndex(abd => abd.ID.EqualsIgnoreCase(airport.Ident));

        // Cache the asset bundle for the new airport.
        if (dataIndex >= 0 && dataIndex < m_assetBundlesData.Count)
        {
            // The asset bundle of the new airport.
            AssetBundlesData assetBundle = m_assetBundlesData.GetAt(dataIndex);

            if (assetBundle != null && !IsAssetBundleChached(assetBundle.GetURL, assetBundle.Version))
            {
                string assetBundleUrl = assetBundle.GetURL;
                // Null callbacks keep these background loads out of the initialization counter.
                LoadAssetBundle(assetBundleUrl, assetBundle.Version, null, null);

            }

            // Also preload the asset bundle that follows the new airport's bundle in the list.
            int nextDataIndex = dataIndex + 1;

            if (nextDataIndex < m_assetBundlesData.Count)
            {
                assetBundle = m_assetBundlesData.GetAt(nextDataIndex);

                if (assetBundle != null && !IsAssetBundleChached(assetBundle.GetURL, assetBundle.Version))
                {
                    string assetBundleUrl = assetBundle.GetURL;
                    LoadAssetBundle(assetBundleUrl, assetBundle.Version, null, null);
                }
            }
        }
    }

    private void OnAssetBundleLoaded()
    {
        // The <= check still raises success if extra callbacks push the count below zero.
        m_assetBundleInLoadingCount--;

        if (m_assetBundleInLoadingCount <= 0)
        {
            InitializationSuccess.InvokeSafe();
        }
    }

    /// <summary>
    /// The cache is keyed by URL and version, so a higher version counts as not cached and
    /// downloads again.
    /// </summary>
    private static bool IsAssetBundleChached(string assetBundleURL, int version)
    {
        return Caching.IsVersionCached(assetBundleURL, version);
    }
}
