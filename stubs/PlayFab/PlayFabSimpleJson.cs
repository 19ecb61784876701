// Stand-in for the PlayFab SDK's bundled JSON tool, PlayFab.Json.PlayFabSimpleJson (game backend
// SDK): the game uses it as its general JSON reader and writer. The work is handed to
// Newtonsoft.Json. Stand-in, not the vendor's code.
using Newtonsoft.Json;

namespace PlayFab.Json
{
	/// <summary>Accepted for the overload the game calls with null; the stand-in has one way to read.</summary>
	public interface IJsonSerializerStrategy
	{
	}

	public static class PlayFabSimpleJson
	{
		// Strings stay strings when read into object (no date guessing), so a value read into a
		// Dictionary<string, object> gives back its text; nested objects and arrays give back their
		// JSON text through ToString().
		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		public static string SerializeObject(object json)
		{
			return JsonConvert.SerializeObject(json, Formatting.None, s_settings);
		}

		public static T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, s_settings);
		}

		public static T DeserializeObject<T>(string json, IJsonSerializerStrategy jsonSerializerStrategy)
		{
			return DeserializeObject<T>(json);
		}
	}
}
