/*
 * Lets someone in the inspector start a refresh or a validation of a dynamic data source by
 * toggling a bool. Update also runs in edit mode and passes each change on to the provider.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DataSourceSetter : MonoBehaviour
{
    public bool Refresh;
    bool oldRefresh;
    public bool update;
    public bool autoRefresh;

    public bool validate;
    bool oldValidate;

    public DataSourceDynamicProvider dsp;
    public DynamicDataSource dynamicDataSource;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    
    // Update is called once per frame
    [ExecuteInEditMode]
    void Update()
    {
        // Any flip, true to false or false to true, counts as one request, because the stored copy
        // is synced before the call.
        if (Refresh != oldRefresh)
        {
            oldRefresh = Refresh;
            dsp.OnRefresh(dynamicDataSource, null);
        }

        if(validate != oldValidate)
        {
            oldValidate = validate;
            dsp.OnValidateSource(dynamicDataSource);
        }
    }
}
