/*
 * Writes the string entry named by sourceField into a Text component, passing it through
 * StringUtil.GetLocalizedString when the entry's Localise flag is set. Awake and refresh always
 * rewrite the text, while update rewrites it only for entries flagged Updatable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDataField : SelvaVik_DataField
{
    public override void OnAwake(DynamicDataSource source, GameObject obj = null)
    {
        SetSource(source);
    }

    public override void OnRefresh(DynamicDataSource source)
    {
        SetSource(source);
    }

    public override void OnUpdate(DynamicDataSource source)
    {
        StringDataSourceType sType = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
        if (sType != null && sType.Updatable) {
            SetSource(source);
        }
    }

    public override void OnValidateSource(DynamicDataSource source)
    {
        StringDataSourceType stringSource = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
    }

    private void SetSource(DynamicDataSource source)
    {
        Text myText = GetComponent<Text>();
        StringDataSourceType stringSource = source.GetDataSourceType<string>(sourceField) as StringDataSourceType;
        // When no entry has this key, the current text is left unchanged.
        if (stringSource != null) {
            var dataStr = stringSource.Value as string;
            if (stringSource.Localise) {
                dataStr = StringUtil.GetLocalizedString(dataStr);
            }
            myText.text = dataStr;
        }
    }
}
