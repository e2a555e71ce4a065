/*
 * Plays the game's sounds by event. Music events replace the music on the music source, StopMusic
 * stops it, and every other event plays its clip once on the effects source. Clips are listed in
 * the order of AudioEvent.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public enum AudioEvent {
        StopMusic,
        MenuMusic,
        CrowdAmbiance,
        AtmosBreak,
        TacticBreak,
        TacticResume,
        WhistleStart,
        WhistleEnd,
        Goal,
        ButtonClick,
        Upgrade,
        ActionAdded,
    }

    public static AudioManager instance;

    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip[] clips;

    void Awake() {
        instance = this;
    }

    public void Play(AudioEvent audioEvent) {
        switch(audioEvent) {
        case AudioEvent.StopMusic:
            musicSource.Stop();
            break;
        case AudioEvent.MenuMusic:
        case AudioEvent.CrowdAmbiance:
        case AudioEvent.AtmosBreak:
        case AudioEvent.TacticBreak:
            musicSource.clip = GetClip(audioEvent);
            musicSource.loop = true;
            musicSource.Play();
            break;
        default:
            AudioClip clip = GetClip(audioEvent);
            if(clip != null) {
                effectsSource.PlayOneShot(clip);
            }
            break;
        }
    }

    AudioClip GetClip(AudioEvent audioEvent) {
        int i = (int)audioEvent;
        if(clips == null || i >= clips.Length) {
            return null;
        }
        return clips[i];
    }
}
