/*
 * Cycles through a list of scenes. Start loads the first, any change to testScene loads the next
 * one and wraps to the start, and any change to testScenes loads the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class sceneLoadTester : MonoBehaviour {
    public List<string> scenes;
    /// <summary>
    /// Index of the next scene to load.
    /// </summary>
    private int i = 0;

    public bool testScene = false;
    bool oldTestScene = false;
    public bool testScenes = false;
    bool oldTestScenes = false;

    void Start() {
        LoadScene();
    }

    private void Update() {
        if(testScene != oldTestScene) {
            oldTestScene = testScene;
            LoadScene();
        }

        if (testScenes != oldTestScenes) {
            oldTestScenes = testScenes;
            LoadScenes();
        }
    }

    void LoadScene() {
        SceneLoader.Instance.LoadScene(scenes[i]);
        i++;
        if(i >= scenes.Count) {
            i = 0;
        }
    }

    void LoadScenes() {
        SceneLoader.Instance.LoadScenes(scenes);
    }
}
