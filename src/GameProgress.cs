/*
 * Keeps one persistent set of progress counters across scene loads. Awake makes the first instance
 * the static Instance and marks it DontDestroyOnLoad, and any later copy destroys itself, so every
 * script reaches the same counters through Instance. Only Progress has a public setter, and
 * SaveController writes and reads it. The two defeat counters start at zero each run.
 */
using UnityEngine;

public class GameProgress : MonoBehaviour
{
    public static GameProgress Instance { get; private set; }

    public int EnemiesDefeated { get; private set; }
    public int BossesDefeated { get; private set; }

    public int Progress {  get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Ensure the GameObject this script is attached to is not destroyed on load
            // Only if it's a root GameObject
            DontDestroyOnLoad(gameObject);
            Debug.Log("GameProgress instance initialized.");
        }
        else
        {
            Debug.Log("Duplicate GameProgress instance found. Destroying the new instance.");
            Destroy(gameObject);
        }
    }

    // Method to increment enemies defeated
    public void IncrementEnemiesDefeated()
    {
        EnemiesDefeated++;
        Debug.Log($"Enemies defeated: {EnemiesDefeated}");
    }

    // Method to increment bosses defeated
    public void IncrementBossesDefeated()
    {
        BossesDefeated++;
        Debug.Log($"Bosses defeated: {BossesDefeated}");
    }
}
