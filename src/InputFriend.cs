/*
 * Turns left mouse and touch input into a single "lifted" notification for registered listeners,
 * and exposes whether a press is currently held. Update records a mouse press, then fires the
 * event on mouse release only if that press was seen. For touch, it fires when the touch count
 * drops to zero after being non-zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputFriend : SingletonBehaviour<InputFriend> {

    /// <summary>
    /// Listeners are only added, never removed; ComboTrackerProto registers in its Start.
    /// </summary>
    public List<ITouchUpdateListener> touchListeners;
    bool isMouseDown;
    bool fingerOnScreen;

    public bool IsMouseDown
    {
        get
        {
            return isMouseDown;
        }
    }

    public bool FingerOnScreen
    {
        get
        {
            return fingerOnScreen;
        }
    }

    public InputFriend()
    {
        touchListeners = new List<ITouchUpdateListener>();
    }

    public void AddListener(ITouchUpdateListener listener)
    {
        touchListeners.Add(listener);
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetMouseButtonDown(0))
        {
            isMouseDown = true;
        }
        if(Input.GetMouseButtonUp(0))
        {
            if (isMouseDown)
            {
                FingerLiftEvent();
            }
            isMouseDown = false;
        }
        // Touch is tracked separately from the mouse, so either input can end a drag.
        if(Input.touchCount > 0)
        {
            fingerOnScreen = true;
        }
        else
        {
            if (fingerOnScreen)
            {
                FingerLiftEvent();
            }
            fingerOnScreen = false;
        }
	}

    void FingerLiftEvent()
    {
        for(int i =0; i < touchListeners.Count; i++)
        {
            touchListeners[i].FingerLifted();
        }
    }
}
