using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the LayoutGroup on this object with one prefab instance per grid entry, so that component
/// is required.
/// </summary>
public class GridDataField : SelvaVik_DataField
{
    // Counts the SetSource calls, so a load can tell that a later call has replaced it.
    private int sourceSets;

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
        
    }

    public override void OnValidateSource(DynamicDataSource source)
    {
        ScriptableObjectDataSourceType objDataSource = source.GetDataSourceType<ScriptableObject>(sourceField) as ScriptableObjectDataSourceType;
    }

    private void SetSource(DynamicDataSource source)
    {
        ReadyToDisplay = false;
        int sourceSet = ++sourceSets;
        LayoutGroup myGroup = GetComponent<LayoutGroup>();
        ScriptableObjectDataSourceType objDataSource = source.GetDataSourceType<ScriptableObject>(sourceField) as ScriptableObjectDataSourceType;
        if (objDataSource != null) {
            // Destroy is deferred to the end of the frame, so old children still exist while the
            // new ones start loading.
            foreach (Transform child in myGroup.transform){
                Destroy(child.gameObject);
            }
            GridLayoutData gridData = objDataSource.Value as GridLayoutData;
            // Shared by every callback below. Completion fires once this many loads have landed.
            int completedCount = 0;
            // With no grid or an empty data list no callback runs, so the field is ready here.
            if (gridData == null || gridData.data.Count == 0) {
                if (asyncLoadComplete != null) {
                    asyncLoadComplete.Invoke(this, null);
                }
                ReadyToDisplay = true;
            }
            if (gridData != null) {
                for (int i = 0; i < gridData.data.Count; ++i) {
                    // Copy of i for the closure. Capturing i itself would give every callback the
                    // final value, gridData.data.Count.
                    int index = i;
                    // Always do the check against key in your async calls, as they get reused by our list, and you won't know if the entry has already been repopulated.
                    string dataKey = gridData.key;
                    gridData.prefab.SetAssetAsync((o) =>
                    {
                        // Check if we are still the valid call
                        if (dataKey != gridData.key || sourceSet != sourceSets) {
                            // A stale callback returns before counting, so that run never reaches
                            // completion.
                            return;
                        }
                        ++completedCount;
                        var child = GameObject.Instantiate(o, myGroup.transform);
                        child.transform.localPosition = Vector3.zero;
                        child.transform.localScale = Vector3.one;
                        gridData.data[index].obj = child;
                        // Pass setting the source buck onto the child.
                        DataSourceDynamicProvider cProv = child.GetComponent<DataSourceDynamicProvider>();
                        if (cProv != null) {
                            // The child is re-registered first, then given the entry's own source
                            // rather than this grid's.
                            cProv.ReRegister();
                            cProv.SetSource(gridData.data[index].dds);
                        }
                        if (gridData.data[index].ToDoWhenFinished != null) {
                            gridData.data[index].ToDoWhenFinished.Invoke();
                        }
                        if (completedCount >= gridData.data.Count) {
                            if (asyncLoadComplete != null)
                            {
                                asyncLoadComplete.Invoke(this, null);
                            }
                            ReadyToDisplay = true;
                        }
                    });
                }
            }
        }
    }
}
