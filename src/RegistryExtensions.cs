/*
 * Adds string-key lookups to Registry that can ignore case, matching either the whole key or keys
 * that contain the search text, plus a debug dump of all pairs. The case-insensitive modes walk
 * every pair in the registry's enumeration order and stop at the first match, so their cost grows
 * with the count. Any other option falls through to the registry's own exact-key lookup. Contains
 * simply forwards to ContainsKey.
 */
using System.Collections.Generic;
using System.Text;

public static class RegistryExtensions {

	/// <summary>
	/// Useful for debugging.
	/// </summary>
	public static string ToStringDebug<T1, T2>(this Registry<T1, T2> instance) {
		StringBuilder builder = new StringBuilder();
		// Each pair becomes one line such as "a -> 1", with the key and value appended through
		// their string forms.
		IEnumerator<KeyValuePair<T1, T2>> it = instance.GetEnumerator();
		while(it.MoveNext()) {
			builder.Append(it.Current.Key);
			builder.Append(" -> ");
			builder.Append(it.Current.Value);
			builder.AppendLine();
		}
		it.Dispose();
		return builder.ToString();
	}

	public static bool Contains<T>(this Registry<string, T> instance, string key, StringRegistryOptions opt) {
		return instance.ContainsKey(key, opt);
	}

	public static bool ContainsKey<T>(this Registry<string, T> instance, string key, StringRegistryOptions opt) {
		if (opt == StringRegistryOptions.CaseInsesitiveContains) {
			bool retVal = false;
			IEnumerator<KeyValuePair<string, T>> it = instance.GetEnumerator();
			// MoveNext runs before the flag check, so the loop ends either on the pass after a
			// match or when the pairs run out.
			while (it.MoveNext() && !retVal) {
				retVal = it.Current.Key.ToLower().Contains(key.ToLower());
			}
			it.Dispose();
			return retVal;
		} else if (opt == StringRegistryOptions.CaseInsesitiveEqual) {
			bool retVal = false;
			IEnumerator<KeyValuePair<string, T>> it = instance.GetEnumerator();
			while (it.MoveNext() && !retVal) {
				retVal = it.Current.Key.ToLower() == key.ToLower();
			}
			it.Dispose();
			return retVal;
		} else {
			return instance.ContainsKey(key);
		}
	}

	public static T Get<T>(this Registry<string, T> instance, string key, StringRegistryOptions opt, T defaultVal = default(T)) {
		if (opt == StringRegistryOptions.CaseInsesitiveContains) {
			bool found = false;
			T retVal = defaultVal;
			IEnumerator<KeyValuePair<string, T>> it = instance.GetEnumerator();
			// When several keys match, the first one in enumeration order wins, because retVal is
			// taken on the matching pass before the loop stops.
			while (it.MoveNext() && !found) {
				found = it.Current.Key.ToLower().Contains(key.ToLower());
				retVal = it.Current.Value;
			}
			it.Dispose();
			return found ? retVal : defaultVal;
		} else if (opt == StringRegistryOptions.CaseInsesitiveEqual) {
			bool found = false;
			T retVal = defaultVal;
			IEnumerator<KeyValuePair<string, T>> it = instance.GetEnumerator();
			while (it.MoveNext() && !found) {
				found = it.Current.Key.ToLower() == key.ToLower();
				retVal = it.Current.Value;
			}
			it.Dispose();
			return found ? retVal : defaultVal;
		} else {
			return instance.Get(key, defaultVal);
		}
	}
}
