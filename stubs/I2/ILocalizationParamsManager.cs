// Stand-in for I2 Localization's ILocalizationParamsManager: a source of values for {[PARAM]} in translations.
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}
