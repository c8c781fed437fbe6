/*
 * Writes the string entry named by sourceField into a TextMeshPro text, localised when the entry
 * asks for it. It also colours the text from styleSourceField. Update reapplies both the text and
 * the colour only for Updatable entries, so a colour change on text that is not updatable shows
 * only after a refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMeshProDataField : SelvaVik_DataField
{
    public string styleSourceField;

    public override void OnAwake(DynamicDataSource source, GameObject obj = null)
    {
        SetSource(source);
        SetStyle(source);
    }

    public override void OnRefresh(DynamicDataSource source)
    {
        SetSource(source);
        SetStyle(source);
    }

    public override void OnUpdate(DynamicDataSource source)
    {
        StringDataSourceType sType = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
        if (sType != null && sType.Updatable) {
            SetSource(source);
            SetStyle(source);
        }
    }

    public override void OnValidateSource(DynamicDataSource source)
    {
        StringDataSourceType stringSource = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
        object colourSource = source.GetData<Color>(styleSourceField);
    }

    private void SetSource(DynamicDataSource source)
    {
        // ReadyToDisplay becomes true only after a matching string entry has been written. A
        // missing key leaves it false.
        ReadyToDisplay = false;
        var myText = GetComponent<TMPro.TextMeshProUGUI>();
        StringDataSourceType stringSource = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
        if (stringSource != null) {
            var dataStr = stringSource.Value as string;
            if (stringSource.Localise) {
                dataStr = StringUtil.GetLocalizedString(dataStr);
            }
            myText.text = dataStr;
            ReadyToDisplay = true;
        }
    }

    private void SetStyle(DynamicDataSource source)
    {
        if (!string.IsNullOrEmpty(styleSourceField)) {
            var myText = GetComponent<TMPro.TextMeshProUGUI>();
            // A missing colour key still returns a boxed Color.white from GetColourData, after an
            // error is logged, so the text turns white rather than keeping its colour.
            var uiStyle = source.GetData<Color>(styleSourceField);
            if (uiStyle != null) {
                try
                {
                    Color uiCol = (Color)uiStyle;
                    myText.color = uiCol;
                }
                catch
                {
                    Debug.LogError(__FUNCTION_._ + " " + uiStyle + " could not be converted to Color.");
                }
            }
        }
    }
}
