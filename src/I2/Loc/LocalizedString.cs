/*
 * Serializable term that converts implicitly to and from string; turning it into a string
 * translates the term and applies global parameters.
 */
using UnityEngine;

namespace I2.Loc
{
	[System.Serializable]
	public struct LocalizedString
	{
		public string mTerm;
		public bool mRTL_IgnoreArabicFix;
		public int mRTL_MaxLineLength;
		public bool mRTL_ConvertNumbers;

		public static implicit operator string (LocalizedString s)
		{
			return s.ToString();
		}
		public static implicit operator LocalizedString (string term)
		{
			return new LocalizedString(){ mTerm=term };
		}

		public override string ToString()
		{
			// The stored flags are negated before passing, so a default instance passes true for
			// both.
			string text = LocalizationManager.GetTermTranslation (mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
			LocalizationManager.ApplyLocalizationParams (ref text, null);
			return text;
		}
	}
}
