/*
 * Sets the current language to _Language when clicked or when ApplyLanguage is called, leaving it
 * unchanged if HasLanguage rejects it.
 */
using UnityEngine;

namespace I2.Loc
{
    [AddComponentMenu("I2/Localization/SetLanguage")]
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        void OnClick()
        {
            ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            if (LocalizationManager.HasLanguage(_Language, true, true))
            {
                LocalizationManager.CurrentLanguage = _Language;
            }
        }
    }
}
