/*
 * Keeps a UI Dropdown's option labels in the current language. It subscribes to the global
 * localize event on Start and unsubscribes on destroy. It refreshes on enable and on each event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/Localize Dropdown")]
    public class LocalizeDropdown : MonoBehaviour
    {
        public List<string> _Terms = new List<string>();


        public void Start()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            // OnEnable runs before Start, so this guard also skips work until a language is set or
            // while the object is inactive.
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                return;

			if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
				return;

            UpdateLocalization();
        }

		public void UpdateLocalization( )
		{
			Dropdown dropdown = GetComponent<Dropdown>();
            if (dropdown == null)
                return;

            // Options are rebuilt from scratch, so option i always shows _Terms[i];
            // RefreshShownValue then updates the caption for the kept selection index.
            dropdown.options.Clear();
            foreach (string Term in _Terms)
            {
                string Translation = LocalizationManager.GetTermTranslation(Term);
                dropdown.options.Add(new Dropdown.OptionData(Translation));
            }
            dropdown.RefreshShownValue();
		}
    } 
}
