/*
 * Counts down five frames from start, then loads the Initialiser scene alone, replacing the
 * current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstLoad : MonoBehaviour {
    private int durf = 5; // call it dur(ation) f(rame) (ye,olde programmer english)

    void Start () {
	}

    void Update() {
        if (durf > 0) {
            durf--;
            if (durf <= 0) {
                SceneManager.LoadScene("Initialiser", LoadSceneMode.Single);
            }
        }
    }
}
