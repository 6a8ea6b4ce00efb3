// Stands in for Unity's AudioSource and AudioClip: they keep their values and play no sound.
// A source "plays" its clip for the clip's length (in real time, as audio ignores Time.timeScale, divided by the
// pitch) unless it loops; isPlaying tells so.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public const float BlankLength = 1f;     // a blank placeholder clip (the repo has no audio)

        /// <summary>
        /// Always one second, unlike Unity, where it comes from the audio.
        /// </summary>
        public float length { get; } = BlankLength;
    }

    public class AudioSource : Behaviour
    {
        float m_volume = 1f;
        bool m_playing;
        float m_startTime;

        public AudioClip clip { get; set; }
        public float volume { get { return m_volume; } set { m_volume = Math.Clamp(value, 0f, 1f); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || (Time.unscaledTime - m_startTime) * Math.Abs(pitch) < clip.length); }
        }

        public void Play()
        {
            m_playing = clip != null;
            m_startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
