using System.Collections.Generic;
using UnityEngine;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game
{
	/// <summary>
	/// Sound data to link between model and view.
	/// </summary>
	internal class SoundLinked
	{
		public AudioClip audioClip;
		public float volume;
		public bool loop;
		public bool isBg;
		public string path;
		public bool isVO;

		public SoundLinked(AudioClip clip, SoundData sndData)
		{
			this.audioClip = clip;
			this.volume = sndData.volume;
			this.isBg = sndData.isBg;
			this.loop = sndData.loop;
			this.path = sndData.path;
			this.isVO = sndData.isVo;
		}
	}

	/// <summary>
	/// This class simplify the audio system in the game. 
	/// </summary>
	internal class AudioManager
	{
		public const string SND_BTN_PLAY = "snd_bighero6_play";
		public const string SND_BTN_OVER = "snd_bighero6_over";
		public const string SND_BTN = "snd_bighero6_buttons";
		public const int DEFAULT_FADE_TIME = 2;	// fade-in time that PlaySound uses unless told otherwise

		private static AudioManager m_instance = null;

		private SoundManager m_soundManager;
		private bool m_musicIsDimmed;
		private bool m_musicIsLouder;
		private Dictionary<string, SoundLinked> m_dataSounds;
		private static bool m_isSoundMuted = false;
		private static bool m_isMusicMuted = false;
		private static bool m_isVOEnabled = true;

		/// <summary>
		/// Returns the status of sounds (on/off) 
		/// </summary>
		public static bool muteFx
		{
			get { return m_isSoundMuted; }
		}

		/// <summary>
		/// Returns the status of music (on/off) 
		/// </summary>
		public static bool muteBg
		{
			get { return m_isMusicMuted; }
		}
		
		/// <summary>
		/// Returns the status of vo (on/off) 
		/// </summary>
		public static bool voEnabled
		{
			get { return m_isVOEnabled; }
			set { m_isVOEnabled = value; }
		}

		/// <summary>
		/// Get a singleton instance of the class AudioManager.
		/// </summary>
		public static AudioManager instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// Constructor that create the audio manager, it is private for avoid that clients create a new instance.
		/// </summary>
		private AudioManager(GameObject objectParent, SoundData[] data)
		{
			// Clips start as null and are loaded on first use in PlaySound.
			m_soundManager = SoundManager.create(true);
			m_dataSounds = new Dictionary<string, SoundLinked>();
			// The loop runs backwards, so if two entries share a name, the one earliest in the
			// array is written last and wins.
			for (int i = data.Length - 1; i >= 0; i--)
			{
				m_dataSounds[data[i].name] = new SoundLinked(null, data[i]);
			}
			m_musicIsDimmed = false;
			m_musicIsLouder = false;
		}

		/// <summary>
		/// Create an singleton instance of the class AudioManager.
		/// </summary>
		public static AudioManager Create(GameObject gameObject, SoundData[] data)
		{
			// Later calls return the existing instance and ignore their arguments until Free
			// clears it.
			if (m_instance == null)
			{
				m_instance = new AudioManager(gameObject, data);
			}
			return m_instance;
		}

		/// <summary>
		/// Dim the music volume to highlight the sound.
		/// </summary>
		public void DecreaseMusicVolume(bool decrease)
		{
			if (m_soundManager.music != null)
			{
				if (decrease && !m_musicIsDimmed)
				{
					// The music is divided by 3 here and multiplied by 3 on restore, e.g. 0.9
					// becomes 0.3 and then 0.9 again. The flag stops repeated calls from dividing
					// twice. Non-music sounds are silenced and later reset to their defaultVolume.
					m_soundManager.music.audio.volume /= 3.0f;
					for (int i = m_soundManager.sounds.Count - 1; i >= 0; i--)
					{
						if (!((SoundBehaivour)m_soundManager.sounds[i]).isMusic)
						{
							((SoundBehaivour)m_soundManager.sounds[i]).audio.volume = 0.0f;
						}
					}
					m_musicIsDimmed = true;
				}
				if (!decrease && m_musicIsDimmed)
				{
					m_soundManager.music.audio.volume *= 3.0f;
					for (int i = m_soundManager.sounds.Count - 1; i >= 0; i--)
					{
						if (!((SoundBehaivour)m_soundManager.sounds[i]).isMusic)
						{
							((SoundBehaivour)m_soundManager.sounds[i]).audio.volume = ((SoundBehaivour)m_soundManager.sounds[i]).defaultVolume;
						}
					}
					m_musicIsDimmed = false;
				}
			}

		}

		/// <summary>
		/// Lift the music volume to highlight the sound.
		/// </summary>
		public void IncreaseMusicVolume(bool increase)
		{
			if (m_soundManager.music != null)
			{
				if (increase && !m_musicIsLouder)
				{
					// The flag keeps the 1.75 factor from compounding, e.g. 0.4 becomes 0.7 and
					// then 0.4 again. Combined with the dimming above, 0.9 / 3 * 1.75 gives 0.525.
					m_soundManager.music.audio.volume *= 1.75f;
					m_musicIsLouder = true;
				}
				if (!increase && m_musicIsLouder)
				{
					m_soundManager.music.audio.volume /= 1.75f;
					m_musicIsLouder = false;
				}
			}
		}

		/// <summary>
		/// Play a sound that is register in the XML otherwise shows a error in console.
		/// </summary>
		/// <param name="idSound">Sound's Id that it's defined in XML Sounds.Sound.name</param>
		/// <param name="fadeTime">Time of fade-in</param>
		/// <returns>Return a AudioSource</returns>
		public AudioSource PlaySound(string idSound, int fadeTime = DEFAULT_FADE_TIME)
		{
			// Callers must handle null both for an unknown id and for voice-over while it is
			// disabled.
			if (!m_dataSounds.ContainsKey(idSound))
			{
				SApplication.Warn("AudioManager::PlaySound() - Sound no registered: '" + idSound + "'");
				return null;
			}

			AudioSource source = null;
			SoundLinked sndL = m_dataSounds[idSound];
			// This returns before the clip is loaded, so a disabled voice-over clip is never
			// loaded.
			if (sndL.isVO && !m_isVOEnabled)
			{
				return null;
			}
			if (sndL.audioClip == null)
			{
				// The loaded clip is kept in the SoundLinked entry for later plays. If the path
				// gives no AudioClip, the field stays null and the load is tried again on the next
				// play.
				sndL.audioClip = Resources.Load(sndL.path, typeof(AudioClip)) as AudioClip;
			}
			if (sndL.isBg)
			{
				m_soundManager.PlayMusicClip(sndL.audioClip, fadeTime, sndL.volume);
				if (m_soundManager.music != null)
				{
					m_soundManager.music.audio.loop = sndL.loop;
					// New sources take the current mute flags, so sounds started after SetMute
					// stay muted.
					m_soundManager.music.audio.mute = m_isMusicMuted;
					source = m_soundManager.music.audio;
				}
			}
			else
			{
				SoundBehaivour sbhvr = m_soundManager.PlaySfxAudioClip(sndL.audioClip, sndL.volume);
				if (sbhvr != null)
				{
					// defaultVolume is what DecreaseMusicVolume(false) restores non-music sounds
					// to.
					sbhvr.defaultVolume = sndL.volume;
					sbhvr.volume(sndL.volume, 0.0f);
					sbhvr.audio.loop = sndL.loop;
					sbhvr.audio.mute = m_isSoundMuted;
					source = sbhvr.audio;
				}
			}
			return source;
		}

		/// <summary>
		/// Play randomly a sound in the list of names given.
		/// </summary>
		/// <param name="idSounds">de sounds ids</param>
		public void PlaySoundRandomly(params string[] idSounds)
		{
			// An empty list throws, since any index into a zero-length array is out of range.
			string id = idSounds[SCommon.GetRandom(0, idSounds.Length)];
			PlaySound(id);
		}

		/// <summary>
		/// Check if there is a sound that is registered playing.
		/// </summary>
		/// <param name="idSound">Sound's Id</param>
		/// <returns>True when it's playing otherwise False</returns>
		public bool IsPlayingSound(string idSound)
		{
			if (!m_dataSounds.ContainsKey(idSound))
			{
				SApplication.Warn("AudioManager::PlaySound() - Sound no registered: '" + idSound + "'");
				return false;
			}
			SoundLinked sndL = m_dataSounds[idSound];
			// A clip that was never loaded has never been started through PlaySound, so it cannot
			// be playing.
			if (sndL.audioClip == null)
			{
			    return false;
			}
			if (sndL.isBg)
			{
				// For background entries only the current music source is checked, whatever clip
				// it holds.
				return m_soundManager.music != null && m_soundManager.music.audio.isPlaying;
			}
			else
			{
				for (int i = m_soundManager.sounds.Count - 1; i >= 0; i--)
				{
					// Sounds are matched by clip name, and the last matching entry in the list
					// decides the result.
					if (((SoundBehaivour)m_soundManager.sounds[i]).clip.name == sndL.audioClip.name)
					{
						return ((SoundBehaivour)m_soundManager.sounds[i]).audio.isPlaying;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Stop a sound that is playing. It will work only if sounds are in the list of local sounds.
		/// O sólo funcionará con aquellos que se hayan lanzado via PlaySound().
		/// </summary>
		public void StopSound(string idSound)
		{
			if (!m_dataSounds.ContainsKey(idSound))
			{
				return;
			}
			if (m_dataSounds[idSound].audioClip == null)
			{
			    return;
			}
			// If the clip matches the current music, all music fades out. Otherwise only the last
			// matching effect in the list is stopped, with its loop cleared first.
			if (m_soundManager.music != null && m_soundManager.music.clip.name == m_dataSounds[idSound].audioClip.name)
			{
				m_soundManager.fadeOutAllMusic();
			}
			else
			{
				for (int i = m_soundManager.sounds.Count - 1; i >= 0; i--)
				{
					if (((SoundBehaivour)m_soundManager.sounds[i]).clip.name == m_dataSounds[idSound].audioClip.name)
					{
						((SoundBehaivour)m_soundManager.sounds[i]).audio.loop = false;
						((SoundBehaivour)m_soundManager.sounds[i]).audio.Stop();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Set mute for music and sound.
		/// </summary>
		/// <param name="mute"></param>
		public void SetMute(bool mute)
		{
			if (m_soundManager.music != null)
			{
				m_soundManager.music.audio.mute = mute;
			}
			for (int i = m_soundManager.sounds.Count - 1; i >= 0; i--)
			{
				((SoundBehaivour)m_soundManager.sounds[i]).audio.mute = mute;
			}
			// Both flags follow one switch, and PlaySound copies them onto every new source.
			m_isSoundMuted = mute;
			m_isMusicMuted = mute;
		}
		
		/// <summary>
		/// Destroys the instance of the Audio Manager.
		/// </summary>
		public void Free()
		{
		    // Clearing the static instance lets Create build a new manager afterwards.
		    m_dataSounds = null;
			m_soundManager = null;
			m_instance = null;
		}
	}
}
