/*
 * Holds one named clip's playback settings, including volume and pitch with their variance ranges
 * and the mixer group; source is hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public AudioMixerGroup mixerGroup;

    [Range(0f, 1f)]
    public float volume = 0.75f;

    [Range(0f, 1f)]
    public float volumeVariance = 0.1f;

    [Range(0.1f, 3f)]
    public float pitch = 1f;

    [Range(0f, 1f)]
    public float pitchVariance = 0.1f;

    public bool loop = false;

    [HideInInspector]
    public AudioSource source;
}
