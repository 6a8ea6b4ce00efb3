using UnityEngine;

namespace Obnotia.Utils
{
    /// <summary>
    /// A sound of the SoundManager: its AudioSource (audio) and volume fades (in game time)
    /// </summary>
    public class SoundBehaivour : MonoBehaviour
    {
        public bool isMusic = false;

        /// <summary>
        /// Volume to restore the sound to
        /// </summary>
        public float defaultVolume = 1.0f;

        private float m_fromVolume;
        private float m_toVolume;
        private float m_fadeTime = 0f;
        private float m_fadeElapsed = 0f;

        public AudioClip clip { get { return audio.clip; } }

        /// <summary>
        /// Fades the volume; a fade to 0 stops the sound at its end
        /// </summary>
        /// <param name="to">Final volume</param>
        /// <param name="time">Seconds of the fade, 0 to set the volume at once</param>
        public void volume(float to, float time)
        {
            // The fade starts from the current volume, so a call made mid-fade goes on from where
            // the sound is.
            m_fromVolume = audio.volume;
            m_toVolume = to;
            m_fadeTime = time;
            m_fadeElapsed = 0f;
            if (time <= 0f)
                audio.volume = to;
            if (time <= 0f && to == 0f)
                audio.Stop();
        }

        public void Update()
        {
            if (m_fadeElapsed >= m_fadeTime || Time.timeScale == 0f)    // no fade, or the game paused: the volume is left as set
                return;

            m_fadeElapsed += Time.deltaTime;
            // Min holds the target when the last frame overshoots; a fade from 1 to 0 over 2 s
            // gives 0.5 after 1 s.
            audio.volume = m_fromVolume + (m_toVolume - m_fromVolume) * Mathf.Min(1f, m_fadeElapsed / m_fadeTime);
            // Only a fade to exactly 0 stops the sound, and SoundManager then removes it.
            if (m_fadeElapsed >= m_fadeTime && m_toVolume == 0f)
                audio.Stop();
        }
    }
}
