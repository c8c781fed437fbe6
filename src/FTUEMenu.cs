/*
 * Steps through a how-to-play sequence of pages found by the names HowToPlay1 to HowToPlay3.
 * SetDefaults caches the pages and shows only the first. Each screen click moves forward a page
 * and Escape moves back. Going past either end loads HomeScene. Analytics events record completion
 * and each back press.
 */
using UnityEngine;

public class FTUEMenu : MenuHandler {
    int pageIndex;

    const string prefabRoot = "HowToPlay";
    GameObject[] htpPrefabs;

    int numPages = 3;

    protected override void MenuLoaded(GameObject menu) {
        base.MenuLoaded(menu);
        SetDefaults();
        SceneLoader.Instance.SceneIsReady();
    }

    void SetDefaults() {
        htpPrefabs = new GameObject[numPages];

        for (int i = 0; i < numPages; i++) {
            // GameObject.Find only finds active objects, so every page must be active when the
            // scene loads; the loop hides each one after caching it.
            htpPrefabs[i] = GameObject.Find(prefabRoot + (i + 1));
            htpPrefabs[i].SetActive(false);
        }

        htpPrefabs[0].SetActive(true);
    }

    protected override void RegisterUIInteractions() {
        if (mainMenuDDS) {
            mainMenuDDS.RegisterUIInteraction("OnScreenClick", OnScreenClick);
        }
    }

    protected override void UnRegisterUIInteractions() {
        if (mainMenuDDS) {
            mainMenuDDS.UnRegisterUIInteraction("OnScreenClick");
        }
    }

    void OnHomeClick() {
        SceneLoader.Instance.LoadScene("HomeScene");
    }

    void SetActivePage(int which) {
        for (int i = 0; i < numPages; i++) {
            htpPrefabs[i].SetActive(false);
        }
        htpPrefabs[which].SetActive(true);
    }

    void OnScreenClick() {
        pageIndex++;
        // With numPages 3, clicks move pageIndex 0→1→2, and the third click makes it 3, which
        // sends FTUEComplete and loads home.
        if (pageIndex >= numPages) {
            AnalyticsManager.Instance.SendEvent("FTUEComplete");
            SceneLoader.Instance.LoadScene("HomeScene");
        } else {
            SetActivePage(pageIndex);
        }
    }

    protected override void Update() {
        base.Update();

        if (Input.GetKeyUp(KeyCode.Escape)) {
            AnalyticsManager.Instance.SendEvent("FTUEBackButton");

            pageIndex--;
            // Escape on the first page takes pageIndex to -1 and leaves for HomeScene.
            if (pageIndex < 0) {
                SceneLoader.Instance.LoadScene("HomeScene");
            } else {
                SetActivePage(pageIndex);
            }
        }
    }
}
