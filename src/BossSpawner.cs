using System.Collections.Generic;
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
    public GameObject bossPrefab; // Prefab for the boss
    public BoxCollider2D spawnArea; // BoxCollider2D to define the spawn area
    private List<Vector3> spawnedPositions = new List<Vector3>(); // Track spawned positions
    private bool hasSpawned = false; // Check if the boss has already spawned

    void Start()
    {
        if (spawnArea == null)
        {
            Debug.LogError("Spawn area not set. Please assign a BoxCollider2D to define the spawn area.");
            return;
        }

        spawnArea.isTrigger = true; // Ensure the collider is set as a trigger
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasSpawned && other.CompareTag("Player"))
        {
            SpawnBoss();
            hasSpawned = true;
        }
    }

    public void SpawnBoss()
    {
        if (bossPrefab != null)
        {
            Vector3 randomPosition = getRandomPos();
            GameObject spawnedBoss = Instantiate(bossPrefab, randomPosition, Quaternion.identity);

            // Optionally, configure the boss (e.g., set movement bounds)
            EnemyRandomWalk enemyScript = spawnedBoss.GetComponent<EnemyRandomWalk>();
            if (enemyScript != null)
            {
                // Set the movement area if required
                enemyScript.SetMovementArea(spawnArea);
            }
        }
        else
        {
            Debug.LogWarning("Boss prefab is not set. Please assign a boss prefab.");
        }
    }

    private Vector3 getRandomPos()
    {
        Vector3 randomPosition;
        bool validPosition;
        int attempts = 0;

        do
        {
            float randomX = Random.Range(spawnArea.bounds.min.x, spawnArea.bounds.max.x);
            float randomY = Random.Range(spawnArea.bounds.min.y, spawnArea.bounds.max.y);
            float randomZ = 0; // Keep z position constant for a 2D game
            randomPosition = new Vector3(randomX, randomY, randomZ);

            validPosition = true;

            // Check if the random position is too close to any previously spawned positions
            foreach (Vector3 pos in spawnedPositions)
            {
                if (Vector3.Distance(randomPosition, pos) < 2f) // Increase the distance threshold to 2 for boss
                {
                    validPosition = false;
                    break;
                }
            }

            attempts++;
            if (attempts >= 100) // Limit the attempts to avoid infinite loops
            {
                Debug.LogWarning("Max attempts reached while trying to find a valid position for boss spawn.");
                break;
            }
        } while (!validPosition);

        spawnedPositions.Add(randomPosition);
        return randomPosition;
    }
}
