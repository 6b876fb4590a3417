using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CooldownController : MonoBehaviour
{
    public Image CooldownImage;               //for the weapon slot cooldown UI
    protected float cooldown;                 //timer of the cooldown
    protected float maxCooldown;              //max cooldowntime designated for the slot atm
    protected float primaryCooldown;          //timer of the primary attackcooldown
    protected float primaryMaxCooldown;       //max cooldowntime for the primaryattack
    private bool CooldownON;                  //check when the secondary cooldown is active
    public int weaponsAdded = 1;              //total weaponcount in the weapon inventory
    public int selectedWeapon;                //index value of said inventory
    public int previousWeapon;                //index value of the weaponslots selected prior to the current one
    public List<GameObject> gunBarrels = new List<GameObject>(3);    //the inventory

    void Start()
    {
        selectedWeapon = 0;
        CooldownImage.fillAmount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //check for RMB down
        if (Input.GetButton("Fire2"))
        {
            // Held RMB marks the cooldown active; it is cleared once the fill reaches full.
            CooldownON = true;
        }
        //RMB reset cooldown
        if (CooldownON == true && CooldownImage.fillAmount >= 1)
        {
            CooldownImage.fillAmount = 0;
            CooldownON = false;
        }

        // Recorded before input is read, so it holds the slot from the start of this frame.
        previousWeapon = selectedWeapon;
        /*1) When D1+ is pressed, change active weapon
         *   to index value of the inventory if it is greater 
         *   or equal to weaponcount added
         *2)Check for the joystick button, if yes change index val; if 3 limit change to 0
         */
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            selectedWeapon = 0;
        }
        // Slots 2 and 3 need both enough child objects and enough weapons added.
        if (Input.GetKeyDown(KeyCode.Alpha2) &&  transform.childCount >= 2 && weaponsAdded >= 2)
        {
            selectedWeapon = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) && transform.childCount >= 3 && weaponsAdded >= 3)
        {
            selectedWeapon = 2;
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button3))
        {
            // Cycling wraps after the last unlocked slot, as the keys allow it, and at 3.
            selectedWeapon++;
            if (selectedWeapon == 3 || selectedWeapon >= weaponsAdded || selectedWeapon >= transform.childCount)
            {
                selectedWeapon = 0;
            }
            

        }


        /*call @SelectWeapon and
         * Lerp the frame based on changed cooldowntimer*/
        SelectWeapon();
        // Fill goes from 0 as the timer runs toward maxCooldown up to 1 when it reaches it; e.g.
        // max 2, timer 0.5 gives 0.75. A zero maxCooldown produces NaN.
        CooldownImage.fillAmount = ((maxCooldown - cooldown) / maxCooldown);
    }

    public void SelectWeapon() //select weapon barrel by index and grab the required values for the UI to work properly
    {
        /*for loop to check for active weapon in the inventory and activates it
         * if it is the same index value of selected weapon
         * and deactivates the others
         * 
         * check what weapon is active
         * take designated values
         */
        int i = 0;
        // Index i advances even for null entries so that it stays aligned with selectedWeapon.
        foreach(GameObject barrel in gunBarrels)
        {
            if (i == selectedWeapon && gunBarrels[i])
            {
                
                gunBarrels[i].SetActive(true);
                //compare weapon types for appropriate cooldown amount
                if (gunBarrels[i].CompareTag("AR_Barrel"))
                {
                    cooldown = (gunBarrels[i].GetComponent<ProjectileBehavior>().altTimer);
                    maxCooldown = (gunBarrels[i].GetComponent<ProjectileBehavior>().altRateOfFire);
                }
                else if (gunBarrels[i].CompareTag("Shotgun_Barrel"))
                {
                    cooldown = (gunBarrels[i].GetComponent<ShotgunBehavior>().altTimer);
                    maxCooldown = (gunBarrels[i].GetComponent<ShotgunBehavior>().altRateOfFire);
                }
                else if (gunBarrels[i].CompareTag("Laser_Barrel"))
                {
                    cooldown = (gunBarrels[i].GetComponent<LaserGun>().altTimer);
                    maxCooldown = (gunBarrels[i].GetComponent<LaserGun>().altRateOfFire);
                }
            }
           
            else if (gunBarrels[i])
            {
                gunBarrels[i].SetActive(false);
            }
            i++;
        }

    }
}
