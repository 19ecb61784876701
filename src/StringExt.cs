/*
 * String helpers for shortening text and comparing it without regard to case, plus thin wrappers
 * that forward each Format overload to string.Format with the same arguments.
 */
using System;

/// <summary>
/// String extension methods.
/// </summary>
public static class StringExt
{
   private const string THREEDOTS = "...";
   public static string Truncate(this string value, int maxLength)
   {
      // Null or empty input comes back unchanged; otherwise the first maxLength characters are
      // kept, so "abcdef" with 4 gives "abcd".
      if (string.IsNullOrEmpty(value)) return value;
      return value.Length <= maxLength ? value : value.Substring(0, maxLength);
   }

   public static string TruncateWithThreeDots(this string str, int maxSize)
   {
      // A string whose length equals maxSize is still cut, so "abcdef" with 6 gives "abc" plus the
      // three dots, and the result stays at maxSize characters.
      return str.Length >= maxSize ? str.Substring(0, maxSize - 3) + THREEDOTS : str;
   }

	/// <summary>
	/// Null and empty count as equal to each other, and either one differs from any non-empty
	/// string.
	/// </summary>
	public static bool EqualsIgnoreCase(this string str, string other) {
		if (string.IsNullOrEmpty(str) && string.IsNullOrEmpty(other)) {
			return true;
		}

		if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(other)) {
			return false;
		}

		return str.ToLower().Equals(other.ToLower());
	}

   
   // String Format wrappers into one-line -- solution required for AOT on iOS

   public static string Format(IFormatProvider provider, string format, params object[] args)
   {
      return string.Format(provider, format, args);
   }

   public static string Format(string format, object arg0)
   {
      return string.Format(format, arg0);
   }

   public static string Format(string format, object arg0, object arg1)
   {
      return string.Format(format, arg0, arg1);
   }

   public static string Format(string format, object arg0, object arg1, object arg2)
   {
      return string.Format(format, arg0, arg1, arg2);
   }

   public static string Format(string format, params object[] args)
   {
      return string.Format(format, args);
   }
}
