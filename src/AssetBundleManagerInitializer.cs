/*
 * Starts the asset bundle manager when no manifest object is loaded yet: Start fetches the manager
 * instance and then waits on the manifest load operation. Destroying this component uninitializes
 * the manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class AssetBundleManagerInitializer : MonoBehaviour
{
    public const string AssetBundlesOutputPath = "/AssetBundles/";

    public LocalServerSettings localServerSettings;

    private IEnumerator Start()
    {
        //only initialize if not initialized yet
        if (AssetBundles.AssetBundleManager.AssetBundleManifestObject == null)
        {
            yield return StartCoroutine(Initialize());
        }
    }

    protected IEnumerator Initialize()
    {
        var assBunCreatoreObject = AssetBundles.AssetBundleManager.Instance;
        assBunCreatoreObject.transform.localScale = Vector3.one;

        // A null operation leaves nothing to wait on, so the coroutine ends at once.
        AssetBundles.AssetBundleLoadManifestOperation request = AssetBundles.AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);
    }

    void OnDestroy()
    {
        AssetBundles.AssetBundleManager.UnInitialize();
    }
}
