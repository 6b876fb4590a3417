using UnityEngine;
using UnityEngine.Audio;

// This file is where we set the container for the Sound class.

// The make a new sound option adds our specified member variables to the editor.
[System.Serializable]
public class Sound
{
    /// <summary>
    /// Name used to look the sound up when playing it or changing its pitch.
    /// </summary>
    public string name;
    public AudioClip clip; // What flavor audio to play.
    [Range(0f, 1f)]
    public float volume; // How loud?
    [Range(0f, 1000f)]
    public float pitch; // What tone?

    public bool loop; // Should it loop?

    // Tag to identify sounds
    public string tag;

    // Hidden in the inspector.
    [HideInInspector]
    public AudioSource source;

}
