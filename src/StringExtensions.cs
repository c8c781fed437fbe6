/*
 * Null-tolerant checks and small edits for strings, written as extension methods.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

public static class StringExtensions 
{
	[PureAttribute]
	public static string Truncate (this string value, int maxLength)
	{
		if (string.IsNullOrEmpty(value)) return value;
		return value.Length <= maxLength ? value : value.Substring(0, maxLength); 
	}

	[PureAttribute]
	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	[PureAttribute]
	public static bool IsNullOrWhitespace(this string value)
	{
		// Whitespace-only text counts as empty: a value of three spaces trims to an empty string
		// and gives true.
		if (value == null) return true;
		return value.Trim().IsNullOrEmpty();
	}

	[PureAttribute]
	public static bool HasValue(this string value)
	{
		return !value.IsNullOrEmpty();
	}

	[PureAttribute]
	public static bool Contains (this string value, char c)
	{
		return (value.IndexOf(c) != -1);
	}

	[PureAttribute]
	public static string RemoveWhitespace(this string input)
	{
		// Unlike the checks above, a null input throws here.
		return new string (input.ToCharArray ().Where(c=> !char.IsWhiteSpace(c)).ToArray());
	}

	[PureAttribute]
	public static string Capitalize(this string input)
	{
		if(input.HasValue())
		{
			return input[0].ToString().ToUpper() + input.Substring(1);
		}

		// Null and empty input both give an empty string.
		return string.Empty;
	}

	[PureAttribute]
	public static string Replace (this string s, string[] from, string to)
	{
		// Replacements run in array order, so a later entry can match text an earlier one
		// produced.
		foreach (var f in from) {
			s = s.Replace (f, to);
		}
		return s;
	}

}
