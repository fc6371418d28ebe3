/*
 * Plays named sounds through one AudioManager that survives scene loads. Awake gives each Sound
 * its own AudioSource routed to the shared mixer group, and Play finds an entry by name and varies
 * its volume and pitch before playing.
 */
using System;
using UnityEngine.Audio;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public AudioMixerGroup mixerGroup;

	public Sound[] sounds;

	// Use this for initialization
	void Awake () {
        if (instance != null)
{
            Destroy(this.gameObject);
        }
else
{
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        foreach(Sound s in sounds)
		{
			s.source = gameObject.AddComponent<AudioSource>();
			s.source.clip = s.clip;
			s.source.loop = s.loop;
			s.source.outputAudioMixerGroup = mixerGroup;
		}
	}

	public void Play(string sound)
	{
		// Names must match exactly; if several entries share a name, the first one is played.
		Sound s = Array.Find(sounds, item => item.name == sound);
		if(s == null)
		{
			Debug.LogWarning("Sound: " + sound + " not found!");
			return;
		}

		// The factor is spread evenly around 1: with volume 0.8 and variance 0.2 it lies in 0.9 to
		// 1.1, so the played volume is 0.72 to 0.88.
		s.source.volume = s.volume * (1f + UnityEngine.Random.Range(-s.volumeVariance / 2f, s.volumeVariance / 2f));
		s.source.pitch = s.pitch * (1f + UnityEngine.Random.Range(-s.pitchVariance / 2f, s.pitchVariance / 2f));

		s.source.Play();
	}
}
