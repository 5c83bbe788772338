using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理: plays sound effects and background music through AudioSource components on its own
/// GameObject. Volumes come from PlayerManager.MusicVolume / SoundVolume (0 = off, 1 = on).
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	private AudioSource _SoundSource;
	private List<AudioSource> _MusicSources = new List<AudioSource>();

	private AudioSource SoundSource
	{
		get
		{
			if (_SoundSource == null)
			{
				_SoundSource = gameObject.AddComponent<AudioSource>();
				_SoundSource.loop = false;
				_SoundSource.volume = Singleton<PlayerManager>.Instance.SoundVolume;
			}
			return _SoundSource;
		}
	}

	/// <summary>
	/// Plays a one-shot sound effect at the sound volume. A null clip is ignored.
	/// </summary>
	public void PlaySound(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		AudioSource source = SoundSource;
		source.volume = Singleton<PlayerManager>.Instance.SoundVolume;
		source.PlayOneShot(clip);
	}

	/// <summary>
	/// Starts a looping music track on a new AudioSource at the music volume and returns that
	/// source, so the caller can stop it later with StopSound. A null clip returns null.
	/// </summary>
	public AudioSource PlayMusic(AudioClip clip)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.volume = Singleton<PlayerManager>.Instance.MusicVolume;
		source.Play();
		_MusicSources.Add(source);
		return source;
	}

	/// <summary>
	/// Stops a source returned by PlayMusic and removes it.
	/// </summary>
	public void StopSound(AudioSource source)
	{
		if (source == null)
		{
			return;
		}
		source.Stop();
		if (_MusicSources.Remove(source))
		{
			Destroy(source);
		}
	}

	/// <summary>
	/// Sets the volume of every playing music track.
	/// </summary>
	public void ChangeMusicVolume(float volume)
	{
		for (int i = _MusicSources.Count - 1; i >= 0; i--)
		{
			if (_MusicSources[i] == null)
			{
				_MusicSources.RemoveAt(i);
				continue;
			}
			_MusicSources[i].volume = volume;
		}
	}

	/// <summary>
	/// Sets the volume of sound effects.
	/// </summary>
	public void ChangeSoundVolume(float volume)
	{
		SoundSource.volume = volume;
	}
}
