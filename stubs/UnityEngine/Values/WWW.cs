// Stand-in for Unity's UnityEngine.WWW (engine module): a download. The URL is mapped to a file on this machine
// by EngineHost.DownloadPath (the download folder the README names); the file is read when the request is made,
// so the request is done at once. With no download folder, or no such file, the request fails with an error, as a
// request to an unreachable host does. It is a stand-in written from the game's calls, not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly string m_Url;
		private readonly byte[] m_Bytes;
		private readonly string m_Error;
		private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		private Texture2D m_Texture;

		public WWW(string url)
		{
			m_Url = url;
			string path = null;
			try
			{
				path = EngineHost.DownloadPath(url);
			}
			catch (ArgumentException) { }
			if (path != null && File.Exists(path))
			{
				try
				{
					m_Bytes = File.ReadAllBytes(path);
					m_Headers["STATUS"] = "HTTP/1.1 200 OK";
					m_Headers["CONTENT-LENGTH"] = m_Bytes.Length.ToString();
				}
				catch (IOException e)
				{
					m_Error = e.Message;
				}
				catch (UnauthorizedAccessException e)
				{
					m_Error = e.Message;
				}
			}
			else
			{
				m_Error = "Could not resolve host: " + HostOf(url);
			}
		}

		public string url { get { return m_Url; } }

		/// <summary>Null when the download succeeded, else what went wrong.</summary>
		public string error { get { return m_Error; } }

		public bool isDone { get { return true; } }

		public float progress { get { return 1f; } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>The downloaded data; empty when the download failed.</summary>
		public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }

		/// <summary>The downloaded data as UTF-8 text (a leading byte-order mark dropped); empty when the download failed.</summary>
		public string text
		{
			get
			{
				if (m_Bytes == null) return "";
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		/// <summary>Response headers, upper-case names; empty when the download failed.</summary>
		public Dictionary<string, string> responseHeaders { get { return m_Headers; } }

		/// <summary>The downloaded image as a texture (its size read from the image, see Texture2D.LoadImage).</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					if (m_Bytes != null) m_Texture.LoadImage(m_Bytes);
				}
				return m_Texture;
			}
		}

		public void Dispose() { }

		/// <summary>Escapes a string for a URL (spaces become '+').</summary>
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			return WebUtility.UrlEncode(s);
		}

		private static string HostOf(string url)
		{
			Uri uri;
			if (url != null && Uri.TryCreate(url, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host)) return uri.Host;
			return url ?? "";
		}
	}
}
