/*
 * Plays game sounds through a pool of eight sources and loops music on a separate ninth source.
 * Clips are found by scanning the inspector-filled list for an entry whose trigger matches the
 * request. Music and effect volumes are kept in properties, applied to the sources and written to
 * PlayerPrefs on every change. Awake reads the saved volumes back, so the sources must exist
 * before any volume call. A shared time scale sets every source's pitch, and one-shot pitches are
 * multiplied by the music source's pitch so effects follow that scale.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
	[Serializable]
	public class AudioFile
	{
		public AudioTrigger trigger;
		public AudioClip clip;
	};

	/// <summary>
	/// Several entries may share a trigger, and both lookups skip null entries.
	/// </summary>
	public List<AudioFile> m_AudioClips = new List<AudioFile>();

	private List<AudioSource> m_audioSources = new List<AudioSource>();
	private AudioSource m_musicSource;
	private bool m_bMusicPlaying = false;

	public float m_musicVolume { get; private set; }
	public float m_sfxVolume { get; private set; }

	public enum AudioTrigger
	{
		Jump = 0,
		Land = 1,
		Perfect = 2,
		Dead = 3,
		GameStart = 4,
		ButtonClick = 5,
		SpeedUp = 6,
		PerfectSet = 7,
		ChallengeComplete = 8,
		WindowShow = 9,
		WindowHide = 10,
		TimeDilation = 11,
		Music = 12,
		Death = 13,
		Respawn = 14,
		LimboMusic = 15,
	};

	void Awake()
	{
		// Eight sources cap how many effects can play at once, and Play drops any request made
		// while all eight are busy.
		for (int i = 0; i < 8; i++)
		{
			GameObject newAudioSourceGO = new GameObject("AudioSource_" + i);
			AudioSource source = newAudioSourceGO.AddComponent<AudioSource>();
			source.transform.parent = transform;
			m_audioSources.Add(source);
		}

		GameObject newMusicAudioSourceGO = new GameObject("Music_");
		m_musicSource = newMusicAudioSourceGO.AddComponent<AudioSource>();
		m_musicSource.transform.parent = transform;

		float soundVolume = PlayerPrefs.GetFloat("soundVolume", 1); // SFX
		float musicVolume = PlayerPrefs.GetFloat("musicVolume", 1); // Music

		SetSFXVolume(soundVolume);
		SetMusicVolume(musicVolume);
	}

	public bool ToggleMusic()
	{
		if (m_musicVolume > 0)
		{
			SetMusicVolume(0);
		}
		else
		{
			SetMusicVolume(1);
		}
		return m_musicVolume > 0;
	}

	public bool ToggleSFX()
	{
		if (m_sfxVolume > 0)
		{
			SetSFXVolume(0);
		}
		else
		{
			SetSFXVolume(1);
		}
		return m_sfxVolume > 0;
	}

	public void StartMusic(AudioTrigger musicTrigger = AudioTrigger.Music)
	{
		foreach (AudioFile af in m_AudioClips)
		{
			if (af == null)
				continue;

			if (af.trigger == musicTrigger)
			{
				m_bMusicPlaying = true;
				// This reads the value SetMusicVolume last saved, so a muted setting of 0 keeps
				// restarted music silent.
				m_musicSource.volume = PlayerPrefs.GetFloat("musicVolume", 1f);
				m_musicSource.clip = af.clip;
				m_musicSource.loop = true;
				m_musicSource.Play();
			}
		}
	}

	public void StopMusic(bool fade = true)
	{
		m_bMusicPlaying = false;

		if (fade)
			StartCoroutine(FadeMusic());
		else
			m_musicSource.Stop();
	}

	IEnumerator FadeMusic()
	{
		// Volume falls by the frame time each frame, so a fade from 1 takes about one second. A
		// StartMusic call sets the flag again and ends the loop early.
		while (!m_bMusicPlaying && m_musicSource.volume > 0f && m_musicSource.isPlaying)
		{
			m_musicSource.volume -= Time.deltaTime;

			if (m_musicSource.volume <= 0f)
				m_musicSource.Stop();

			yield return new WaitForEndOfFrame();
		}
	}

	public void PauseMusic( bool pause )
	{
		if( pause )
			m_musicSource.Pause();
		else
			m_musicSource.UnPause();
	}

	public void SetTimeScale(float timeScale)
	{
		foreach (AudioSource audioSource in m_audioSources)
		{
			audioSource.pitch = timeScale;
		}

		m_musicSource.pitch = timeScale;
	}

	public void SetMute(bool muted, bool temporary = false)
	{
		if (muted)
		{
			SetSFXVolume(0);
			SetMusicVolume(0);
		}
		else
		{
			SetSFXVolume(1);
			SetMusicVolume(1);
		}
	}

	public void SetMusicVolume(float volume)
	{
		m_musicVolume = volume;
		m_musicSource.volume = volume;
		PlayerPrefs.SetFloat("musicVolume", volume);
	}

	public void SetSFXVolume(float volume)
	{
		m_sfxVolume = volume;
		foreach (AudioSource aS in m_audioSources)
		{
			aS.volume = volume;
		}
		PlayerPrefs.SetFloat("soundVolume", volume);
	}

	public void Play(AudioTrigger trigger, float pitch = 1f)
	{
		AudioSource source = GetFreeSource();
		if (source == null)
			return;

		foreach (AudioFile af in m_AudioClips)
		{
			if (af == null)
				continue;

			if (af.trigger == trigger)
			{
				// For example, a 1.05 jump pitch at a time scale of 0.5 plays at 0.525. When
				// several entries match, each one overwrites the clip and restarts playback, so
				// the last match is the one heard.
				source.pitch = pitch * m_musicSource.pitch;
				source.clip = af.clip;
				source.Play();
			}
		}
	}

	private AudioSource GetFreeSource()
	{
		foreach (AudioSource aS in m_audioSources)
		{
			if (!aS.isPlaying)
			{
				return aS;
			}
		}
		return null;
	}
}
