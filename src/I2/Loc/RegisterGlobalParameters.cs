/*
 * Base component that joins the global parameter manager list while enabled, re-localizing
 * everything when first added; it supplies no values unless a subclass overrides
 * GetParameterValue.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
		public virtual void OnEnable()
		{
			if(!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add(this);
				LocalizationManager.LocalizeAll(true);
			}
		}

        public virtual void OnDisable()
        {
			LocalizationManager.ParamManagers.Remove( this );
        }

        public virtual string GetParameterValue(string ParamName)
        {
            return null;
        }
    }
}
