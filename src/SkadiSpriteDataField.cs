/*
 * Fills a UI Image from the data source: sourceField names a sprite, fillSourceField a fill ratio
 * stored as text, and styleSourceField a colour. Awake and refresh reload the sprite
 * asynchronously and set the colour at once, while the fill is applied only after the sprite
 * arrives. Update reapplies the fill and colour without reloading the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkadiSpriteDataField : SelvaVik_DataField
{
    public string fillSourceField;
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
        SetFill(source);
        SetStyle(source);
    }

    public override void OnValidateSource(DynamicDataSource source)
    {
        SkadiSprite spriteSource = source.GetData<SkadiSprite>(sourceField) as SkadiSprite;
        object colourSource = source.GetData<Color>(styleSourceField);
    }

    private void SetSource(DynamicDataSource source)
    {
        Image mySprite = GetComponent<Image>();
        SkadiSprite spriteSource = source.GetData<SkadiSprite>(sourceField) as SkadiSprite;
        // ReadyToDisplay is cleared before the load and set only in the callback, so it stays
        // false when there is no sprite entry.
        ReadyToDisplay = false;
        if (spriteSource != null) {
            spriteSource.SetAssetAsync((o) =>
            {
                mySprite.sprite = o;
                if (asyncLoadComplete != null) {
                    asyncLoadComplete.Invoke(this, mySprite.sprite);
                }
                SetFill(source);
                ReadyToDisplay = true;
            });
        }
    }

    private void SetFill(DynamicDataSource source)
    {
        if (!string.IsNullOrEmpty(fillSourceField)) {
            Image mySprite = GetComponent<Image>();
            // GetStringData never returns null, so a missing key yields "**NOT_FOUND". That text
            // fails to parse, logs an error and keeps the old fill. For example, "0.75" sets the
            // fill to 0.75.
            string fillRatio = source.GetData<string>(fillSourceField) as string;
            if (fillRatio != null) {
                float sourceFillRatio = mySprite.fillAmount;
                try
                {
                    // Read with the invariant culture, as the text is written. A failed parse leaves
                    // the previous fill.
                    sourceFillRatio = System.Convert.ToSingle(fillRatio, System.Globalization.CultureInfo.InvariantCulture);
                    mySprite.fillAmount = sourceFillRatio;
                }
                catch
                {
                    Debug.LogError(__FUNCTION_._ + " " + fillRatio + " could not be converted to float. Using the old fill amount");
                }
            }
        }
    }

    private void SetStyle(DynamicDataSource source)
    {
        if (!string.IsNullOrEmpty(styleSourceField)) {
            Image myImage = GetComponent<Image>();
            var uiStyle = source.GetData<Color>(styleSourceField);
            // GetData<Color> boxes GetColourData's result and is never null, so a missing key
            // paints the image white after an error is logged.
            if (uiStyle != null) {
                try
                {
                    Color uiCol = (Color)uiStyle;
                    myImage.color = uiCol;
                }
                catch
                {
                    Debug.LogError(__FUNCTION_._ + " " + uiStyle + " could not be converted to Color.");
                }
            }
        }
    }
}
