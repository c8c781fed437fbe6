/*
 * Handles animation events: "AnimComplete", matched ignoring case, destroys the parent object if
 * there is one, else this object, and returns true; any other event returns false.
 */
using UnityEngine;

public class DestroyMeOnAnimCompleteEvent : MonoBehaviour, IAnimEventHandler {

    public bool eventHandler(string eventString) {
        if (string.Equals(eventString, "AnimComplete", System.StringComparison.CurrentCultureIgnoreCase)) {
            if (gameObject.transform.parent != null) {
                Destroy(gameObject.transform.parent.gameObject);
            } else {
                Destroy(gameObject);
            }
            return true;
        }
        return false;
    }
	
}
