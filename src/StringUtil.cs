/*
 * Static helpers for text: removing color rich-text tags, splitting camel case, pretty-printing
 * JSON through LitJson, bumping the first number in a name or file name, ordering version strings,
 * and looking up I2 localization terms. The localization helpers fill {0}, {1} and so on by plain
 * string replacement after the term is fetched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using JetBrains.Annotations;
using Debug = UnityEngine.Debug;
using I2.Loc;


static class StringUtil 
{
    public enum UnicodeHandyChars
    {
        Del = 0x2207,
        CircleL = 0x24C1,
        CircleU = 0x24CA,
    }      


	[PureAttribute]
	public static string StripColorTags(string s)
	{
		// The lazy quantifiers pair each opening tag with the nearest closing tag, so
		// "<color=red>Hi</color> there" becomes "Hi there".
		string pattern = @"<color.*?>(.*?)</color>";
		s = Regex.Replace(s, pattern, "$1");
		
		return s;
	}

	[PureAttribute]
	public static string[] SplitCamelCase(string s)
	{
		// A space goes after a lowercase letter before an uppercase one, and after an uppercase
		// letter before an uppercase-lowercase pair: "parseHTMLText" becomes "parse HTML Text",
		// then splits into three words.
		s = Regex.Replace(s, @"([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ");
		
		string[] words = s.Split(" ".ToCharArray());
		
		return words;
	}

	public static string ColorTagEnd()
	{
		return "</color>";
	}


	[PureAttribute]
	public static string MakeJsonPretty(string jsonData)
	{
		StringBuilder stringBuilder = new StringBuilder();
		
		JsonReader reader = new JsonReader(jsonData);
		JsonData jsonObject = JsonMapper.ToObject(reader);
		
		JsonWriter writer = new JsonWriter(stringBuilder);
		writer.PrettyPrint = true;
		JsonMapper.ToJson(jsonObject, writer);
		
		jsonData = stringBuilder.ToString();
		
		return jsonData;
	}

	[PureAttribute]
	public static string JoinIfValue(string separator, string[] values)
	{
		List<string> valuesWithoutEmpty = values.ToList();
		// Drops null, empty and whitespace-only entries, so {"a", " ", "b"} joined with ", " gives
		// "a, b".
		valuesWithoutEmpty.RemoveAll(StringExtensions.IsNullOrWhitespace);
		return string.Join(separator, valuesWithoutEmpty.ToArray());
	}
    

	/// <summary>
	/// Returns the string with a number increment
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	public static bool IncrementNameWIP (string name, out string result)
	{
		result = name;

		// Only the first run of digits counts and its width is kept: "Level09Copy" splits to
		// "Level" and "Copy", 9 + 1 formats as "10", giving "Level10Copy"; "99" grows to "100",
		// and a run too large for an int makes Convert.ToInt32 throw.
		string nextNumber = Regex.Match (name, @"\d+").Value;
		if (nextNumber.Length > 0) {
			// Split at the first copy only, so a later copy of the digits stays in the tail.
			string[] splitByNum = name.Split(new string[]{nextNumber}, 2, StringSplitOptions.None);
			int number = Convert.ToInt32(nextNumber) + 1;

			string formatNum = number.ToString ("D" + nextNumber.Length);
			result = splitByNum[0] + formatNum + splitByNum[1];
			return true;
		}
		return false;
	}

	public static bool IncrementPathFileName(string path, out string result)
	{
		string filename = Path.GetFileName(path);
		string dir = Path.GetDirectoryName(path);
		bool incremented = IncrementNameWIP(filename, out filename);

		// For a bare file name the directory is empty rather than null, and Combine then gives
		// just the name.
		if (dir != null)
		{
			result = Path.Combine(dir, filename);
		}
		else
		{
			result = filename;
		}
		return incremented;
	}
	
	public static string RemoveGumph(string strToCheck, string strToRemove)
    {
		strToCheck = strToCheck.Trim();
		// Trimming again after the removal drops spaces left at the edges: " v1.2 beta " without
		// "beta" becomes "v1.2".
		strToCheck = strToCheck.Replace(strToRemove, string.Empty);
		strToCheck = strToCheck.Trim();
		return strToCheck;
    }

	[PureAttribute]
	public static List<string> CleanVersionList(List<string> versions)
	{
		// Strings are parsed as System.Version, so duplicates merge and sorting is numeric per
		// part: {"1.10", "1.2", "1.2"} gives {"1.2", "1.10"}; an unparsable string throws.
		var distinct = versions.Select(s => new Version(s)).Distinct().ToArray();
		Array.Sort(distinct);
		
		return distinct.Select(v => v.ToString()).ToList();
	}
	
	public static bool CompareInvarientIgnoreCase(this string s1, string s2)
	{
		return string.Equals(s1, s2, StringComparison.InvariantCultureIgnoreCase);
	}
	

	public static string TryGetLocalizedString(string possibleKey)
	{
		string Translation;
		// Falls back to the input itself, so text that is not a term key passes through unchanged.
		if (LocalizationManager.TryGetTermTranslation(possibleKey, out Translation)) {
			return Translation;
		}
		return possibleKey;
	}

	//used when we only have the term key but need to get the localized translation
	public static string GetLocalizedString(string key, params object[] paramVal)
	{
		string result = string.Empty;
		// An empty key gives an empty string without a lookup; each {i} in the translation is
		// replaced with paramVal[i].ToString(), so a null parameter throws.
		if (key != string.Empty) {
			result = ScriptLocalization.Get (key);
			for (int i = 0; i < paramVal.Length; i++) {
				string replaceKey = "{" + i + "}";
				result = result.Replace (replaceKey, paramVal [i].ToString ());
			}
		}

		return result;
	}

	public static string GetLocalizedStringLocalizeParam(string key, params object[] paramVal)
	{
		string result = string.Empty;
		
		if (key != string.Empty)
		{
			result = ScriptLocalization.Get(key);
			
			for(int i = 0; i < paramVal.Length; i++){
				string replaceKey = "{" + i + "}";
				// Each parameter is itself tried as a term key before it is inserted.
				result = result.Replace(replaceKey, TryGetLocalizedString(paramVal[i].ToString()));
			}
		}
		
		return result;
	}


	public static string ReplaceRegexLocalString(Match match)
	{
		// Braces and all whitespace are stripped, so a match of "{ MNU_Title }" looks up
		// "MNU_Title" with no parameters.
		string key = match.Value.Replace("{", string.Empty).Replace("}",string.Empty).RemoveWhitespace();
		return GetLocalizedString(key);
	}
}
