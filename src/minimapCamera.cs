/*
 * Holds this camera 20 units above the player, in LateUpdate after that frame's movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class minimapCamera : MonoBehaviour
{
    private GameObject player;

    void Start()
    {
        StartCoroutine("SetPlayer");
    }

    IEnumerator SetPlayer()
    {
        // Waits for a Player-tagged object, which may appear after this Start runs.
        yield return new WaitUntil(() => GameObject.FindWithTag("Player"));
        player = GameObject.FindWithTag("Player");
    }

    void LateUpdate()
    {
        if (player)
        {
            Vector3 newPosition = player.transform.position;
            newPosition.y = player.transform.position.y + 20;
            transform.position = newPosition;
        }
    }
}
