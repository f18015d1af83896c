/*
 * Central sound player. At Awake it loads every clip under the Resources folder "Sounds" into a
 * table keyed by name. It plays one-shots, one shared looping source, or extra looping child
 * objects keyed by a postfix. A delayed loop request is counted down in Update and then replayed
 * through PlayLoopSound with no delay. Clips are looked up by name, so a clip passed in plays only
 * if a loaded clip has the same name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

[RequireComponent(typeof(AudioSource))]
public class LuxAudioPlayer : MonoBehaviour
{
    public static LuxAudioPlayer Instance;

    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;

    public AudioSource[] sources;

    /// <summary>
    /// A second loaded clip with a name already present makes Add throw.
    /// </summary>
    private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    private SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject>();

    private bool isSoundMuted = false;
    private float delayedLoopPlay = 0;
    private float delayedPlay = 0;
    private AudioClip delayedLoopClip;
    private AudioClip delayedClip;
    /// <summary>
    /// Set when a delayed loop is requested; Update only counts down while it is true.
    /// </summary>
    private bool canStop = false;


    void Awake() {
        Instance = this;
        GetAllSounds();
    }

    void Start() {

    }

    void Update() {
        // Example: PlayLoopSound(clip, 1.5f) sets 1.5; once frame times add up to 1.5 s the value
        // reaches zero and the clip goes to the shared loop source.
        if (delayedLoopPlay > 0 && canStop) {
            delayedLoopPlay -= Time.deltaTime;
            if (delayedLoopPlay <= 0) {
                delayedLoopPlay = 0;
                PlayLoopSound(delayedLoopClip);
            }
        }
    }
    
    void GetAllSounds()
    {
        UnityEngine.Object[] loadedClips = Resources.LoadAll("Sounds");
        if (loadedClips.Length > 0)
            foreach (AudioClip clip in loadedClips)
                sounds.Add(clip.name, clip);
        else
            Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
                oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
            else
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
        }
        else
            Debug.LogWarning("Audioclip not attached to script");
    }

    public void PlayLoopSound(AudioClip clip, float delay = 0, string postfix = "") {
        if (clip) {
            if (sounds.ContainsKey(clip.name)) {
                if (delay == 0) {
                    if (postfix == string.Empty) {
                        // An already playing shared loop is left alone, so a call with a different
                        // clip does not replace it.
                        if (loopSoundSource.isPlaying == false) {
                            loopSoundSource.clip = sounds[clip.name];
                            loopSoundSource.loop = true;
                            loopSoundSource.Play();
                        }
                    }
                    else {
                        // The postfix is the key StopLoopSound uses; reusing a postfix still in
                        // the list makes SortedList.Add throw.
                        CreateLoopObject(clip, postfix);
                    }
                }
                else {
                    // A later delayed call overwrites this one. When it fires, the postfix is
                    // dropped and the clip goes to the shared loop source.
                    delayedLoopPlay = delay;
                    delayedLoopClip = clip;
                    canStop = true;
                }
            }
            else
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
        }
        else
            Debug.LogWarning("Audioclip not attached to script");
    }

    void CreateLoopObject(AudioClip clip, string postfix) {
        GameObject newObject = new GameObject();
        newObject.transform.parent = transform;
        newObject.AddComponent<AudioSource>();
        newObject.name = "LoopSoundObject_" + postfix;
        newObject.GetComponent<AudioSource>().clip = sounds[clip.name];
        newObject.GetComponent<AudioSource>().loop = true;
        newObject.GetComponent<AudioSource>().Play();

        loopObjectsList.Add(postfix, newObject);
    }

    public void StopLoopSound(string postfix = "") {
        if (postfix == string.Empty) {
            loopSoundSource.Stop();
            loopSoundSource.loop = false;
            loopSoundSource.clip = null;
            // Stopping the shared loop also cancels a pending delayed loop so it cannot start
            // afterwards.
            StopDelayedSound();
        }
        else {
            if (loopObjectsList.ContainsKey(postfix)) {
                Destroy(loopObjectsList[postfix].gameObject);
                loopObjectsList.Remove(postfix);
            }
        }
    }

    void StopDelayedSound() {
        if (canStop) {
            canStop = false;
            delayedLoopPlay = 0;
            delayedLoopClip = null;
        }
    }

    public void MuteSounds(bool flag)
    {
        // Only sources listed in the array are muted; loop child objects made by CreateLoopObject
        // are not added to it.
        foreach (var source in sources)
            source.mute = flag;
    }

    public void SetLoopPitch(float value)    {
        loopSoundSource.pitch = value;
    }

    public void SetLoopVolume(float value) {
        loopSoundSource.volume = value;
        // Unlike pitch, volume also reaches every postfix loop object.
        if (loopObjectsList.Count > 0) {
            foreach (GameObject obj in loopObjectsList.Values) {
                obj.GetComponent<AudioSource>().volume = value;
            }
        }
    }
}
