/*
 * Switches audio mixer snapshots to mute sound effects, music or everything, or to restore the
 * default levels, each as a one-second fade. It also routes a SoundBank to a mixer group. The
 * audio type chooses between sounds and tracks, the sound or track type chooses a group name, and
 * the master mixer is searched for groups matching that name, taking the first result. A None or
 * unrecognised type logs an error and yields null.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MixLevels : MonoBehaviour
{
    //reference to our main audioMixer 
    [SerializeField]
    private AudioMixer m_masterMixer;

    //reference to the different snapshots
    [SerializeField]
    private AudioMixerSnapshot m_defaultSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteSfxSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteMusicSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteAllSnapshot;

    //fade time when we transition between snapshots
    private float transitionInSeconds = 1.0f;

    /// <summary>
    /// These sub-path strings are passed to FindMatchingGroups, so they must match group names in
    /// the master mixer.
    /// </summary>
    static string MUSIC = "Music";
    static string AMBIENCE = "Ambience";

    static string HERO = "Hero";
    static string SECONDARY = "Secondary";
    static string INTERFACE = "Interface";

    private void Start()
    {
        GetMixerGroups(MUSIC);
    }

    public void MuteSfx()
    {
        // TransitionTo blends from the mixer's current state over transitionInSeconds, so calling
        // another of these methods mid-fade starts a new blend toward that snapshot.
        m_muteSfxSnapshot.TransitionTo(transitionInSeconds);
    }

    public void MuteMusic()
    {
        m_muteMusicSnapshot.TransitionTo(transitionInSeconds);
    }

    public void MuteAll()
    {
        m_muteAllSnapshot.TransitionTo(transitionInSeconds);
    }

    public void DefaultLevels()
    {
        m_defaultSnapshot.TransitionTo(transitionInSeconds);
    }

    /// <summary>
    /// Returns null when the audio type is neither Sounds nor Track, and also when the sound or
    /// track type is None or unrecognised, so callers must handle a null group.
    /// </summary>
    public AudioMixerGroup GetMixerGroup(SoundBank a_soundBank)
    {
        if (a_soundBank.AudioType == EAudioType.Sounds)
        {
            return GetMixerFromSoundType(a_soundBank.SoundType);
        }
        else if (a_soundBank.AudioType == EAudioType.Track)
        {
            return GetMixerFromTrackType(a_soundBank.TrackType);
        }
        return null;
    }

    private AudioMixerGroup GetMixerFromSoundType(ESoundType a_soundType)
    {
        AudioMixerGroup mixer = null;
        switch (a_soundType)
        {
            case ESoundType.Hero:
                // FindMatchingGroups can return several groups for one sub-path, and only the
                // first element is used, so the named group must exist in the master mixer.
                mixer = GetMixerGroups(HERO)[0];
                break;
            case ESoundType.Interface:
                mixer = GetMixerGroups(INTERFACE)[0];
                break;
            case ESoundType.Secondary:
                mixer = GetMixerGroups(SECONDARY)[0];
                break;
            // None and any unlisted value both log the same error and leave mixer null.
            case ESoundType.None:
                Debug.LogError("Audio type is 'Sounds' but no sound type is specified");
                break;
            default:
                Debug.LogError("Audio type is 'Sounds' but no sound type is specified");
                break;
        }
        return mixer;
    }

    private AudioMixerGroup GetMixerFromTrackType(ETrackType a_trackType)
    {
        AudioMixerGroup mixer = null;
        switch (a_trackType)
        {
            case ETrackType.Ambience:
                mixer = GetMixerGroups(AMBIENCE)[0];
                break;
            case ETrackType.Music:
                mixer = GetMixerGroups(MUSIC)[0];
                break;
            // As with sounds, a None or unlisted track type logs an error and returns null.
            case ETrackType.None:
                Debug.LogError("Audio type is 'Track' but no track type is specified");
                break;
            default:
                Debug.LogError("Audio type is 'Track' but no track type is specified");
                break;
        }
        return mixer;
    }


    /// <summary>
    /// Each call searches the mixer again by sub-path; no results are cached between lookups.
    /// </summary>
    private AudioMixerGroup[] GetMixerGroups(string a_subpath)
    {
        AudioMixerGroup[] mixers = m_masterMixer.FindMatchingGroups(a_subpath);
        return mixers;
    }
}
