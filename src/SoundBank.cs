using UnityEngine;

public enum EAudioType { None, Sounds, Track }
public enum ESoundType { None, Hero, Interface, Secondary }
public enum ETrackType { None, Ambience, Music }

/// <summary>
/// What an AudioPlayer plays: its clips and the kind of audio, which picks the mixer group.
/// SoundType is read for Sounds, TrackType for a Track.
/// </summary>
[System.Serializable]
public class SoundBank
{
    public EAudioType AudioType;
    public ESoundType SoundType;
    public ETrackType TrackType;

    /// <summary>
    /// One of these is picked at random on each play; needs at least one clip.
    /// </summary>
    public AudioClip[] Clips;
}
