using UnityEngine;

/// <summary>
/// Turns music and sound effects on or off (true = on) by moving the mixer to the snapshot that
/// fits both settings.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private MixLevels m_mixLevels;

    private bool m_musicOn = true;
    private bool m_soundFXOn = true;

    public bool ToggleMusic
    {
        set
        {
            m_musicOn = value;
            ApplyLevels();
        }
    }

    public bool ToggleSoundFX
    {
        set
        {
            m_soundFXOn = value;
            ApplyLevels();
        }
    }

    private void ApplyLevels()
    {
        if (m_musicOn && m_soundFXOn)
        {
            m_mixLevels.DefaultLevels();
        }
        else if (m_soundFXOn)
        {
            m_mixLevels.MuteMusic();
        }
        else if (m_musicOn)
        {
            m_mixLevels.MuteSfx();
        }
        else
        {
            m_mixLevels.MuteAll();
        }
    }
}
