// Stand-in for I2 Localization's Localize component: shows its term, in the current language, in its Text or TextMeshProUGUI.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string mTerm;

		string localizedLanguage;

		void OnEnable()
		{
			OnLocalize();
		}

		// Force: localise again even when already shown in the current language (e.g. after a param changed).
		public void OnLocalize(bool Force = false)
		{
			if (!Force && localizedLanguage == LocalizationManager.CurrentLanguage)
				return;
			string translation = LocalizationManager.GetTermTranslation(mTerm);
			if (translation == null)
				return;
			LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
			localizedLanguage = LocalizationManager.CurrentLanguage;
			Text text = GetComponent<Text>();
			if (text)
				text.text = translation;
			TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
			if (tmp)
				tmp.text = translation;
		}
	}
}
