// Stand-in for Unity's audio: sources, listener and mixers hold their state; there is no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public float maxDistance = 500f;
		public float spatialBlend;
		public float dopplerLevel = 1f;
		public AudioMixerGroup outputAudioMixerGroup;
		bool playing;

		public bool isPlaying { get { return playing && clip != null; } }

		public void Play() { playing = true; }

		public void Stop() { playing = false; }

		public void Pause() { playing = false; }
	}

	public static class AudioListener
	{
		static AudioListener() { StandIn.Engine.Resetting += () => volume = 1f; }

		public static float volume = 1f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> parameters = new System.Collections.Generic.Dictionary<string, float>();

		/// <summary>
		/// Any name is accepted and gives true; Unity gives false for a parameter the mixer does
		/// not expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
