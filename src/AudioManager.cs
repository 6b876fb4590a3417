using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The scene's one sound player. Each Sound gets its own AudioSource in Awake and is played by its
/// name; an unknown name logs a warning and plays nothing. Sounds whose tag is "Music" follow the
/// music volume, every other sound follows the effects volume, each scaled by its own level.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField] private Sound[] Sounds;

    private void Awake()
    {
        // Gives every sound its own source, set up from the values in the inspector.
        foreach (Sound s in Sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public void Play(string Name)
    {
        Find(Name)?.Play();
    }

    public void Stop(string Name)
    {
        Find(Name)?.Stop();
    }

    public void ChangePitch(string Name, float Pitch)
    {
        AudioSource Source = Find(Name);
        if (Source != null)
        {
            Source.pitch = Pitch;
        }
    }

    public void ChangeLoop(string Name, bool Loop)
    {
        AudioSource Source = Find(Name);
        if (Source != null)
        {
            Source.loop = Loop;
        }
    }

    /// <summary>
    /// Starts the named music unless it is already playing, so a running track is not restarted.
    /// </summary>
    /// <param name="Name"></param>
    public void PlayMusic(string Name)
    {
        AudioSource Source = Find(Name);
        if (Source != null && !Source.isPlaying)
        {
            Source.Play();
        }
    }

    /// <summary>
    /// Starts the named sound from silence and raises it over Seconds to its own level scaled by
    /// Volume, given on the options' 0-100 scale.
    /// </summary>
    /// <param name="Name"></param>
    /// <param name="Seconds"></param>
    /// <param name="Volume"></param>
    public void FadeIn(string Name, float Seconds, float Volume)
    {
        AudioSource Source = Find(Name);
        if (Source != null)
        {
            StartCoroutine(FadeInSound(Source, Seconds, Array.Find(Sounds, s => s.source == Source).volume * Volume / 100f));
        }
    }

    /// <summary>
    /// Lowers the named sound to silence over Seconds, then stops it.
    /// </summary>
    /// <param name="Name"></param>
    /// <param name="Seconds"></param>
    public void FadeOut(string Name, float Seconds)
    {
        AudioSource Source = Find(Name);
        if (Source != null)
        {
            StartCoroutine(FadeOutSound(Source, Seconds));
        }
    }

    /// <summary>
    /// Sets every sound tagged "Music" to Volume times its own level.
    /// </summary>
    /// <param name="Volume"></param>
    public void ChangeMusicVolume(float Volume)
    {
        foreach (Sound s in Sounds)
        {
            if (s.tag == "Music")
            {
                s.source.volume = s.volume * Volume;
            }
        }
    }

    /// <summary>
    /// Sets every sound not tagged "Music" to Volume times its own level.
    /// </summary>
    /// <param name="Volume"></param>
    public void ChangeSFXVolume(float Volume)
    {
        foreach (Sound s in Sounds)
        {
            if (s.tag != "Music")
            {
                s.source.volume = s.volume * Volume;
            }
        }
    }

    /// <summary>
    /// The source of the sound of that name; an unknown name logs a warning and gives null.
    /// </summary>
    private AudioSource Find(string Name)
    {
        Sound s = Array.Find(Sounds, sound => sound.name == Name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + Name + " not found!");
            return null;
        }
        return s.source;
    }

    private IEnumerator FadeInSound(AudioSource Source, float Seconds, float Volume)
    {
        Source.volume = 0f;
        Source.Play();
        for (float Elapsed = 0f; Elapsed < Seconds; Elapsed += Time.deltaTime)
        {
            Source.volume = Mathf.Lerp(0f, Volume, Elapsed / Seconds);
            yield return null;
        }
        Source.volume = Volume;
    }

    private IEnumerator FadeOutSound(AudioSource Source, float Seconds)
    {
        float StartVolume = Source.volume;
        for (float Elapsed = 0f; Elapsed < Seconds; Elapsed += Time.deltaTime)
        {
            Source.volume = Mathf.Lerp(StartVolume, 0f, Elapsed / Seconds);
            yield return null;
        }
        Source.volume = 0f;
        Source.Stop();
    }
}
