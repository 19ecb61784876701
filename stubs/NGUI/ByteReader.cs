// Stand-in for NGUI's ByteReader (Tasharen NGUI 3.x, global namespace): reads UTF-8 text given as bytes.
// It is a stand-in written from the game's calls, not NGUI's code. The game's Localization uses it to read
// "key = value" lines into a dictionary.
using System;
using System.Collections.Generic;
using System.Text;

public class ByteReader
{
	private readonly string[] m_lines;
	private int m_next;

	/// <summary>Takes the text's bytes (UTF-8, a leading byte-order mark is skipped). Null means no text.</summary>
	public ByteReader(byte[] bytes)
	{
		if (bytes == null || bytes.Length == 0)
		{
			m_lines = new string[0];
			return;
		}
		int start = (bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF) ? 3 : 0;
		string text = Encoding.UTF8.GetString(bytes, start, bytes.Length - start);
		m_lines = text.Split('\n');
	}

	/// <summary>The next line without its line ending, or null at the end.</summary>
	private string ReadLine()
	{
		if (m_next >= m_lines.Length) return null;
		return m_lines[m_next++].TrimEnd('\r');
	}

	/// <summary>
	/// Reads the remaining lines as "key = value": both sides trimmed, a written "\n" in a value becomes a
	/// line break, and a later line with the same key wins. Blank lines, lines starting with "//" and
	/// lines with no '=' or an empty key are skipped. Keys are kept as written.
	/// </summary>
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		string line;
		while ((line = ReadLine()) != null)
		{
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("//", StringComparison.Ordinal)) continue;

			int eq = trimmed.IndexOf('=');
			if (eq <= 0) continue;

			string key = trimmed.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			string value = trimmed.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = value;
		}
		return dict;
	}
}
