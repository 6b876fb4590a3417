/*
 * The RunTips overloads fill Hints, ContinueKeys and bTutorial, then start TipEvents, which shows
 * each hint in its own copy of CanvasContainer, one after another. A hint with a paired key blocks
 * player input until its tip object is destroyed. A hint without a key leaves input on and closes
 * after six seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Is used to display on-screen text to the player. Mostly used as an educational tip system.
/// Largely undocumented, as the tutorial tip system does not warrant the time, as it is ~finished~.
/// </summary>
public class OnScreenText : MonoBehaviour
{
    [SerializeField] private GameObject CanvasContainer;
    /// <summary>
    /// Runs flagged as tutorial show only while this is true; other runs ignore it.
    /// </summary>
    public bool bShowTutorialTips;

    private bool bTutorial;
    private GameObject Player;
    private Camera PlayerCamera;
    private List<string> Hints;
    /// <summary>
    /// Paired with Hints by index; a hint without a matching key times out instead of waiting.
    /// </summary>
    private List<KeyCode> ContinueKeys;

    // Start is called before the first frame update
    void Start()
    {
        // PlayerController must share this object, since TipEvents also uses it to lock and unlock
        // input.
        Player = this.gameObject;
        PlayerCamera = Player.GetComponent<PlayerController>().PlayerCamera;
    }

    public void RunTips()
    {
        // Reads whatever fields were last set, so an overload that fills Hints and ContinueKeys
        // must have run before this.
        StartCoroutine("TipEvents");
    }
    public void RunTips(string InTips, bool Tutorial = false)
    {
        ContinueKeys = new List<KeyCode>();
        bTutorial = Tutorial;
        Hints = new List<string>() { InTips };
        RunTips();
    }
    public void RunTips(string InTips, KeyCode KeyPress, bool Tutorial = false)
    {
        ContinueKeys = new List<KeyCode>();
        // The single key belongs to the only hint, so that hint waits for its tip to close.
        ContinueKeys.Add(KeyPress);
        bTutorial = Tutorial;
        Hints = new List<string>() { InTips };
        RunTips();
    }
    public void RunTips(List<string> InTips, bool Tutorial = false)
    {
        ContinueKeys = new List<KeyCode>();
        bTutorial = Tutorial;
        Hints = InTips;
        RunTips();
    }
    public void RunTips(List<string> InTips, List<KeyCode> InKeys, bool Tutorial = false)
    {
        // A key list shorter than the hints leaves the later hints on the timeout.
        ContinueKeys = InKeys;
        bTutorial = Tutorial;
        Hints = InTips;
        RunTips();
    }

    IEnumerator TipEvents()
    {
        if (bShowTutorialTips || !bTutorial)
        {
            int Counter = 0;
            foreach (string Hint in Hints)
            {
                // Each run keeps its own tip, so overlapping runs do not remove each other's.
                GameObject CurrentTip = Instantiate(CanvasContainer);
                TutorialTipScript TutScript = CurrentTip.GetComponent<TutorialTipScript>();
                // For three hints and one key, hint 0 uses that key, and hints 1 and 2 get None
                // and time out.
                if (ContinueKeys.Count <= Counter)
                {
                    TutScript.KeypressContinue = KeyCode.None;
                }
                else
                {
                    TutScript.KeypressContinue = ContinueKeys[Counter];
                }
               
                TutScript.TipText.text = Hint;

                if (TutScript.KeypressContinue != KeyCode.None)
                {
                    gameObject.GetComponent<PlayerController>().SetAllowInput(false);

                    // The wait ends only when CurrentTip is destroyed elsewhere, so the Destroy
                    // below then has nothing to remove.
                    yield return new WaitUntil(() => CurrentTip == null);
                }
                else
                {
                    gameObject.GetComponent<PlayerController>().SetAllowInput(true);

                    // Timed tips leave the player free to move.
                    yield return new WaitForSeconds(6f);
                }
                Destroy(CurrentTip);
                Counter++;
            }
            // Input is restored after the last hint, even when that hint was keyed.
            gameObject.GetComponent<PlayerController>().SetAllowInput(true);
        }  
    }
}
