using UnityEngine;

/// <summary>
/// Plays its SoundBank through an AudioSource routed to the bank's mixer group. A track loops.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    [SerializeField]
    private SoundBank m_soundBank;
    [SerializeField]
    private MixLevels m_mixLevels;
    [SerializeField]
    private AudioSource m_audioSource;

    public void Play()
    {
        m_audioSource.outputAudioMixerGroup = m_mixLevels.GetMixerGroup(m_soundBank);
        m_audioSource.clip = m_soundBank.Clips[Random.Range(0, m_soundBank.Clips.Length)];
        m_audioSource.loop = m_soundBank.AudioType == EAudioType.Track;
        m_audioSource.Play();
    }

    public void Stop()
    {
        m_audioSource.Stop();
    }
}
