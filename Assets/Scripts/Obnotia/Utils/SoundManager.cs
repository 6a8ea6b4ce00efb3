using System.Collections;
using UnityEngine;

namespace Obnotia.Utils
{
    /// <summary>
    /// Plays music and sound effects, each one on an AudioSource of its own child object.
    /// Sounds that have stopped are removed.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds of the fade out of the music
        /// </summary>
        public const float FADE_OUT_TIME = 2.0f;

        /// <summary>
        /// The current music, null if none
        /// </summary>
        public SoundBehaivour music = null;

        /// <summary>
        /// Every sound playing (SoundBehaivour), music included
        /// </summary>
        public ArrayList sounds = new ArrayList();

        /// <summary>
        /// Creates the manager on a new GameObject
        /// </summary>
        /// <param name="persistent">true to keep it when a scene is loaded</param>
        public static SoundManager create(bool persistent)
        {
            // With persistent, the manager and its child sounds survive a scene load.
            GameObject holder = new GameObject("SoundManager");
            if (persistent)
                DontDestroyOnLoad(holder);
            return holder.AddComponent<SoundManager>();
        }

        /// <summary>
        /// Fades out the music playing and plays a new one
        /// </summary>
        /// <param name="fadeTime">Seconds of the fade in</param>
        public void PlayMusicClip(AudioClip clip, int fadeTime, float volume)
        {
            // The old music fades over FADE_OUT_TIME while the new one fades in, so both play
            // together for a while.
            fadeOutAllMusic();
            music = Play(clip, true);
            // Set to 0 first, because volume() fades from the current volume.
            music.audio.volume = 0f;
            music.volume(volume, fadeTime);
        }

        /// <summary>
        /// Plays a sound effect
        /// </summary>
        public SoundBehaivour PlaySfxAudioClip(AudioClip clip, float volume)
        {
            SoundBehaivour sound = Play(clip, false);
            sound.audio.volume = volume;
            return sound;
        }

        /// <summary>
        /// Fades out and stops every music
        /// </summary>
        public void fadeOutAllMusic()
        {
            foreach (SoundBehaivour sound in sounds)
            {
                if (sound.isMusic)
                    sound.volume(0f, FADE_OUT_TIME);
            }
            // Fading music stays in sounds until it stops; only this reference is dropped.
            music = null;
        }

        public void Update()
        {
            // Goes backwards, so RemoveAt does not shift entries that are still to be checked.
            for (int i = sounds.Count - 1; i >= 0; i--)
            {
                SoundBehaivour sound = (SoundBehaivour)sounds[i];
                // Play never sets loop, so music is also removed when its clip ends, as is any
                // sound stopped by a fade to 0.
                if (!sound.audio.isPlaying)
                {
                    sounds.RemoveAt(i);
                    if (sound == music)
                        music = null;
                    Destroy(sound.gameObject);
                }
            }
        }

        private SoundBehaivour Play(AudioClip clip, bool isMusic)
        {
            // The child object is named after the clip, so a null clip throws here.
            GameObject holder = new GameObject(clip.name);
            holder.transform.parent = transform;
            holder.AddComponent<AudioSource>().clip = clip;
            SoundBehaivour sound = holder.AddComponent<SoundBehaivour>();
            sound.isMusic = isMusic;
            sound.audio.Play();
            sounds.Add(sound);
            return sound;
        }
    }
}
