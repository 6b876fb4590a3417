/*
 * Makes the Light on this object flicker through random colors. Start fetches the Light and
 * launches Strobe, an endless coroutine that every 0.4 seconds draws a number and sets the color
 * from a switch on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiscoLights : MonoBehaviour
{
    Light lt;
    int num;
    void Start()
    {
        lt = GetComponent<Light>();
        StartCoroutine(Strobe());
    }

    IEnumerator Strobe()
    {
        // Loops until the coroutine stops, as when the object is destroyed or deactivated.
        while(true)
        {
            // Waiting before the first pick means the light keeps its original color for the first
            // 0.4 seconds.
            yield return new WaitForSeconds(0.4f);
            num = Random.Range(1, 10);

            switch (num)
            {
                case 1:
                    lt.color = Color.red;
                    break;
                case 2:
                    lt.color = Color.magenta;
                    break;
                case 3:
                    lt.color = Color.white;
                    break;
                case 4:
                    lt.color = Color.yellow;
                    break;
                case 5:
                    lt.color = Color.grey;
                    break;
                case 6:
                    lt.color = Color.green;
                    break;
                case 7:
                    lt.color = Color.cyan;
                    break;
                case 8:
                    lt.color = Color.blue;
                    break;
                case 9:
                    lt.color = Color.black;
                    break;
                case 10:
                    lt.color = Color.gray;
                    break;
                default:
                    lt.color = Color.clear;
                    break;
            }
        }
    }

    void Update()
    {
        
    }
}
