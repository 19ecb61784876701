using System;
using System.Collections.Generic;
using UnityEngine;

// Generic Asset Bundle Async Loader Data
public class AssetBundleAsyncLoaderData<T> : IEquatable<AssetBundleAsyncLoaderData<T>> where T : UnityEngine.Object
{
	public enum States
	{
		WAITING = 0,
		QUEUED,
		LOADING,
		LOADED,
		CANCELLED
	}

	private States m_state;			// Loading State
	private int m_id;				// Identifier used to access loaded object and avoid double loading
	private string m_assetBundlePath;
	private string m_assetName;
	private Action<T> m_onLoadCompleteCallback;
	private T m_loadedObject;

	public AssetBundleAsyncLoaderData(string i_assetBundlePath, string i_assetName, Action<T> i_onLoadCompleteCallback)
	{
		m_state = States.WAITING;
		// Identity comes only from the path and the name. Two requests for the same asset compare
		// equal whatever their callback or state.
		m_id = (i_assetBundlePath + i_assetName).GetHashCode();
		m_assetBundlePath = i_assetBundlePath;
		m_assetName = i_assetName;
		m_onLoadCompleteCallback = i_onLoadCompleteCallback;

	}

	public States state
	{
		get
		{
			return m_state;
		}
		set
		{
			m_state = value;
		}
	}

	public int id
	{
		get
		{
			return m_id;
		}
	}

	public string assetBundlePath
	{
		get
		{
			return m_assetBundlePath;
		}
		set
		{
			m_assetBundlePath = value;
		}
	}

	public string assetName
	{
		get
		{
			return m_assetName;
		}
		set
		{
			m_assetName = value;
		}
	}

	public Action<T> onLoadCompleteCallback
	{
		get 
		{
			return m_onLoadCompleteCallback;
		}
		set
		{
			m_onLoadCompleteCallback = value;
		}
	}

	public T loadedObject
	{
		get
		{
			return m_loadedObject;
		}
		set
		{
			m_loadedObject = value;
		}
	}

	#region EqualityOverride

	public bool Equals(AssetBundleAsyncLoaderData<T> other)
	{		
		if (other == null) return false;			
		return this.m_id == other.m_id;
	}

	// Standard override for Current Type
	public override bool Equals(System.Object obj)
	{			
		if (obj == null) return false;			
		AssetBundleAsyncLoaderData<T> objAsPart = obj as AssetBundleAsyncLoaderData<T>;			
		if (objAsPart == null) return false;
		else return Equals(objAsPart);
	}

	public override int GetHashCode()
	{
		return m_id.GetHashCode();
	}

	public static bool operator == (AssetBundleAsyncLoaderData<T> d1, AssetBundleAsyncLoaderData<T> d2)
	{
		// Casting to object keeps the null checks from recursing into this operator.
		if ((object)d1 == null || (object)d2 == null)
		return object.Equals(d1, d2);

		return d1.Equals(d2);
	}
	
	
	public static bool operator != (AssetBundleAsyncLoaderData<T> d1, AssetBundleAsyncLoaderData<T> d2)
	{
		if ((object)d1 == null || (object)d2 == null)
			return !object.Equals (d1, d2);
		
		return !(d1.Equals (d2));
	}
	#endregion
}

// Generic Asset Bundle Async Loader : set as public base class for all Asset Bundle specific Loaders
public class AssetBundleAsyncLoader<T> where T : UnityEngine.Object
{
	/// <summary>
	/// Loads one asset at a time. Finished loads go into a list that is evicted from the front once
	/// it exceeds the cache size.
	/// </summary>
	private AssetBundleManager m_assetBundleManager;
	private int m_cacheSize;
	private List<AssetBundleAsyncLoaderData<T>> m_pendingLoadingDatas;
	private AssetBundleAsyncLoaderData<T> m_currentLoadingData;
	private List<AssetBundleAsyncLoaderData<T>> m_loadedDatas;

	public AssetBundleAsyncLoader(AssetBundleManager i_assetBundleManager, int i_cacheSize)
	{
		m_assetBundleManager = i_assetBundleManager;
		m_cacheSize = i_cacheSize;
		m_pendingLoadingDatas = new List<AssetBundleAsyncLoaderData<T>>();
		m_currentLoadingData = null;
		m_loadedDatas = new List<AssetBundleAsyncLoaderData<T>>();
	}

	public void PrepareAssetBundle(string assetBundlePath)
	{
		m_assetBundleManager.LoadAssetBundle(assetBundlePath, null, null);
	}

	public void Load(List<AssetBundleAsyncLoaderData<T>> newLoadingDatas)
	{
		if (m_currentLoadingData != null)
		{
			// Kill current loading

			// Set current state cancelled, no matter what happen next the loaded object is going to be destroyed
			m_currentLoadingData.state = AssetBundleAsyncLoaderData<T>.States.CANCELLED;

			// Check if current loading data is one of the new loading data, if the case remove it from new loadings so it won't be reloaded (load from cache)
			// And change the newState to LOADING, since it's what actual state is
			for (int i = 0; i < newLoadingDatas.Count; ++i)
			{
				if (m_currentLoadingData == newLoadingDatas[i])
				{
					// The running load continues with the new callback. Setting LOADING again
					// undoes the cancel, so OnLoadComplete still delivers it.
					m_currentLoadingData.onLoadCompleteCallback = newLoadingDatas[i].onLoadCompleteCallback;
					newLoadingDatas.RemoveAt(i);
					m_currentLoadingData.state = AssetBundleAsyncLoaderData<T>.States.LOADING;
					break;
				}
			}
		}

		// Check if some loaded datas are new loading datas
		List<AssetBundleAsyncLoaderData<T>> loadedNewLoadingDatas = new List<AssetBundleAsyncLoaderData<T>>();
		for (int i = 0; i < newLoadingDatas.Count; ++i)
		{
			AssetBundleAsyncLoaderData<T> newLoadingData = newLoadingDatas[i];
			// Cache hits are delivered synchronously, inside Load.
			AssetBundleAsyncLoaderData<T> loadedData = m_loadedDatas.Find((ld) => {return ld == newLoadingData;});
			if (loadedData != null)
			{
				loadedData.onLoadCompleteCallback = newLoadingData.onLoadCompleteCallback;
				loadedData.onLoadCompleteCallback(loadedData.loadedObject);
				// Re-added at the end, so assets requested again are evicted last.
				loadedNewLoadingDatas.Add(loadedData);
				m_loadedDatas.Remove(loadedData);
				newLoadingDatas.RemoveAt(i);
				// Step back because RemoveAt shifted the remaining items.
				--i;
			}				
		}

		// Update loaded cache
		m_loadedDatas.AddRange(loadedNewLoadingDatas);

		// Clear remaining pending ones and start new loadings
		m_pendingLoadingDatas = newLoadingDatas;
		// Requests from earlier calls that are absent here are dropped. The caller's list becomes
		// the pending list and is consumed in place.
		ScheduleNextPendingLoadingData();
	}
	
	private void ScheduleNextPendingLoadingData()
	{
		if (m_currentLoadingData == null && m_pendingLoadingDatas.Count > 0)
		{
			// Start Loading
			m_currentLoadingData = m_pendingLoadingDatas[0];
			m_assetBundleManager.LoadFromBundleAsync<T>(m_currentLoadingData.assetBundlePath, m_currentLoadingData.assetName, OnLoadComplete);
			m_currentLoadingData.state = AssetBundleAsyncLoaderData<T>.States.LOADING;
			m_pendingLoadingDatas.RemoveAt(0);
		}
	}

	private void OnLoadComplete(UnityEngine.Object loadedObject)
	{
		// Any object left from an earlier load of this entry is unloaded once the new one is
		// stored.
		UnityEngine.Object prevUnused = m_currentLoadingData.loadedObject;
		m_currentLoadingData.loadedObject = loadedObject as T;
		bool wasCancelled = m_currentLoadingData.state == AssetBundleAsyncLoaderData<T>.States.CANCELLED;
		// Cancelled loads never invoke their callback.
		if (!wasCancelled)
			m_currentLoadingData.onLoadCompleteCallback(m_currentLoadingData.loadedObject);

		m_currentLoadingData.state = AssetBundleAsyncLoaderData<T>.States.LOADED;
		if (!wasCancelled)
		{
			// Add current loaded data to cache
			m_loadedDatas.Add(m_currentLoadingData);	
		}
		else
		{
			// Just put it at lower priority considering this is Resource Garbage and will be soon destroyed
			m_loadedDatas.Insert(0, m_currentLoadingData);
		}
		m_currentLoadingData = null;

		// A cache size of 0 evicts every result, including cancelled ones.
		while (m_loadedDatas.Count > m_cacheSize)
		{
			m_loadedDatas.RemoveAt(0);
		}

		Resources.UnloadAsset(prevUnused);

		ScheduleNextPendingLoadingData();
	}
}
