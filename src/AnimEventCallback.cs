/*
 * Passes an animation event's string to an IAnimEventHandler on this object or, if there is none,
 * on its direct parent. If neither has one, the event is dropped.
 */
using UnityEngine;

public class AnimEventCallback : MonoBehaviour
{
    public void NewEvent(string eventString)
    {
        eventHandler(eventString);
    }

    public void eventHandler(string eventString)
    {
        IAnimEventHandler gameController = transform.GetComponent<IAnimEventHandler>();
        if (gameController == null && transform.parent != null)
        {
            gameController = transform.parent.GetComponent<IAnimEventHandler>();
        }

        if (gameController != null)
        {
            gameController.eventHandler(eventString);
        }
    }
}
