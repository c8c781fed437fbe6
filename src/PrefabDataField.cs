/*
 * When triggered for the field it is bound to, loads the prefab held in the data source and
 * instantiates it under this object. The new child is reset to local zero position and unit scale.
 * If the child has a DataSourceDynamicProvider, it is re-registered and given the same source.
 */
using UnityEngine;

public class PrefabDataField : SelvaVik_DataField
{
    public override void OnTrigger(DynamicDataSource source, string field, System.Action<GameObject> action)
    {
        SetSource(source, field, action);
    }

    public override void OnValidateSource(DynamicDataSource source)
    {
        PrefabDataSourceType prefabDataSource = source.GetDataSourceType<SkadiPrefab>(sourceField) as PrefabDataSourceType;
    }

    private void SetSource(DynamicDataSource source, string field, System.Action<GameObject> action)
    {
        // The trigger applies only when the field name matches sourceField, ignoring case. Other
        // field names and an empty sourceField leave everything unchanged.
        if (!string.IsNullOrEmpty(sourceField) && string.Equals(sourceField, field, System.StringComparison.OrdinalIgnoreCase)) {
            ReadyToDisplay = false;
            PrefabDataSourceType prefabDataSource = source.GetDataSourceType<SkadiPrefab>(sourceField) as PrefabDataSourceType;
            if (prefabDataSource != null) {
                var skadiPrefab = prefabDataSource.Value as SkadiPrefab;
                if (skadiPrefab != null) {
                    // ReadyToDisplay stays false until the asset arrives, and stays false if the
                    // entry or its prefab is missing. Each matching trigger adds another child,
                    // and earlier ones are not removed.
                    skadiPrefab.SetAssetAsync((o) =>
                    {
                        var child = GameObject.Instantiate(o, transform);
                        child.transform.localPosition = Vector3.zero;
                        child.transform.localScale = Vector3.one;
                        // The caller's action sees the child before its provider receives the
                        // source. asyncLoadComplete fires last, with the child.
                        if (action != null) {
                            action(child);
                        }
                        ReadyToDisplay = true;
                        // Pass setting the source buck onto the child.
                        DataSourceDynamicProvider cProv = child.GetComponent<DataSourceDynamicProvider>();
                        if (cProv != null) {
                            cProv.ReRegister();
                            cProv.SetSource(source);
                        }
                        if (asyncLoadComplete != null)
                        {
                            asyncLoadComplete.Invoke(this, child);
                        }
                    });
                }
            }
        }
    }
}
