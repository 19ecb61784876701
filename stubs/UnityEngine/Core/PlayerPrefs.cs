// Stand-in for Unity's UnityEngine.PlayerPrefs (engine module): int, float and string values kept in a JSON
// file (playerprefs.json) under Application.persistentDataPath, written on every change and on Save.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static readonly object s_lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null) Load();
				return s_values;
			}
		}

		internal static void Load()
		{
			lock (s_lock)
			{
				s_values = new Dictionary<string, object>();
				string path = FilePath;
				if (!File.Exists(path)) return;
				try
				{
					foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(path)))
					{
						if (p.Value.Type == JTokenType.Integer) s_values[p.Key] = p.Value.Value<int>();
						else if (p.Value.Type == JTokenType.Float) s_values[p.Key] = p.Value.Value<float>();
						else s_values[p.Key] = p.Value.ToString();
					}
				}
				catch (Exception e)
				{
					Debug.LogError("PlayerPrefs: could not read " + path + ": " + e.Message);
				}
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				JObject o = new JObject();
				foreach (KeyValuePair<string, object> p in Values)
				{
					if (p.Value is int) o[p.Key] = (int)p.Value;
					else if (p.Value is float) o[p.Key] = new JValue((double)(float)p.Value);
					else o[p.Key] = (string)p.Value;
				}
				string path = FilePath;
				string tmp = path + ".tmp";
				File.WriteAllText(tmp, o.ToString());
				File.Move(tmp, path, true);
			}
		}

		/// <summary>
		/// Every change is written to the file at once. Unity keeps changes in memory and writes
		/// them on Save or when the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			lock (s_lock) Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			lock (s_lock)
				if (Values.TryGetValue(key, out v) && v is T) return (T)v;
			return defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			lock (s_lock) Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			lock (s_lock) Values.Clear();
			Save();
		}
	}
}
