/*
 * Every timePerCycle seconds, plays a random listed clip, by name, on a random idle Animation on
 * this object or its children.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogoAnimController : MonoBehaviour
{
    public List<AnimationClip> animations;
    public float timePerCycle;

    private float cycleTimer;
    private Animation[] animationsToChange;
    private int animationCount;

	void Start ()
    {
        animationsToChange = GetComponentsInChildren<Animation>();
        cycleTimer = 0.0f;
        animationCount = animationsToChange.Length;
	}
	
	void Update ()
    {
        cycleTimer += Time.deltaTime;

        if (cycleTimer >= timePerCycle)
        {
            // Integer Random.Range excludes its maximum, so indices run from 0 to count minus one.
            int i = Random.Range(0, animationCount);
            int x = Random.Range(0, animations.Count);

            if (!animationsToChange[i].isPlaying)
            {
                animationsToChange[i].Play(animations[x].name);
            }

            // Also reset when the chosen Animation was busy, so that cycle passes without a new
            // clip.
            cycleTimer = 0.0f;
        }
	}
}
