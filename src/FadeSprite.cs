using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full-screen fader: its Image turns opaque to hide a change and clear again to show it.
/// </summary>
public class FadeSprite : MonoBehaviour
{
    public float fadeTime = 0.5f;

    /// <summary>
    /// Starts the fader clear, ready to fade in.
    /// </summary>
    public void Setup()
    {
        SetAlpha(0f);
    }

    /// <summary>
    /// onDone runs once the screen is fully covered.
    /// </summary>
    public IEnumerator FadeIn(Action onDone = null)
    {
        yield return Fade(1f);
        if (onDone != null)
        {
            onDone();
        }
    }

    public IEnumerator FadeOut()
    {
        return Fade(0f);
    }

    /// <summary>
    /// Goes from the current alpha to target over fadeTime.
    /// </summary>
    private IEnumerator Fade(float target)
    {
        float start = GetComponent<Image>().color.a;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            SetAlpha(start + (target - start) * t / fadeTime);
            yield return null;
        }
        SetAlpha(target);
    }

    private void SetAlpha(float alpha)
    {
        Image image = GetComponent<Image>();
        Color c = image.color;
        image.color = new Color(c.r, c.g, c.b, alpha);
    }
}
