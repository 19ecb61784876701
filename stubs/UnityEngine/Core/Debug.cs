// Stand-in for Unity's UnityEngine.Debug (engine module): log calls write to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// context is ignored here; Unity uses it to highlight the object.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogError(object message, Object context) { Write("[Error] ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("[Error] ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }

		static readonly object s_lock = new object();

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_lock) Console.Out.WriteLine(prefix + text);
		}
	}
}
