using UnityEngine;
using UnityEngine.SceneManagement;

public class FtueClicks : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ClickedOnAThing() {
        // Any click on this object loads HomeScene through the SceneLoader singleton.
        SceneLoader.Instance.LoadScene("HomeScene");   
    }
}
