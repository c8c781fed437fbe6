/*
 * Persistent singleton that swaps sets of additive scenes behind a fade. Load requests queue scene
 * names and start a fade-in. After the fade-in, scoped singletons are destroyed, the previous
 * batch unloads and the queued scenes load additively. When every load operation is done, the
 * chosen scene becomes active and unused assets are released. The screen stays covered until
 * SceneIsReady fades it out and removes the startup logo.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class SceneLoader : SingletonBehaviour<SceneLoader>
{
    FadeSprite BlackScreen;
    private List<string> listOfScenesToLoad = new List<string>();
    /// <summary>
    /// Holds the names loaded by the last batch so the next load can unload them.
    /// </summary>
    private List<string> listOfScenesToUnLoad = new List<string>();
    private List<AsyncOperation> ListOfLoadingOperations = new List<AsyncOperation>();
    private GameObject logo;
    private string activeSceneName;

    void Start()
    {
        BlackScreen = FindObjectOfType<FadeSprite>();
        logo = GameObject.Find("Logo");
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string name)
    {
        if (name.IsNullOrEmpty()){
			return;
        }
		AnalyticsManager.Instance.SendEvent("LoadScene","scenename",name);
        
		activeSceneName = name;
		listOfScenesToLoad.Add(name);
        KickOffLoad();
    }

	public void LoadScenes(List<string> list, string _activeSceneName = null) {
		if (list == null) return;
		activeSceneName = _activeSceneName;

		// Without an explicit active scene, the first listed scene becomes active.
		if (_activeSceneName.IsNullOrEmpty ())
			activeSceneName = list [0];

    	listOfScenesToLoad.AddRange(list);
    	KickOffLoad();
    }

    private void KickOffLoad() {
		if (BlackScreen != null)
		{
			BlackScreen.gameObject.SetActive(true);
			BlackScreen.Setup();
			GameObject loadingMessageObj = GameObject.Find("loadingmessage");
			loadingMessageObj.transform.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
		}

        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
		if (BlackScreen != null)
		{
        	yield return BlackScreen.FadeIn();
		}
        // Loading starts only after the fade-in finishes, so the old scenes are hidden before they
        // unload.
        StartCoroutine(LoadPendingScenesAsync());
    }

    public void SceneIsReady()
    {
        StartCoroutine(FadeOut());
        if (logo != null)
        {
            Destroy(logo);
            logo = null;
        }
    }

    IEnumerator FadeOut()
    {
		if (BlackScreen != null)
		{
        	yield return BlackScreen.FadeOut();
        	BlackScreen.gameObject.SetActive(false);
		}
    }

    private void UnloadLoadedScenes()
    {
        // Scoped singletons are torn down before the scenes that hold them unload.
        ScopedSingletonManager.Instance.DestroyScopedSingletons();
        for (int i = 0; i < listOfScenesToUnLoad.Count; i++)
        {
            SceneManager.UnloadSceneAsync(listOfScenesToUnLoad[i]);
        }

        listOfScenesToUnLoad.Clear();
    }

    private IEnumerator LoadPendingScenesAsync()
    {
        UnloadLoadedScenes();
        for (int i = 0; i < listOfScenesToLoad.Count; i++)
        {
			ListOfLoadingOperations.Add(SceneManager.LoadSceneAsync(listOfScenesToLoad[i], LoadSceneMode.Additive));
            // Each loaded name moves to the unload list, so the next request removes it.
            listOfScenesToUnLoad.Add(listOfScenesToLoad[i]);
        }
        listOfScenesToLoad.Clear();

		while (true)
		{
			int completedOps = 0;
			for (int i = 0; i < ListOfLoadingOperations.Count; i++)
			{
				if (ListOfLoadingOperations[i].isDone)
				{
					completedOps++;
				}
			}

			// Polls once per frame until every operation reports isDone; with no operations the
			// loop exits at once.
			if (completedOps >= ListOfLoadingOperations.Count)
				break;

			yield return null;
		}
		ListOfLoadingOperations.Clear(); 
		// The active scene is set only after all loads finish, since SetActiveScene needs a loaded
		// scene.
		Scene currentScene = SceneManager.GetSceneByName(activeSceneName);
        SceneManager.SetActiveScene(currentScene);
        activeSceneName = null;

		// Collects garbage first so assets from the unloaded scenes become unreferenced before
		// UnloadUnusedAssets.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
    }

    public FadeSprite GetFader()
    {
        return BlackScreen;
    }
}
