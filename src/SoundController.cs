/*
 * Collects child audio sources by GameObject name and plays or adjusts them by that name; Init
 * must run before lookups.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
	private static SoundController _instance;
	public static SoundController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SoundController>();
			}
			return _instance;
		}
	}

	public Dictionary<string, AudioSource> Sounds = new Dictionary<string, AudioSource>();
	
	public void Init()
	{
		AudioSource[] sounds = GetComponentsInChildren<AudioSource>();
		for (int i = 0; i < sounds.Length; i++)
		{
			// Dictionary.Add throws if two children share a name, so Init runs once with unique
			// names.
			Sounds.Add(sounds[i].gameObject.name, sounds[i]);
		}
	}

	public void SetMusicVolume(float volume)
	{
		Sounds[_define.FlowersMusic].volume = volume;
	}

	public void SetSoundsVolume(float volume)
	{
		foreach (var sound in Sounds)
		{
			// Music is excluded, so effect volume never changes it.
			if (sound.Key != _define.FlowersMusic)
			{
				sound.Value.volume = volume;
			}
		}
	}

	public void PlaySound(string soundName)
	{
		// A sound already playing is not restarted.
		if (!Sounds[soundName].isPlaying)
		{
			Sounds[soundName].Play();
		}
	}
}
