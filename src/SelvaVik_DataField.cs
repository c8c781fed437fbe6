using System;
using UnityEngine;

/// <summary>
/// Base of the components that show one key of a DynamicDataSource. The DataSourceDynamicProvider
/// above them passes each call on; a field overrides only the ones it answers.
/// </summary>
public class SelvaVik_DataField : MonoBehaviour
{
    /// <summary>
    /// The key this field reads from the data source.
    /// </summary>
    public string sourceField;

    /// <summary>
    /// False only while a load is in flight, so a field that never loads is always ready.
    /// </summary>
    public bool ReadyToDisplay { get; set; } = true;

    /// <summary>
    /// Invoked with this field and what it loaded once an asynchronous load has landed. Not
    /// serialised, so copies of a prefab start with no listeners.
    /// </summary>
    [NonSerialized]
    public Action<SelvaVik_DataField, object> asyncLoadComplete;

    public virtual void OnAwake(DynamicDataSource source, GameObject obj = null)
    {
    }

    public virtual void OnRefresh(DynamicDataSource source)
    {
    }

    public virtual void OnUpdate(DynamicDataSource source)
    {
    }

    public virtual void OnValidateSource(DynamicDataSource source)
    {
    }

    public virtual void OnTrigger(DynamicDataSource source, string field, Action<GameObject> action)
    {
    }
}
