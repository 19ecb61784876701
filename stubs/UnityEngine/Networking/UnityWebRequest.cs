// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, UnityWebRequestAsyncOperation,
// DownloadHandler and DownloadHandlerAssetBundle (engine module): a stand-in for asset-bundle
// downloads. The URL is mapped to a file on this machine by UnityEngine.EngineHost.DownloadPath;
// when there is no such file the request ends as a network error ("Cannot connect to destination
// host"), as a download that could not be made. Requests finish on a later frame.
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		internal bool m_IsDone;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public byte[] data
		{
			get { return m_Data; }
		}

		public virtual void Dispose()
		{
		}

		/// <summary>Takes the downloaded file.</summary>
		internal virtual void Receive(string localPath, byte[] bytes)
		{
			m_Data = bytes;
			m_IsDone = true;
		}
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		private AssetBundle m_AssetBundle;

		public DownloadHandlerAssetBundle(string url, uint version, uint crc)
		{
		}

		public AssetBundle assetBundle
		{
			get { return m_AssetBundle; }
		}

		internal override void Receive(string localPath, byte[] bytes)
		{
			m_AssetBundle = AssetBundle.LoadFromFile(localPath);
			m_IsDone = true;
		}

		/// <summary>The bundle a finished request downloaded, or null.</summary>
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			if (www == null)
				return null;
			DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
			return handler != null ? handler.assetBundle : null;
		}
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";

		private UnityWebRequestAsyncOperation m_Operation;
		private bool m_Disposed;
		private int m_CacheVersion = -1;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }

		public string method { get; set; }

		public DownloadHandler downloadHandler { get; set; }

		public bool isNetworkError { get; private set; }

		public bool isHttpError
		{
			get { return responseCode >= 400; }
		}

		public string error { get; private set; }

		public long responseCode { get; private set; }

		public bool isDone
		{
			get { return m_Operation != null && m_Operation.isDone; }
		}

		/// <summary>A GET request for an asset bundle; version and CRC are kept but not checked.</summary>
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbGET);
			request.downloadHandler = new DownloadHandlerAssetBundle(uri, version, crc);
			request.m_CacheVersion = (int)version;
			return request;
		}

		/// <summary>Starts the request; it finishes on a later frame.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Disposed)
				throw new InvalidOperationException("UnityWebRequest has already been disposed");
			if (m_Operation != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its status cannot be changed");

			m_Operation = new UnityWebRequestAsyncOperation();
			m_Operation.webRequest = this;
			StandInFrameHook.Later(m_Operation, Complete);
			return m_Operation;
		}

		/// <summary>Runs on the next frame; the operation is marked done right after.</summary>
		private void Complete()
		{
			if (m_Disposed)
			{
				isNetworkError = true;
				error = "Request aborted";
				return;
			}

			string localPath = EngineHost.DownloadPath(url);
			if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
			{
				isNetworkError = true;
				error = "Cannot connect to destination host";
				responseCode = 0;
				return;
			}

			byte[] bytes = File.ReadAllBytes(localPath);
			responseCode = 200;
			if (downloadHandler != null)
				downloadHandler.Receive(localPath, bytes);
			if (m_CacheVersion >= 0)
				Caching.MarkCached(url, m_CacheVersion);
		}

		public void Dispose()
		{
			if (m_Disposed)
				return;
			m_Disposed = true;
			if (downloadHandler != null)
				downloadHandler.Dispose();
		}
	}
}
