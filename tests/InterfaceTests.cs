/*
 * Exercises the interface: tutorial tips, pausing, scene switching, game over, the main menu,
 * option volumes and resolution, the AudioManager and button sounds. Scenes come from
 * Host.RegisterScene factories; the player scene is "Level", and the constructor adds a "Hub"
 * scene holding one object, so menu choices have somewhere to go. Builders fill the instance lists
 * menus, labels and sliders, which the test body then inspects; xUnit makes a new instance per
 * test, so the lists start empty each time. Time advances only through Host.RunFrame and
 * RunSeconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class InterfaceTests : GameTest
{
    /// <summary>
    /// Pause menu objects tagged "Pause", filled by LoadPauseScene.
    /// </summary>
    private readonly List<GameObject> menus = new List<GameObject>();
    /// <summary>
    /// Text labels from the scene switcher or the options screen, in creation order.
    /// </summary>
    private readonly List<Text> labels = new List<Text>();
    /// <summary>
    /// Music then SFX sliders, filled by LoadOptions.
    /// </summary>
    private readonly List<Slider> sliders = new List<Slider>();

    public InterfaceTests()
    {
        // Runs after the base constructor's Host.Reset, so this registration survives into the
        // test.
        Host.RegisterScene("Hub", () => new GameObject("Hub"));
    }

    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    private static AudioSource Source(AudioManager audio, string name)
    {
        // Reads the AudioManager's private Sounds array and returns the AudioSource of the entry
        // with that name.
        return Array.Find((Sound[])Host.GetField(audio, "Sounds"), s => s.name == name).source;
    }

    private static AudioManager LoadAudio(Action extra = null)
    {
        AudioManager audio = null;
        Host.Build(() =>
        {
            audio = Stage.Audio();
            // The EventSystem lets menu code select buttons and lets tests read
            // EventSystem.current.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            extra?.Invoke();
        });
        // One frame runs before returning, so the built components have had a frame before the
        // test reads them.
        Host.RunFrame();
        return audio;
    }

    private static string TipText()
    {
        // Null when no tip object exists, so tests can check that no tip is showing.
        return Find<TutorialTipScript>()?.TipText.text;
    }

    // J33 Tips
    [Fact]
    public void TimedTipsShowWithInputAllowedForTheirOwnSixSecondsAndTutorialTipsNotWhileOff()
    {
        PlayerController player = LoadPlayerScene();
        // A tutorial tip while tutorials are off shows nothing.
        player.GetComponent<OnScreenText>().RunTips("T", true);
        Assert.Null(TipText());
        player.GetComponent<OnScreenText>().RunTips("A");
        Assert.Equal(("A", true), (TipText(), player.GetAllowInput()));
        // Tip A started at 0 and B at 2; at 5.9 both remain, at 6.1 only B, and at 8.1 none, each
        // lasting six seconds from its own start.
        Host.RunSeconds(2f);
        player.GetComponent<OnScreenText>().RunTips("B");
        Host.RunSeconds(3.9f);
        Assert.Equal(2, Object.FindObjectsOfType<TutorialTipScript>().Length);
        Host.RunSeconds(0.2f);
        Assert.Equal("B", TipText());
        Host.RunSeconds(2f);
        Assert.Null(TipText());
    }

    [Fact]
    public void KeyedTipsLockInputUntilTheirKeyAndTipsPastTheKeysTimeOut()
    {
        PlayerController player = LoadPlayerScene();
        OnScreenText tips = player.GetComponent<OnScreenText>();
        tips.RunTips("B", KeyCode.E);
        // A different key neither dismisses the keyed tip nor unlocks input, and seven seconds
        // pass without a timeout.
        Host.PressKey(KeyCode.Q);
        Host.RunSeconds(7f);
        Assert.Equal(("B", false), (TipText(), player.GetAllowInput()));
        Host.PressKey(KeyCode.E);
        Host.RunSeconds(0.1f);
        Assert.Equal(((string)null, true), (TipText(), player.GetAllowInput()));
        // With two tips and one key, only the first waits for E; the second shows with input
        // allowed and times out after six seconds.
        tips.RunTips(new List<string> { "one", "two" }, new List<KeyCode> { KeyCode.E });
        Assert.Equal(("one", false), (TipText(), player.GetAllowInput()));
        Host.PressKey(KeyCode.E);
        Host.RunSeconds(0.1f);
        Assert.Equal(("two", true), (TipText(), player.GetAllowInput()));
        Host.RunSeconds(6f);
        Assert.Null(TipText());
    }

    // J34 Pause
    private PlayerController LoadPauseScene()
    {
        // Adds a Play Button that the test expects selected at start, two objects tagged "Pause"
        // kept in menus, and the PauseController.
        return LoadPlayerScene(() =>
        {
            new GameObject("Play Button").AddComponent<Button>();
            for (int i = 0; i < 2; i++)
            {
                menus.Add(new GameObject("PauseMenu" + i));
                menus[i].tag = "Pause";
            }
            new GameObject("Pause").AddComponent<PauseController>();
        });
    }

    private void AssertPaused(PlayerController player, bool paused)
    {
        // Paused means time scale 0, every pause menu active, the cursor visible and player
        // rotation off; resumed means the opposite.
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.All(menus, m => Assert.Equal(paused, m.activeSelf));
        Assert.Equal(paused, Cursor.visible);
        Assert.Equal(!paused, Host.GetField(player, "bAllowRotation"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EscapeOrPauseButtonPausesAndResumes(bool button)
    {
        PlayerController player = LoadPauseScene();
        AssertPaused(player, false);
        Assert.Equal("Play Button", EventSystem.current.currentSelectedGameObject.name);
        // Two presses: the first pauses, the second resumes.
        for (int i = 0; i < 2; i++)
        {
            if (button)
            {
                Find<PauseController>().pauseControl();
            }
            else
            {
                Host.PressKey(KeyCode.Escape);
            }
            Host.RunFrame();
            AssertPaused(player, i == 0);
        }
    }

    [Fact]
    public void LockedInputIgnoresEscapeButLostFocusPauses()
    {
        PlayerController player = LoadPauseScene();
        // With input locked Escape is ignored, but losing and regaining focus pauses anyway.
        player.SetAllowInput(false);
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();
        AssertPaused(player, false);
        Host.SetFocus(false);
        Host.RunSeconds(0.1f);
        Host.SetFocus(true);
        Host.RunSeconds(1f);
        AssertPaused(player, true);
    }

    [Theory]
    [InlineData("ToHub", "Hub")]
    [InlineData("Difficulty", "Hub")]
    [InlineData("LoadLevel", "Hub")]
    [InlineData("Reload", "Level")]
    public void PauseMenuChoicesLoadTheirSceneWithTimeRunning(string choice, string scene)
    {
        PlayerController player = LoadPauseScene();
        List<int> levels = player.CompletedLevels;
        // Adds 2 and 99 to the completed levels; the list object is kept so it can be read after
        // the player is destroyed.
        levels.AddRange(new[] { 2, 99 });
        PauseController pause = Find<PauseController>();
        pause.pauseControl();
        switch (choice)
        {
            case "ToHub": pause.ToHub(); break;
            case "Difficulty": pause.Difficulty(); break;
            case "LoadLevel": pause.LoadLevel("Hub"); break;
            default: pause.Reload(); break;
        }
        // After the choice the old player is gone, the expected scene is active and time scale is
        // back to 1; only Difficulty drops 99 from the list, and every choice keeps 2.
        Host.RunSeconds(0.05f);
        Assert.True(player == null);
        Assert.Equal((scene, 1f, choice != "Difficulty", true), (SceneManager.GetActiveScene().name, Time.timeScale, levels.Contains(99), levels.Contains(2)));
    }

    // J35 Scene changes and quitting
    [Fact]
    public void PlayerEnteringSwitcherShowsLoadingThenLoadsItsScene()
    {
        PlayerController player = LoadPlayerScene(() =>
        {
            SceneSwitcher door = new GameObject("Door").AddComponent<SceneSwitcher>();
            // The trigger door sits ten units along x and loads Hub.
            door.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            door.transform.position = Vector3.right * 10f;
            door.sceneName = "Hub";
            door.LoadingDisplay = "Loading";
            labels.Add(door.loadingText = new GameObject("Label").AddComponent<Text>());
            new GameObject("Crate").AddComponent<Rigidbody>().gameObject.AddComponent<BoxCollider>();
        });
        // A crate with a body is moved onto the door first; the label stays empty, so only the
        // player starts loading.
        GameObject.Find("Crate").transform.position = Vector3.right * 10f;
        Host.RunSeconds(0.5f);
        Assert.Equal("", labels[0].text);
        player.transform.position = Vector3.right * 10f;
        Host.RunFrame();
        // After the player enters, two frames report 30% then 60%, and the label's alpha
        // ping-pongs with time between 0 and 1.
        foreach (string percent in new[] { "30", "60" })
        {
            Host.RunFrame();
            Assert.Equal("Loading: " + percent + "%", labels[0].text);
            Assert.Equal(Mathf.PingPong(Time.time, 1f), labels[0].color.a);
        }
        Host.RunSeconds(0.1f);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(null, "Level")]
    [InlineData("Hub", "Hub")]
    public void GameOverReloadsOrLoadsTheNamedLevel(string level, string scene)
    {
        PlayerController player = LoadPlayerScene(() => new GameObject("GameOver").AddComponent<GameOverManager>());
        if (level == null)
        {
            Find<GameOverManager>().Reload();
        }
        else
        {
            Find<GameOverManager>().LoadLevel(level);
        }
        Host.RunFrame();
        Assert.True(player == null);
        // Reload brings back Level with the cursor hidden; LoadLevel goes to Hub with it visible.
        Assert.Equal((scene, level != null), (SceneManager.GetActiveScene().name, Cursor.visible));
    }

    [Fact]
    public void MainMenuShowsAndHidesOptionsAndBothQuitButtonsQuit()
    {
        Canvas options = null;
        LoadAudio(() =>
        {
            options = new GameObject("OptionsCanvas").AddComponent<Canvas>();
            // The object tagged "Options" is expected to be selected once options close.
            new GameObject("Back").tag = "Options";
            Host.SetField(new GameObject("Menu").AddComponent<UI_MainMenuEvents>(), "Options", options);
        });
        UI_MainMenuEvents menu = Find<UI_MainMenuEvents>();
        Assert.False(options.enabled);
        menu.ShowOptions();
        Assert.True(options.enabled);
        menu.HideOptions();
        Assert.False(options.enabled);
        Assert.Equal("Back", EventSystem.current.currentSelectedGameObject.name);
        menu.QuitGame();
        Assert.True(Host.QuitRequested);
        // Reset clears the quit request, so the Quit component's call is proven on its own.
        Host.Reset();
        new GameObject("Quit").AddComponent<Quit>().doExitGame();
        Assert.True(Host.QuitRequested);
    }

    // J36 Options
    private AudioManager LoadOptions()
    {
        return LoadAudio(() =>
        {
            // The Music sound's own volume is 0.5, so its output is half the music setting.
            Array.Find((Sound[])Host.GetField(Find<AudioManager>(), "Sounds"), s => s.name == "Music").volume = 0.5f;
            UI_OptionsControl ui = new GameObject("Options").AddComponent<UI_OptionsControl>();
            foreach (string kind in new[] { "Music", "SFX" })
            {
                Slider slider = new GameObject(kind).AddComponent<Slider>();
                slider.maxValue = 100f;
                slider.wholeNumbers = true;
                Text label = new GameObject(kind + "Label").AddComponent<Text>();
                label.text = "100";
                // Fields are assigned by name: MusicSlider, MusicVolumeText, SFXSlider and
                // SFXVolumeText.
                Host.SetField(ui, kind + "Slider", slider);
                Host.SetField(ui, kind + "VolumeText", label);
                sliders.Add(slider);
                labels.Add(label);
            }
        });
    }

    [Fact]
    public void SavedVolumesSetSlidersLabelsAndTheirOwnSounds()
    {
        PlayerPrefs.SetFloat("MusicVolume", 75f);
        PlayerPrefs.SetFloat("SFXVolume", 40f);
        AudioManager audio = LoadOptions();
        Assert.Equal((75f, 40f), (sliders[0].value, sliders[1].value));
        Assert.Equal(("75", "40"), (labels[0].text, labels[1].text));
        // Saved values are percentages: music 75 gives jackMusic 0.75 and the half-volume Music
        // 0.75 × 0.5 = 0.375, and SFX 40 gives Gunshot 0.4.
        Assert.Equal((0.75f, 0.375f, 0.4f), (Source(audio, "jackMusic").volume, Source(audio, "Music").volume, Source(audio, "Gunshot").volume));
        // Stopping the MP40 shot first means its playing afterwards proves the slider change
        // played it.
        Source(audio, "MP40_Gunshot").Stop();
        sliders[1].value = 20f;
        // Moving the SFX slider to 20 sets SFX sounds to 0.2, leaves music alone and saves 20.
        Assert.Equal((0.2f, 0.75f, 20f), (Source(audio, "Gunshot").volume, Source(audio, "jackMusic").volume, PlayerPrefs.GetFloat("SFXVolume")));
        Assert.True(Source(audio, "MP40_Gunshot").isPlaying);
    }

    [Fact]
    public void NoSavedVolumesStillApplySilence()
    {
        AudioManager audio = LoadOptions();
        // With nothing saved the volumes come out 0, matching PlayerPrefs.GetFloat's default of 0.
        Assert.Equal((0f, 0f), (Source(audio, "jackMusic").volume, Source(audio, "Gunshot").volume));
    }

    [Theory]
    [InlineData(0, 1280, 720, true)]
    [InlineData(1, 1366, 768, false)]
    [InlineData(7, 1600, 900, true)]
    public void ResolutionAppliedAtStartAndOnApplyWithTheToggledFullscreen(int index, int width, int height, bool full)
    {
        // The fullscreen state is set before the build so the toggle's starting value can be
        // checked against it.
        Screen.fullScreen = full;
        Dropdown dropdown = null;
        Toggle toggle = null;
        Button apply = null;
        Host.Build(() =>
        {
            dropdown = new GameObject("Resolution").AddComponent<Dropdown>();
            Resolution_Manager manager = dropdown.gameObject.AddComponent<Resolution_Manager>();
            manager.fullscreen = new GameObject("Fullscreen");
            toggle = manager.fullscreen.AddComponent<Toggle>();
            fullscreentoggle flip = manager.fullscreen.AddComponent<fullscreentoggle>();
            // Toggle changes call fullscreentoggle.toggle, whose fs field is read later.
            toggle.onValueChanged.AddListener(on => flip.toggle());
            Host.SetField(manager, "FullscreenToggler", toggle);
            apply = new GameObject("Apply").AddComponent<Button>();
            apply.onClick.AddListener(manager.changeresolution);
        });
        Host.RunFrame();
        // The first frame applies 1280 by 720 and copies the fullscreen state into the enabled
        // toggle.
        Assert.Equal((1280, 720, full, full, true), (Screen.width, Screen.height, Screen.fullScreen, toggle.isOn, toggle.enabled));
        dropdown.value = 2;
        apply.onClick.Invoke();
        Host.RunFrame();
        dropdown.value = index;
        // Turning the toggle off only updates fs; the screen keeps 1600 by 900 until Apply.
        toggle.isOn = false;
        Host.RunSeconds(0.1f);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, toggle.GetComponent<fullscreentoggle>().fs));
        apply.onClick.Invoke();
        Host.RunFrame();
        // Apply uses the selected index's resolution with the toggled windowed mode: index 0 gives
        // 1280 by 720, 1 gives 1366 by 768 and 7 gives 1600 by 900.
        Assert.Equal((width, height, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    // J37 Audio
    [Fact]
    public void SoundsPlayStopPitchAndLoopByName()
    {
        AudioManager audio = LoadAudio();
        audio.Play("Gunshot");
        audio.ChangePitch("Gunshot", 1.5f);
        audio.ChangeLoop("Roar", true);
        audio.Play("Roar");
        // Two seconds later the looping Roar still plays and Gunshot keeps pitch 1.5.
        Host.RunSeconds(2f);
        Assert.Equal(1.5f, Source(audio, "Gunshot").pitch);
        Assert.True(Source(audio, "Roar").isPlaying);
        audio.Stop("Roar");
        Assert.False(Source(audio, "Roar").isPlaying);
        audio.Play("Nope");
        // An unknown name logs a warning and plays nothing; with Roar stopped no source is
        // playing.
        Assert.Contains("Warning: Sound: Nope not found!", Host.Log);
        Assert.DoesNotContain(audio.GetComponents<AudioSource>(), s => s.isPlaying);
    }

    [Fact]
    public void FadeOutReachesSilenceAndFadeInTheOptionsLevelOfTheSound()
    {
        AudioManager audio = LoadAudio(() => Array.Find((Sound[])Host.GetField(Find<AudioManager>(), "Sounds"), s => s.name == "jackMusic").volume = 0.8f);
        AudioSource music = Source(audio, "jackMusic");
        audio.ChangeLoop("jackMusic", true);
        audio.PlayMusic("jackMusic");
        // A two-second fade is near half volume after one second and stopped after 2.1.
        audio.FadeOut("jackMusic", 2f);
        Host.RunSeconds(1f);
        Assert.InRange(music.volume, 0.4f, 0.6f);
        Host.RunSeconds(1.1f);
        Assert.False(music.isPlaying);
        audio.FadeIn("jackMusic", 1f, 60f);
        // Fade in starts from silence, already playing, and rises to 0.8 × 60 / 100 = 0.48, the
        // sound's own volume times the options level.
        Assert.Equal((0f, true), (music.volume, music.isPlaying));
        Host.RunSeconds(1.1f);
        Assert.Equal(0.48f, music.volume, 5);
    }

    [Fact]
    public void MusicControllerPlaysItsMusicAndStartsItAgain()
    {
        AudioSource source = null;
        Host.Build(() =>
        {
            source = new GameObject("Music").AddComponent<AudioSource>();
            MusicController music = source.gameObject.AddComponent<MusicController>();
            Host.SetField(music, "Music", Stage.Clip("Theme"));
            Host.SetField(music, "MusicVolume", 0.3f);
        });
        Host.RunFrame();
        // The controller sets the clip and volume on its AudioSource and plays it; 1.5 seconds
        // later it is still playing.
        Assert.Equal(("Theme", 0.3f, true), (source.clip.name, source.volume, source.isPlaying));
        Host.RunSeconds(1.5f);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void ButtonsPlayTheClickSoundWhenClickedOrHovered()
    {
        AudioManager audio = LoadAudio(() =>
        {
            new GameObject("Sounds").AddComponent<buttonSounds>();
            new GameObject("Play").AddComponent<Button>();
            new GameObject("Quit").AddComponent<Button>().gameObject.AddComponent<ButtonEnter>();
        });
        AudioSource click = Source(audio, "Button Click");
        // Every Button, with or without ButtonEnter, plays the click; stopping it between buttons
        // makes each check count on its own.
        foreach (Button button in Object.FindObjectsOfType<Button>())
        {
            button.onClick.Invoke();
            Assert.True(click.isPlaying);
            click.Stop();
        }
        // Hovering the ButtonEnter button plays the click too.
        Find<ButtonEnter>().OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(click.isPlaying);
    }
}
