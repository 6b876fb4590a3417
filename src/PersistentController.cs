using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Accompanying Singleton: Tracks all of the saveable information,
/// making saving and loading games a breeze.
/// </summary>
public class PersistentController : MonoBehaviour
{
    public List<GameObject> Weapons = new List<GameObject>(3);
    public int WeaponsAdded = 3;
    private bool bActive;

    // This is read/written to.
    public bool FinishedTutorial;
    public string SceneName;
    public Vector3 ObjectiveLocation;
    public List<int> CompletedLevels;
    public Difficulty DifficultySetting;
    public int DeathCount;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        // A second copy arrives when the scene containing it is reloaded. Destroy only takes
        // effect at the end of the frame, so the copy being removed returns here rather than
        // handing itself to the player.
        if (GameObject.FindGameObjectsWithTag("SaveData").Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        bActive = false;
        DeathCount = 0;
        ObjectiveLocation = Vector3.zero;
        // All saved progress lives only in memory and is reset when this object first starts.
        CompletedLevels = new List<int>();

        StartCoroutine("FindPlayer");
    }

    /// <summary>
    /// Places the player once save data is loaded. The CharacterController is disabled around the
    /// move, because it would otherwise override a direct position change.
    /// </summary>
    public void PlayerSpawn()
    {
        // Only if they've completed the tutorial.
        if (CompletedLevels.Contains(99))
        {
            GameObject Player = GameObject.FindWithTag("Player");
            UnityEngine.SceneManagement.Scene CurrentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            
            // Only if it is actually a Vector3 from a stored objective. aka not (0,0,0)
            if (ObjectiveLocation != Vector3.zero)
            {
                if (CurrentScene.name == SceneName) // Only if they are in the correct level.
                {
                    Player.GetComponent<CharacterController>().enabled = false;

                    Player.transform.position = ObjectiveLocation;

                    // Reset the player's camera accordingly.
                    Player.GetComponent<PlayerController>().PlayerCamera.GetComponent<PlayerCamera>().ResetCamera();

                    Player.GetComponent<CharacterController>().enabled = true;
                }
            }
        }
        else // Spawn them at the very beginning of the game as default.
        {
            GameObject Player = GameObject.FindWithTag("Player");

            Player.GetComponent<CharacterController>().enabled = false;

            // The fixed start position used until level 99 is completed.
            Player.transform.position = new Vector3(-50.31f, 0.0043f, -80.74f);

            // Reset the player's camera accordingly.
            Player.GetComponent<PlayerController>().PlayerCamera.GetComponent<PlayerCamera>().ResetCamera();

            Player.GetComponent<CharacterController>().enabled = true;
        }
    }

    IEnumerator FindPlayer()
    {
        yield return new WaitUntil(() => GameObject.FindWithTag("Player"));
        // Hands this object to the player, which may spawn after this object starts.
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().SaveData = this;
    }

    /// <summary>
    /// Before the first save there is nothing to restore, so the player's current state is saved
    /// instead. After that, the stored state is pushed onto the player.
    /// </summary>
    public void LoadGame()
    {
        if (bActive)
        {
            GameObject Player = GameObject.FindWithTag("Player");
            PlayerController PController = Player.GetComponent<PlayerController>();
            // The barrels belong to this scene's player, so the list is taken from it and the
            // count of weapons added is what is restored.
            Weapons = Player.GetComponentInChildren<CooldownController>().gunBarrels;
            Player.GetComponentInChildren<CooldownController>().weaponsAdded = WeaponsAdded;
            Player.GetComponent<OnScreenText>().bShowTutorialTips = !FinishedTutorial;

            // Shares the list reference rather than copying it, so later changes on either side
            // affect both.
            PController.CompletedLevels = CompletedLevels;
            // ChangeDifficulty scales the player's current stats and then saves again.
            PController.ChangeDifficulty(DifficultySetting); 
        }
        else
        {
            SaveGame();
        }
    }

    public void SaveGame()
    {
        GameObject Player = GameObject.FindWithTag("Player");
        PlayerController PController = Player.GetComponent<PlayerController>();
        CooldownController WController = Player.GetComponentInChildren<CooldownController>();
        FinishedTutorial = !Player.GetComponent<OnScreenText>().bShowTutorialTips;
        CompletedLevels = PController.CompletedLevels;

        UnityEngine.SceneManagement.Scene CurrentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        // An objective belongs to the scene it was recorded in.
        if (SceneName != CurrentScene.name)
        {
            ObjectiveLocation = Vector3.zero;
        }
        SceneName = CurrentScene.name;

        DifficultySetting = PController.DifficultySetting;
        Weapons = WController.gunBarrels;
        WeaponsAdded = WController.weaponsAdded;
        // From this point on, LoadGame restores instead of saving.
        bActive = true;
        
    }


}
