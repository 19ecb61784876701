// Stand-in for Unity's UnityEngine.Screen, SleepTimeout and SystemInfo (engine module): a 1920x1080 screen (the game may set a lower resolution)
// at 326 dpi, and the facts of the machine the program runs on. It is a stand-in written from the game's calls,
// not the engine's code.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		private static int s_Width = 1920;
		private static int s_Height = 1080;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return 326f; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>The part of the screen free of notches and rounded corners: all of it.</summary>
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

		/// <summary>The size the game renders at from now on (kept; nothing is drawn).</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void Reset()
		{
			s_Width = 1920;
			s_Height = 1080;
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public enum OperatingSystemFamily
	{
		Other = 0,
		MacOSX = 1,
		Windows = 2,
		Linux = 3
	}

	public static class SystemInfo
	{
		private static string s_Id;

		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static OperatingSystemFamily operatingSystemFamily
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return OperatingSystemFamily.Linux;
				return OperatingSystemFamily.Other;
			}
		}

		/// <summary>A 40-digit hex id, the same every time on this machine (from its machine id, else its name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id == null)
				{
					string seed = null;
					try
					{
						if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim();
					}
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
					if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
					StringBuilder sb = new StringBuilder();
					foreach (byte b in hash) sb.Append(b.ToString("x2"));
					s_Id = sb.ToString();
				}
				return s_Id;
			}
		}
	}
}
