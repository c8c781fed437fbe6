/*
 * On Awake, instantiates the Resources object named by the field and destroys its own GameObject;
 * a missing resource only logs an error.
 */
using UnityEngine;
using TMPro;

public class SceneInit : MonoBehaviour {
    public string SceneObjectInstantiator;
    void Awake(){
		UnityEngine.Object sceneObject = Resources.Load (SceneObjectInstantiator);
		if(sceneObject == null){
			Debug.LogError(nameof(Awake) + " " + SceneObjectInstantiator + " not found in Resources");
			return;
		}

        Instantiate(sceneObject);
		Destroy(this.gameObject);
    }
}
