using UnityEngine;

public class MusicController : MonoBehaviour
{
    // Declared like this so I can set the music through Unity, cleanly.
    [SerializeField] private AudioClip Music;
    [Range(0,1)][SerializeField] private float MusicVolume;
    private AudioSource Source;
    
    // Start is called before the first frame update
    void Start()
    {
        // Requires an AudioSource on the same GameObject; Update uses it every frame.
        Source = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // If the music is not already playing, then set the clip and volume
        // data, to set and start the clip in-code.
        if (!Source.isPlaying)
        {
            Source.clip = Music;
            Source.volume = MusicVolume;

            Source.Play();
        }
    }
}
