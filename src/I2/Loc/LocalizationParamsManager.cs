/*
 * Per-object store of named string parameters for this object's localized text. Lookups scan the
 * list for an exact name match and return null on a miss. Setting a value replaces the first match
 * or appends a new entry, and by default it then makes a sibling Localize component re-localize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
		[SerializeField]
		public List<ParamValue> _Params = new List<ParamValue>();

		public string GetParameterValue (string ParamName)
		{
			if (_Params!=null)
			{
				for (int i=0, imax=_Params.Count; i<imax; i++)
				{
					ParamValue param = _Params[i];
					if ( param.Name == ParamName )
						return _Params[i].Value;
				}
			}
			return null;
		}

		public void SetParameterValue(string ParamName, string ParamValue, bool localize=true)
		{
			bool found = false;
			for (int i=0, imax=_Params.Count; i<imax; i++)
			{
				if ( _Params[i].Name == ParamName )
				{
					// ParamValue is a struct, so the element is copied, changed and written back;
					// assigning _Params[i].Value directly would not compile.
					var val = _Params[i];
					val.Value = ParamValue;
					_Params[i] = val;
					found=true;
					break;
				}
			}
			
			if (!found)
				_Params.Add(new ParamValue(){ Name=ParamName, Value=ParamValue } );

			if (localize)
				OnLocalize();
		}



		public void OnLocalize ()
		{
			var localize = GetComponent<Localize>();
			if (localize != null)
				localize.OnLocalize(true);
		}

		[System.Serializable]
		public struct ParamValue
		{
			public string Name;
			public string Value;
		}

	}
}
