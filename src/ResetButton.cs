/*
 * Clicking this object's collider resets the PlayingSpace on it or on an ancestor.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {

    void OnMouseDown()
    {
        PlayingSpace playingSpace = GetComponentInParent<PlayingSpace>();
        playingSpace.ResetWholeGame();
    }
}
