/*
 * Keeps the music and SFX sliders, their number labels, the AudioManager volumes and PlayerPrefs
 * in step. Start attaches the listeners before loading the saved values, so setting a slider to a
 * different value also runs its handler and saves it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_OptionsControl : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text MusicVolumeText;
    [SerializeField]
    private UnityEngine.UI.Text SFXVolumeText;

    [SerializeField]
    private Slider MusicSlider;
    [SerializeField]
    private Slider SFXSlider;

    // Start is called before the first frame update
    void Start()
    {
        MusicSlider.onValueChanged.AddListener(delegate { ChangeMusicVolumeLevel(); });
        SFXSlider.onValueChanged.AddListener(delegate { ChangeSFXVolumeLevel(); });

        // PlayerPrefs.GetFloat returns 0 when the key is missing; the value is divided by 100 for
        // the AudioManager, so a saved 75 becomes 0.75.
        MusicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
        FindObjectOfType<AudioManager>().ChangeMusicVolume((MusicSlider.value / 100.0f));
        SFXSlider.value = PlayerPrefs.GetFloat("SFXVolume");
        FindObjectOfType<AudioManager>().ChangeSFXVolume((SFXSlider.value / 100.0f));
    }

    void OnEnable()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The label text must parse as an integer, otherwise int.Parse throws; the label is only
        // rewritten when it differs from the slider.
        if (int.Parse(MusicVolumeText.text) != MusicSlider.value)
        {
            MusicVolumeText.text = MusicSlider.value.ToString();
        }

        if (int.Parse(SFXVolumeText.text) != SFXSlider.value)
        {
            SFXVolumeText.text = SFXSlider.value.ToString();
        }
    }

    public void ChangeMusicVolumeLevel()
    {
        FindObjectOfType<AudioManager>().ChangeMusicVolume((MusicSlider.value / 100.0f));
        PlayerPrefs.SetFloat("MusicVolume", MusicSlider.value);
    }

    public void ChangeSFXVolumeLevel()
    {
        FindObjectOfType<AudioManager>().ChangeSFXVolume((SFXSlider.value / 100.0f));
        // Plays a sample shot so the new SFX level can be heard.
        FindObjectOfType<AudioManager>().Play("MP40_Gunshot");
        PlayerPrefs.SetFloat("SFXVolume", SFXSlider.value);
    }
}
