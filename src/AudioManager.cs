using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class AudioClipsDirectory : ScriptableObject {
    public AudioClip missingaudio;
    public List<ClipResource> audioClips;
    

    [System.Serializable]
    public class ClipResource {
        public string id;
        public PRIORITY priority = PRIORITY.MEDIUM;
        public bool loop = false;
        public List<AudioClip> clipList;

        public AudioClip GetClip(int clipIndex = -1) {
            if (clipList.Count == 0) {
                Debug.LogWarning("Audio clip resource has no audio clips: " + id);
                return null;
            } else {
                if (clipIndex >= 0 && clipIndex < clipList.Count) {
                    return clipList[clipIndex];
                } else {
                    return clipList[Random.Range(0, clipList.Count)];
                }
            }
        }
    }

    public enum PRIORITY {
        LOW = 192,
        MEDIUM = 128,
        HIGH = 64
    }
}

public class AudioManager : SingletonBehaviour<AudioManager> {
    // NEW AUDIO SYSTEM
    private List<MixerGroup> mixerGrpList;              // setup so that indices are the same as MixerGroupType enum
    public AudioClipsDirectory audioClipsDirectory;
    public AudioMixerGroup sfxMixerGrp;
    public AudioMixer masterMixer;
    public AudioMixerGroup musicMainGrp, sfxMainGrp, countDown;
    private AudioClip currClipPlaying;
    public AudioSource sfxAudioSource;
    public AudioSource bgMusic;
    public AudioSource countDownSource;

    public bool PlayMissingAudioSound { get; set; }
    public int numAudioSource_sfx;  // how many sfx voices we support simultaneously

    private List<AudioSource> camAudioSourceList_sfx;

    // Store vols of each type as varialbes, so we can use Mixer Scripting functions to dynamically change vols (e.g. music fade in/fade out)
    [HideInInspector]
    public float musicVol = 0.0f;
    [HideInInspector]
    public float sfxVol = 0.0f;

    // SPECIAL COMPONENT CLASS - GROUPS AUDIO SOURCES into groups based on type, e.g. sfx vs backgroundmusic
    public class MixerGroup {
        public MixerGroupType mgType;
		public List<AudioSource> audioSourceList;
        public int nextFreeSlot;
    }

    // ENUM - all the types of mixer groups we have
    public enum MixerGroupType {
         Sfx
    }


    private void Start() {
	    SetupMixerGroupsSameOrderAsEnum();
        PlayMissingAudioSound = false;

        // A stored nonzero MUTED restores the mute at start; savePrefs true also sets the muted
        // flag and records the listener volume to restore.
        if (PlayerPrefs.HasKey("MUTED") && PlayerPrefs.GetInt("MUTED") != 0) {
            MuteAudio(true);
        }
    }
	public void SetupSavedVol(float savedMusicVol, float savedSfxVol) {
        musicVol = savedMusicVol;
        // Values go straight to the exposed mixer parameters, which are in decibels, so 0 is
        // unchanged and negative values are quieter.
        musicMainGrp.audioMixer.SetFloat("MusicGrpVol", musicVol);
        sfxVol = savedSfxVol;
        sfxMainGrp.audioMixer.SetFloat("SfxGrpVol", sfxVol);
	}
    
    /// <summary>
    /// Must run before any pooled play or stop; until then FindAvailAudioSourceInGrp returns null
    /// and the play is skipped.
    /// </summary>
    private void SetupMixerGroupsSameOrderAsEnum() {
        mixerGrpList = new List<MixerGroup>();
        SetUpAudioSources(ref camAudioSourceList_sfx, sfxAudioSource, numAudioSource_sfx, MixerGroupType.Sfx, sfxMixerGrp);
    }

    // Get an array of sounds to be used by the object
    private void SetUpAudioSources(ref List<AudioSource> asList, AudioSource baseAudioSource, int numEntries, MixerGroupType mgType, AudioMixerGroup mixerGrp) {
		// The ref parameter replaces the caller's list, so calling setup again drops the old list
		// rather than appending to it.
		asList = new List<AudioSource>();   // create new list to be safe/predictable

        // first entry is the original source on the prefab
        asList.Add(baseAudioSource);

        // not zero because we already added the source on the prefab
        for (int i=0; i<(numEntries-1); i++) {
            AudioSource source = CreateNewAudioSourceWithSettings(baseAudioSource, mixerGrp);
            asList.Add(source);
        }

        // Add this collection to the parent singleton object, so it knows about all the sound groups
        MixerGroup coll = new MixerGroup();
        coll.mgType = mgType;
        coll.audioSourceList = asList;
        coll.nextFreeSlot = 0;

        mixerGrpList.Add(coll);
    }

    // Take the Audio Source at the group's next free slot, cycling round the list - returns null if the groups aren't set up yet
    private AudioSource FindAvailAudioSourceInGrp(MixerGroupType mixGrp = MixerGroupType.Sfx) {
        if (mixerGrpList == null) {
            return null;
        }

        AudioSource availAS = null;     // default

        // Get list of Audio Sources by looking up type of required group, and take the one at the current free index

        MixerGroup mixerGrpReqd = mixerGrpList[(int)mixGrp];
        availAS = FindAvailAudioSourceUpdateFreeSlotId(mixerGrpReqd.audioSourceList, ref mixerGrpReqd.nextFreeSlot);

        return availAS;
	}

	private AudioSource FindAvailAudioSourceUpdateFreeSlotId(List<AudioSource> asList, ref int nxtFreeSlotId) {
        AudioSource availAS = null;     // default
        int lastSlotIndex = asList.Count-1;
        // The slot to return is read before the index moves, so a call with the index at the last
        // slot returns that source and wraps to 0; with 3 sources the order is 0,1,2,0,1.
        availAS = asList[nxtFreeSlotId];

        // reset to start of sound list
        if (nxtFreeSlotId>=lastSlotIndex) {
            nxtFreeSlotId = 0;
        }
        // next free slot
        else {
            nxtFreeSlotId = nxtFreeSlotId + 1;
        }

        return availAS;
    }

    // Create an audio source with the specific settings required by our game
    // NOTE: Ideally any audio source should either be created in the air using this function, or applied to an existing audiosource on a prefab using SetPropertiesOnAudioSource (had to do this for audiosource added in Inspector)
    // The second approach should be used if you want to play a burst of sounds all at smae time, e.g.. footstep and an attacksound for the unit
    public AudioSource CreateNewAudioSourceWithSettings(AudioSource source, AudioMixerGroup mixerGrp) {
 		// Copies only these settings from the template, added to this object; clip, volume, pitch
 		// and loop keep their defaults until SetPropertiesOnAudioSource runs.
 		AudioSource newAS = this.gameObject.AddComponent<AudioSource>();
        newAS.rolloffMode = source.rolloffMode;
        newAS.maxDistance = source.maxDistance;
        newAS.spatialBlend = source.spatialBlend;
        newAS.dopplerLevel = source.dopplerLevel;
        newAS.priority = source.priority;
		newAS.outputAudioMixerGroup = mixerGrp;
        return newAS;
    }

    // Create an audio source with the specific settings required by our game - always overwrites existing source, to ensure settings are consistent
    // NOTE: Use when you want to play a single sound at a time (e.g. you need to call it every update), so using the settings from a hardcoded audio source on prefab to get property consistency
    public AudioSource CreateAudioSourceOnObject(GameObject parentObj) {
 		AudioSource newAS = parentObj.GetComponent<AudioSource>();

        // if we already had an audiosource on the object, delete it, because we want to replace it with one with consistent Priority etc (that was set up in the code)
        if (newAS != null) {
            Debug.LogWarning("CreateAudioSourceOnObject - object already has AudioSource, destroying it: " + parentObj.name);
            // Destroy takes effect at the end of the frame, so the old and the new AudioSource
            // both sit on the object until then.
            Destroy(newAS);
        }

		newAS = parentObj.AddComponent<AudioSource>();

        newAS.rolloffMode = AudioRolloffMode.Linear;
        newAS.maxDistance = 50f;     // hearable at 50 meters away at max volume (worldspace)
        newAS.spatialBlend = 0.8f;     // 2d = 0.0, 3d == 1.0
        newAS.dopplerLevel = 0.0f;  // dont want pitch shift
        newAS.priority = 128;       // Highest = 0, default 128, lowest 256

        return newAS;
    }


    // We pass Source in as a ref, so it externally passes by reference rather than copying the structure
    // Sometimes we pass a ClipId in, and have Clips stored in the AudioManager/Library file so we can change audio files in one place - Only use this to set the properties - it DOESNT play the clip
    private bool SetPropertiesOnAudioSource(ref AudioSource src, string clipId, int clipIndex = -1, AudioMixerGroup audioMixerGroupToUse = null, float pitch = 1.0f) {
        if (src == null) {
            return false;     // can be null for offscreen rendered units
        }

        // If no audio required for unit, leaveause it actually means sound is set at zero
        if (string.IsNullOrEmpty(clipId)) {        
            return false;
        }

        AudioClipsDirectory.ClipResource cr = GetClipResource(clipId);
        if (cr == null) {
            MissingAudio("Missing ClipResource: " + clipId);
            return false;
        }

        // Index -1 or any out-of-range index picks a random clip from the resource.
        AudioClip foundClip = cr.GetClip(clipIndex);
        if (foundClip == null) {
            MissingAudio("Missing AudioClip, id: " + clipId + " index: " + clipIndex);
            return false;
        }

        if (audioMixerGroupToUse != null) {
            src.outputAudioMixerGroup = audioMixerGroupToUse;
        }

        src.pitch = pitch;
        src.clip = foundClip;
        src.loop = cr.loop;

        // highest = 0, lowest = 256, default 128
        src.priority = (int)cr.priority;
        return true;
    }
    

    // Sets the clip, and plays
    public void PlayAudioOnSource(AudioSource src, string clipId, int clipIndex = -1, AudioMixerGroup audioMixerGroupToUse = null, float pitch = 1.0f) {
        if (SetPropertiesOnAudioSource(ref src, clipId, clipIndex, audioMixerGroupToUse, pitch)) {
            src.Play();
        }
    }


    // FINDS free audiosource in given mixer group and sets it - Needed for lots of 2D audio sources, e.g. traffic driving around - These are siblings of Audio Listener on camera, and pooled into sound groups
    // NOTE: Call Stop2DAudioOnSourcePool() for each mixer group you think there's been a sound played
    public void Play2DAudioOnSourcePool(string clipId, int clipIndex = -1, MixerGroupType poolMixGrpType = MixerGroupType.Sfx, float pitch = 1.0f) {
        AudioSource camSrc = FindAvailAudioSourceInGrp(poolMixGrpType);
        if (camSrc == null) {
            return;
        }

        // Passing null keeps the pool source on the mixer group it was created with.
        PlayAudioOnSource(camSrc, clipId, clipIndex, null, pitch);
    }


    // Stops playing on the pool of audiosources in the camera for the given MixerGroup
    // We use Coroutine for fadeout instead of instant stop to sound nicer
    public void Stop2DAudioOnSourcePool(MixerGroupType poolMixGrpType) {
        MixerGroup mg = mixerGrpList[(int)poolMixGrpType];
        for (int i=0; i<mg.audioSourceList.Count; i++) {
            AudioSource aSource = mg.audioSourceList[i];
		    if (aSource != null) {
                // Each source fades over fadeOutTime, then is stopped and its volume restored.
                StartCoroutine(AudioFadeOut.FadeOut(aSource, fadeOutTime));
            }
	    }
    }
    private float fadeOutTime = 0.1f;      // time in seconds that it takes, remember some of the mixer groups are music, so want to fade out quickly



    // Pass in ClipId and get a clip resource back (loudness, looping, priority, etc etc)
    private AudioClipsDirectory.ClipResource GetClipResource(string clipId) {
        foreach(AudioClipsDirectory.ClipResource audioResource in audioClipsDirectory.audioClips) {
            if (audioResource.id == clipId) {
                // A matching id with an empty clip list returns null at once; later entries with
                // the same id are never checked.
                if (audioResource.clipList.Count == 0) {
                    Debug.LogWarning("Audio clip resource has no audio clips: " + clipId);
                    return null;
                } else {
                    return audioResource;
                }
            }
        }
        
        Debug.LogWarning("Audio clip resource not found: " + clipId);
        return null;
    }

    
    // Pass in ClipId, and clipIndex (-1 for random) and get an audioclip back - e.g. Explosion has multiple clips
    public AudioClip GetClip(string clipId, int clipIndex = -1) {
        AudioClipsDirectory.ClipResource cr = GetClipResource(clipId);
        if (cr == null) {
            return null;
        }

        return cr.GetClip(clipIndex);
    }

    // START TEMP MISSING AUDIO METHODS
    public void MissingAudio(string strMessage = "") {
        if (strMessage.Length > 0) {
            Debug.Log(strMessage);
        } else {
            Debug.Log("MISSING AUDIO");
        }
        
        if (PlayMissingAudioSound) {
        }
    }
    // END TEMP MISSING AUDIO METHODS

    #region MutingAudio
    private bool muted = false;
    private float mutedVolume;

    public bool Muted {
        get { return muted; }
    }

    public void MuteAudio(bool savePrefs) {
        if (savePrefs) {
            // With savePrefs true, repeated calls are ignored, so mutedVolume keeps the pre-mute
            // level instead of the 0 set on the first call.
            if (!muted) {
                muted = true;
                PlayerPrefs.SetInt("MUTED", 1);
                PlayerPrefs.Save();
                mutedVolume = AudioListener.volume;
                AudioListener.volume = 0f;
            }
        } else if (AudioListener.volume > 0f) {
            // Without savePrefs the flag and prefs stay unchanged; a listener already silenced
            // keeps the volume saved before, so a second call does not store 0.
            mutedVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        }
    }

    public void UnmuteAudio(bool savePrefs) {
        if (savePrefs) {
            if (muted) {
                muted = false;
                PlayerPrefs.SetInt("MUTED", 0);
                PlayerPrefs.Save();

                AudioListener.volume = mutedVolume;
            }
        } else {
            // Restores whatever mutedVolume last held; before any mute it is 0, silencing the
            // listener.
            AudioListener.volume = mutedVolume;
        }
    }
    #endregion


	// END NEW AUDIO MANAGER BIT



    // START MAIN MUSIC SEPARATE TO MIXERS

	public void UiClick() {
		Play2DAudioOnSourcePool("BUTTON_TAP", -1, MixerGroupType.Sfx);
	}

    public bool IsBGPlaying() {
        return bgMusic.isPlaying;
    }
    
    // TEMP FUNCTIONS TO PUT TRACK NAME TO CHANGE MUSIC NAMES WITHOUT CHANGING SCENE
    public void PlayAmbientTrack(string ambientTrackName) {
        // GetClip returns null for an unknown id, leaving the music source with no clip.
        bgMusic.clip = GetClip(ambientTrackName);
        bgMusic.Stop();
        bgMusic.Play();
        // Loop is set after Play and the clip resource's own loop flag is not used.
        bgMusic.loop = true;
    }
    public void StopAmbientTrack() {
        bgMusic.Stop();
    }
    // pause/resume use audiosource
    public void PauseAmbientMusic() {
        bgMusic.Pause();
    }
    public void ResumeAmbientTrack() {
        // Play continues from the paused position, or restarts from the beginning if the track was
        // stopped.
        bgMusic.Play();
    }
    // END TEMP FUNCTIONS TO PUT TRACK NAME TO CHANGE MUSIC NAMES WITHOUT CHANGING SCENE

}
