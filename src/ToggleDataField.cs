/*
 * Shows or hides its GameObject: OnAwake applies the enabled field, and each trigger, for any
 * field name, flips it.
 */
using UnityEngine;

public class ToggleDataField : SelvaVik_DataField
{
    public bool enabled;

    public override void OnAwake(DynamicDataSource source, GameObject obj = null)
    {
        gameObject.SetActive(enabled);
    }

    public override void OnTrigger(DynamicDataSource source, string field, System.Action<GameObject> action)
    {
        enabled = !enabled;
        gameObject.SetActive(enabled);
    }
}
