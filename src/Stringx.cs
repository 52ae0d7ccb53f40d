using UnityEngine;
using System.Text;

/// <summary>
/// String helpers.
/// </summary>
public static class Stringx
{
	/// <summary>
	/// Turns the escapes typed into inspector text into the characters they stand for: \n, \t, \"
	/// and \\. Other backslashes are kept. Example: "a\\nb" (typed a\nb) gives "a", newline, "b".
	/// </summary>
	public static string InterpretEscapeStrings(this string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			char c = s[i];
			if (c == '\\' && i + 1 < s.Length)
			{
				char n = s[i + 1];
				bool known = n == 'n' || n == 't' || n == '"' || n == '\\';
				if (known)
				{
					c = n == 'n' ? '\n' : n == 't' ? '\t' : n;
					++i;
				}
			}
			sb.Append(c);
		}
		return sb.ToString();
	}
}
