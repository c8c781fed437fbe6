/*
 * Keeps the object carrying this component alive across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugCanvas : MonoBehaviour
{

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
    }
}
