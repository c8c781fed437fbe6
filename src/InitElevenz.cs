/*
 * Shows a menu prefab under the canvas while startup waits for BaaSManager. It then starts loading
 * the platform asset bundle once through DLCManager, and on completion routes to the home scene or
 * the first-run scene.
 */
using UnityEngine;

public class InitElevenz : MonoBehaviour
{
    [ SerializeField ]
    public GameObject menuPrefab = null;

    GameObject menu = null;

    /// <summary>
    /// Guards Update so the message change, setup and download start only once, on the first frame
    /// BaaSManager exists.
    /// </summary>
    bool loadingBundles = false;

    void Awake()
    {
        menu = Instantiate( menuPrefab );
		UIUtils.ParentToCanvas(menu);
    }

    void OnDestroy()
    {
        Destroy( menu.gameObject );
    }

    void Update()
	{
        if( BaaSManager.Instance && !loadingBundles )
        {
            GameObject msgObj = GameObject.Find("loadingmessage");
            msgObj.transform.GetComponentInChildren< TMPro.TextMeshProUGUI >().text = "loading themes...";

            SetUpBasedOnSaveData();
            loadingBundles = true;

            LoadBundlesFromStreamingAssets();
        }

    }
   
    void SetUpBasedOnSaveData()
    {

    }
    void LoadBundlesFromStreamingAssets()
    {
        DLCManager dlcm = DLCManager.Instance;
        if( dlcm )
        {
            dlcm.SetDownloadCompleteCallback( BundlesLoaded );
            // The bundle name comes from the current platform name.
            dlcm.Download(new DLCBundle(AssetBundles.Utility.GetPlatformName(), true));
        }
    }
    void BundlesLoaded()
    {
        if(PlayerDataManager.Instance.HasPlayedOnce)
        {
            SceneLoader.Instance.LoadScene( "HomeScene" );
        }
        else
        {
            SceneLoader.Instance.LoadScene( "FTUEScene" );
        }
        // Set after the scene is chosen, so the first completion still routes to the first-run
        // scene.
        PlayerDataManager.Instance.HasPlayedOnce = true;
    }

}
