/*
 * Waits for its own scene to finish loading, then makes that scene active so each prefab in
 * ObjectsToInstantiate is created inside it, restores the previously active scene, and destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class SceneObjectInstantiator : MonoBehaviour
{
	public List<GameObject> ObjectsToInstantiate;
	public List<GameObject> DebugObjectsToInstantiate;
	private void Awake()
	{
		SceneManager.sceneLoaded += MySceneLoaded;
	}

	void MySceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if(this.gameObject.scene == scene)
		{
			// Unsubscribing first keeps this from running again on later scene loads.
			SceneManager.sceneLoaded -= MySceneLoaded;
			var activeScene = SceneManager.GetActiveScene();
			SceneManager.SetActiveScene(scene);
			for(int i = 0; i < ObjectsToInstantiate.Count; i++)
			{
				Instantiate(ObjectsToInstantiate[i]);
				GC.Collect();
			}
			SceneManager.SetActiveScene(activeScene);
			Destroy(this.gameObject);
			Resources.UnloadUnusedAssets();
		}
	}

}
