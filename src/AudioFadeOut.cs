/*
 * Coroutine that fades an AudioSource linearly to silence over FadeTime seconds, then stops it and
 * restores its starting volume.
 */
using UnityEngine;
using System.Collections;

public static class AudioFadeOut
{
    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
		if (audioSource != null) {
			float startVolume = audioSource.volume;

			while (audioSource.volume > 0.0f) {
				// Each frame removes the start volume times deltaTime/FadeTime; with FadeTime 0.5
				// at 60 fps, one thirtieth goes per frame, reaching zero in about half a second.
				audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}

			audioSource.Stop ();
			// Restoring after Stop leaves the source at its former level for the next play.
			audioSource.volume = startVolume;
		}
    }
}
