/*
 * Wraps I2 Localization lookups. One method falls back to the raw text when no term matches. Two
 * others fetch a term and fill positional "{0}", "{1}" placeholders with arguments, one of them
 * localising each argument first.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Text.RegularExpressions;

public static class LocalisationUtil
{
    public static string TryGetLocalizedString(string possibleKey)
    {
        string translation;
        // A miss returns the input unchanged, so callers can pass either a term key or ready-made
        // text.
        if (LocalizationManager.TryGetTermTranslation(possibleKey, out translation))
        {
            return translation;
        }
        else
        {
            return possibleKey;
        }
    }

    public static string GetLocalizedString(string key, params object[] paramVal)
    {
        string returnString = string.Empty;
        // An empty key returns an empty string without a lookup.
        if (key != string.Empty) {
            returnString = I2.Loc.ScriptLocalization.Get(key);
            for (int i = 0; i < paramVal.Length; i++) {
                // Placeholders follow argument order. For example, with args ("Bob", 3), "{0} has
                // {1}" becomes "Bob has 3".
                string replace = "{" + i + "}";
                returnString = returnString.Replace (replace, paramVal [i].ToString ());
            }
        }
        return returnString;
    }

    public static string GetLocalizedStringLocalizeParam(string key, params object[] paramVal)
    {
        string returnString = string.Empty;
        if (key != string.Empty) {
            returnString = I2.Loc.ScriptLocalization.Get(key);
            for (int i = 0; i < paramVal.Length; i++) {
                string replace = "{" + i + "}";
                // Each argument is first tried as a term key, so key arguments are translated and
                // other arguments pass through.
                returnString = returnString.Replace (replace, TryGetLocalizedString(paramVal [i].ToString()));
            }
        }
        return returnString;
    }


    /// <summary>
    /// Usable as a Regex.Replace evaluator: a match like "{ key }" is localised as "key" with no
    /// parameters.
    /// </summary>
    public static string ReplaceRegexLocalString(Match match)
    {
        string key = match.Value.Replace("{",string.Empty).Replace("}",string.Empty).RemoveWhitespace();

        return GetLocalizedString(key);
    }
}
