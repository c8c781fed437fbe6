using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root of a menu prefab or grid cell and passes its DynamicDataSource on to the data
/// fields below it. Fields under a nested provider (a grid cell, say) belong to that provider.
/// Fields are matched to a key ignoring case, as the data source does.
/// </summary>
public class DataSourceDynamicProvider : MonoBehaviour
{
    private List<SelvaVik_DataField> dataFields = new List<SelvaVik_DataField>();

    private DynamicDataSource source;

    void Awake()
    {
        ReRegister();
    }

    /// <summary>
    /// Collects the fields again, inactive ones included.
    /// </summary>
    public void ReRegister()
    {
        dataFields.Clear();
        Register(transform);
    }

    private void Register(Transform node)
    {
        dataFields.AddRange(node.GetComponents<SelvaVik_DataField>());
        foreach (Transform child in node) {
            if (child.GetComponent<DataSourceDynamicProvider>() == null) {
                Register(child);
            }
        }
    }

    /// <summary>
    /// The source becomes the current one, and every field is awoken with it.
    /// </summary>
    public void SetSource(DynamicDataSource source)
    {
        this.source = source;
        foreach (SelvaVik_DataField field in dataFields) {
            field.OnAwake(source);
        }
    }

    /// <summary>
    /// Refreshes the fields of one key from the current source; a null key refreshes them all.
    /// </summary>
    public void OnRefresh(string field)
    {
        OnRefresh(null, field);
    }

    /// <summary>
    /// A source given here is used for this refresh only; the current one stays.
    /// </summary>
    public void OnRefresh(DynamicDataSource source = null, string field = null)
    {
        if (source == null) {
            source = this.source;
        }
        foreach (SelvaVik_DataField dataField in dataFields) {
            if (Matches(dataField, field)) {
                dataField.OnRefresh(source);
            }
        }
    }

    public void OnTrigger(DynamicDataSource source, string field, Action<GameObject> action = null)
    {
        foreach (SelvaVik_DataField dataField in dataFields) {
            if (Matches(dataField, field)) {
                dataField.OnTrigger(source, field, action);
            }
        }
    }

    /// <summary>
    /// Runs every frame, and menus may call it too, so values marked Updatable reach the screen.
    /// </summary>
    public void Update()
    {
        if (source == null) {
            return;
        }
        foreach (SelvaVik_DataField field in dataFields) {
            field.OnUpdate(source);
        }
    }

    public void OnValidateSource(DynamicDataSource source)
    {
        foreach (SelvaVik_DataField field in dataFields) {
            field.OnValidateSource(source);
        }
    }

    /// <summary>
    /// True once no field is still loading.
    /// </summary>
    public bool IsReady()
    {
        foreach (SelvaVik_DataField field in dataFields) {
            if (!field.ReadyToDisplay) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first field with this key, or null.
    /// </summary>
    public SelvaVik_DataField GetDataFieldWithSourceField(string field)
    {
        foreach (SelvaVik_DataField dataField in dataFields) {
            if (Matches(dataField, field)) {
                return dataField;
            }
        }
        return null;
    }

    /// <summary>
    /// The object of the first field with this key, or null.
    /// </summary>
    public GameObject GetObjectWithSourceField(string field)
    {
        SelvaVik_DataField dataField = GetDataFieldWithSourceField(field);
        return dataField != null ? dataField.gameObject : null;
    }

    /// <summary>
    /// Subscribes the callback to asyncLoadComplete of the fields with this key; it stays
    /// subscribed until it removes itself.
    /// </summary>
    public void NotifyCallbackOnAsyncLoadCompleteForSourceField(string field, Action<SelvaVik_DataField, object> callback)
    {
        foreach (SelvaVik_DataField dataField in dataFields) {
            if (Matches(dataField, field)) {
                dataField.asyncLoadComplete += callback;
            }
        }
    }

    private static bool Matches(SelvaVik_DataField dataField, string field)
    {
        return field == null || string.Equals(dataField.sourceField, field, StringComparison.OrdinalIgnoreCase);
    }
}
