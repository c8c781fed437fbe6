// Stand-in for I2 Localization's LocalizationManager: terms per language, read from Assets/Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// Language name (as SystemLanguage names it, e.g. "English") -> term -> translation.
		static Dictionary<string, Dictionary<string, string>> languages;
		static string currentLanguage;
		static bool changeCultureInfo;

		public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

		public static event Action OnLocalizeEvent;

		static LocalizationManager()
		{
			Engine.Resetting += () => { languages = null; currentLanguage = null; changeCultureInfo = false; ParamManagers.Clear(); };
		}

		static Dictionary<string, Dictionary<string, string>> Languages
		{
			get
			{
				return languages ?? (languages = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(
					File.ReadAllText(Path.Combine(Engine.DataPath, "Resources", "I2Languages.json"))));
			}
		}

		// Starts as the device's language when the source has it, otherwise as the source's first language.
		public static string CurrentLanguage
		{
			get
			{
				if (currentLanguage == null)
				{
					string system = Application.systemLanguage.ToString();
					currentLanguage = Languages.ContainsKey(system) ? system : Languages.Keys.First();
				}
				return currentLanguage;
			}
			set
			{
				currentLanguage = value;
				if (changeCultureInfo)
					SetCultureInfo();
				LocalizeAll(false);
			}
		}

		public static bool HasLanguage(string Language, bool AllowDiscartingRegion, bool Initialize)
		{
			return Language != null && Languages.ContainsKey(Language);
		}

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			Translation = null;
			return Term != null && Languages[CurrentLanguage].TryGetValue(Term, out Translation);
		}

		// Null for a term the current language lacks. The source holds no right-to-left language, so the RTL options change nothing.
		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
		{
			string translation;
			TryGetTermTranslation(Term, out translation);
			return translation;
		}

		// Fills each {[NAME]} from the params managers on root, then the global ParamManagers; unknown names stay as they are.
		public static void ApplyLocalizationParams(ref string translation, GameObject root)
		{
			if (translation == null)
				return;
			IEnumerable<ILocalizationParamsManager> managers = (root ? root.GetComponents<ILocalizationParamsManager>() : new ILocalizationParamsManager[0]).Concat(ParamManagers);
			translation = Regex.Replace(translation, @"\{\[(.+?)\]\}",
				m => managers.Select(p => p.GetParameterValue(m.Groups[1].Value)).FirstOrDefault(v => v != null) ?? m.Value);
		}

		// Re-localises every active Localize component (Force: even those already in the current language) and raises OnLocalizeEvent.
		public static void LocalizeAll(bool Force)
		{
			foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
				localize.OnLocalize(Force);
			if (OnLocalizeEvent != null)
				OnLocalizeEvent();
		}

		// While on, the thread's culture (number and date formats) follows the current language.
		public static void EnableChangingCultureInfo(bool bEnable)
		{
			changeCultureInfo = bEnable;
			if (bEnable)
				SetCultureInfo();
		}

		static void SetCultureInfo()
		{
			CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == CurrentLanguage);
			if (culture != null)
				CultureInfo.CurrentCulture = culture;
		}
	}
}
