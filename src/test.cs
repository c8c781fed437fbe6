using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes a ColorBlock in the Inspector; Start and Update are empty.
/// </summary>
public class test : MonoBehaviour
{
    public ColorBlock cb;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
