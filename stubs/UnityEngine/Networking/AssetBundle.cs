// Stand-in for Unity's UnityEngine.AssetBundle, AssetBundleRequest and Caching (engine module,
// declared here with the download stand-in). A stand-in: a bundle file found on this machine is
// not parsed; an asset asked of it is what Resources.Load gives for the asset's name (blank
// placeholders for art), so the game can run. Asynchronous loads finish on a later frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string name)
		{
			this.name = name;
		}

		/// <summary>The bundle in that file, or null (with an error logged) when there is no file.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return new AssetBundle(Path.GetFileName(path));
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		/// <summary>The asset of that name and type as Resources gives it, or null.</summary>
		public Object LoadAsset(string name, Type type)
		{
			if (name == null)
				throw new NullReferenceException("The input asset name cannot be null.");
			if (name.Length == 0)
				throw new ArgumentException("The input asset name cannot be empty.");
			if (type == null)
				throw new NullReferenceException("The input type cannot be null.");
			return Resources.Load(name, type);
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name)
		{
			return LoadAssetAsync(name, typeof(T));
		}

		/// <summary>Loads as LoadAsset does; the request finishes on a later frame.</summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			StandInFrameHook.Later(request, () => request.m_Asset = LoadAsset(name, type));
			return request;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		/// <summary>The loaded asset; null until the request is done or when there is none.</summary>
		public Object asset
		{
			get { return m_Asset; }
		}
	}

	/// <summary>
	/// Stand-in for Unity's UnityEngine.Caching: remembers, for this run, each asset-bundle URL and
	/// version that was downloaded.
	/// </summary>
	public static class Caching
	{
		private static readonly HashSet<string> s_Cached = new HashSet<string>();

		private static string Key(string url, int version)
		{
			return version + "|" + url;
		}

		internal static void MarkCached(string url, int version)
		{
			if (url != null)
				s_Cached.Add(Key(url, version));
		}

		public static bool IsVersionCached(string url, int version)
		{
			return url != null && s_Cached.Contains(Key(url, version));
		}
	}
}
