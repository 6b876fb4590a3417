using UnityEngine;

/// <summary>
/// Trigger volume that restores the player's difficulty settings when the player walks in.
/// </summary>
public class ResetDifficulty : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Reset all runtime difficulty scalers to their default values.
            other.gameObject.GetComponent<PlayerController>().ResetDifficultySettings();

        }
    }
}
