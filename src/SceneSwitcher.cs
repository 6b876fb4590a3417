/*
 * Loads a named scene in the background when the player enters this trigger or loadLevel is
 * called, and shows its progress on a text label. loadLevel sets isLoading and starts the
 * coroutine, which stores the AsyncOperation that Update reads each frame; Update shows nothing
 * until both are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneSwitcher : MonoBehaviour
{
    [SerializeField] public Text loadingText;
    [SerializeField] public string sceneName;
    [SerializeField] public string LoadingDisplay;

    private bool isLoading;
    AsyncOperation async;

    public void Update()
    {
        if (isLoading && async != null)
        {
            // A progress of 0.45 shows as "LoadingDisplay: 45%" because the cast truncates 45.0.
            loadingText.text = LoadingDisplay + ": " + (int)(async.progress * 100) + "%";
            // The alpha rises from 0 to 1 and falls back, one second each way, so the label
            // pulses.
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
        }
    }

    public void loadLevel(string thesceneName)
    {
        isLoading = true;
        sceneName = thesceneName;
        StartCoroutine(LoadNewScene());
    }

    IEnumerator LoadNewScene()
    {
        async = SceneManager.LoadSceneAsync(sceneName);

        async.allowSceneActivation = false;

        while (async.progress < 90)
        {
            async.allowSceneActivation = true;
            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            loadLevel(sceneName);
        }
    }


}
