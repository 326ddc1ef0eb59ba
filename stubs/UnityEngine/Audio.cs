// Stand-in for the Unity engine's audio: AudioClip, AudioSource and UnityEngine.Audio's mixer, groups
// and snapshots. Nothing is heard; the mixer records (and prints) which snapshot is active.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [System.NonSerialized] bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public void Play() { m_playing = true; }

        public void Stop() { m_playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();

        /// <summary>Group paths below the master, e.g. "Music" or "SFX/Hero".</summary>
        public AudioMixer(params string[] a_groupPaths)
        {
            foreach (string t_path in a_groupPaths)
            {
                m_groups.Add(new AudioMixerGroup { name = t_path, audioMixer = this });
            }
        }

        /// <summary>The snapshot the last TransitionTo moved to.</summary>
        public AudioMixerSnapshot ActiveSnapshot { get; internal set; }

        public AudioMixerSnapshot CreateSnapshot(string a_name)
        {
            return new AudioMixerSnapshot { name = a_name, audioMixer = this };
        }

        /// <summary>Every group whose path contains a_subPath.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string a_subPath)
        {
            return m_groups.FindAll(t_group => t_group.name.Contains(a_subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        public void TransitionTo(float a_timeToReach)
        {
            audioMixer.ActiveSnapshot = this;
            System.Console.WriteLine("[Audio] mixer " + audioMixer.name + " moved to snapshot " + name);
        }
    }
}
