/*
 * Fills the player's health bar each frame from the ratio of current to maximum health. It also
 * provides colour swaps and a heart pulse for other code to call.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarController : MonoBehaviour
{
    GameObject player;
    PlayerController pc;
    Image healthbar;
    float currenttime;
    float maxsize = 1;
    float minsize = 0.5f;
    float sizetime = 1;
    bool pulseup = true;
    public Image heart;
    public GameObject Healthbar;
    public GameObject Heart;
    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player");

        healthbar = GetComponent<Image>();

        pc = player.GetComponent<PlayerController>();


    }

    // Update is called once per frame
    void Update()
    {
        healthbar.fillAmount = pc.GetHealth() / pc.GetMaxHealth();
    }
    public void ChargingColor()
    {
        // A Lerp with t = 1 returns its second colour, so this sets the bar and the heart to plain
        // green.
        healthbar.color = Color.Lerp(Color.red, Color.green, 1);
        heart.color = Color.Lerp(Color.red, Color.green, 1);
    }
    public void NormalColor()
    {
        // With t = 1 this gives plain red.
        healthbar.color = Color.Lerp(Color.green, Color.red, 1);
        heart.color = Color.Lerp(Color.green, Color.red, 1);
    }
    /// <summary>
    /// Needs to be called once per frame. currenttime ping-pongs between 0 and sizetime, and the
    /// heart scales from 0.5 to 1; at currenttime 0.5 the scale is 0.75.
    /// </summary>
    public void LowHealth()
    {
        if (pulseup)
        {
            currenttime += Time.deltaTime;
        }
        else
        {
            currenttime -= Time.deltaTime;
        }
        if (currenttime > sizetime || currenttime <= 0)
        {
           pulseup = !pulseup;
        }
        
            // Lerp clamps t, so a frame where currenttime overshoots 0 or sizetime keeps the scale
            // within 0.5 to 1.
            Heart.transform.localScale = new Vector3(Mathf.Lerp(minsize, maxsize, currenttime / sizetime), Mathf.Lerp(minsize, maxsize, currenttime / sizetime), 1);
        
    }
}
