using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Auto change culture info so that it will lead to decimal separator changing in accordance to the current language.
    /// </summary>
    public class AutoChangeCultureInfo : MonoBehaviour
    {
        public void Start()
        {
            // Turned on once at Start. Nothing in this component turns it off.
            LocalizationManager.EnableChangingCultureInfo(true);
        }
    }
}
