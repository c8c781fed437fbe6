/*
 * Shows a download progress screen for the platform's content bundles. Start instantiates the menu
 * prefab under the canvas, binds it to a copy of the data source and marks the scene ready. If a
 * DLCManager instance exists, Start registers BundlesLoaded and starts the download. While
 * bundlesLoading is set, Update writes progress text each frame. When loading finishes, the screen
 * switches to HomeScene, and OnDestroy removes the menu.
 */
using UnityEngine;

public class DLCMenu : MonoBehaviour {
    public GameObject menuPrefab;
    public DynamicDataSource dataRef;

    private DataSourceDynamicProvider dsp;
    private GameObject menu;
    private DynamicDataSource data;

    private bool bundlesLoading;

	// Use this for initialization
	protected void Start () {
        menu = Instantiate<GameObject>(menuPrefab);
        UIUtils.ParentToCanvas(menu, null);

        // Instantiate makes a copy, so the SetData writes in Update go to that copy and not to
        // dataRef.
        data = Instantiate<DynamicDataSource>(dataRef);
        dsp = menu.GetComponent<DataSourceDynamicProvider>();
        dsp.SetSource(data);

        SceneLoader.Instance.SceneIsReady();

        DLCManager dlcManager = DLCManager.Instance;
        // Without a manager, bundlesLoading stays false, no progress is written and no scene
        // change follows.
        if (dlcManager) {
            bundlesLoading = true;
            dlcManager.SetDownloadCompleteCallback(BundlesLoaded);
            dlcManager.Download(new DLCBundle(AssetBundles.Utility.GetPlatformName(), true));            
        }
    }

    void OnDestroy() {
        Destroy(menu.gameObject);
    }

    void BundlesLoaded() {
        bundlesLoading = false;
        SceneLoader.Instance.LoadScene("HomeScene");
    }

    void Update() {
        if (bundlesLoading) {
            data.SetData("fillProgress", DLCManager.Instance.CurrentBundleProgress.ToString());
            // For example, 2 bundles processed of 5 requested shows "2/5".
            data.SetData("bundleProgress", DLCManager.Instance.BundlesProcessed + "/" + DLCManager.Instance.TotalBundlesRequested);
        }
    }
}
