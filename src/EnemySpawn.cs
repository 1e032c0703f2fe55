/*
 * Fills a box-shaped area with randomly chosen enemy prefabs the first time the player walks into
 * it. Start turns the assigned BoxCollider2D into a trigger. OnTriggerEnter2D then reacts once to
 * a Player-tagged collider. SpawnEnemies asks getRandomPos for each position, and getRandomPos
 * tries to keep every new spot at least minDistance from the spots already used. Each spawned
 * enemy that has an EnemyRandomWalk gets the same collider as its movement area.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawn : MonoBehaviour
{
    public GameObject[] enemiesToSpawn; // Prefabs of enemies to spawn
    public BoxCollider2D spawnArea; // Define the area where enemies can spawn

    public int numberOfEnemies = 5; // The total number of enemies to spawn at once
    public float minDistance = 2f;  // Minimum distance between spawned enemies to prevent overlap

    private bool hasSpawned = false; // To ensure spawning happens only once per map
    /// <summary>
    /// Grows by one entry per spawned enemy, and getRandomPos compares every candidate against all
    /// of its entries.
    /// </summary>
    private List<Vector3> spawnedPositions = new List<Vector3>(); // Store positions of spawned enemies
    public int maxAttempts = 100; // Prevent infinite loop

    private void Start()
    {
        // Ensure the spawn area and enemy list are assigned
        if (spawnArea == null)
        {
            Debug.LogError("Spawn area not set. Please assign a BoxCollider2D to define the spawn area.");
            return;
        }

        // Set the collider as a trigger to detect the player
        spawnArea.isTrigger = true;
    }

    // This method is triggered when another object enters the trigger collider
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasSpawned && other.CompareTag("Player"))
        {
            // Spawn the enemies inside the defined area
            SpawnEnemies(numberOfEnemies);
            hasSpawned = true; // Ensure this won't run again when the player re-enters
        }
    }

    /// <summary>
    /// Draws uniform points inside the collider's world-space bounds at z = 0 until one lies at
    /// least minDistance from every stored position. validPosition stays true for an acceptable
    /// point and turns false when any stored point is too close. For example, with minDistance 2, a
    /// candidate at (1,1) next to a stored (0,0) is 1.41 away, so it is drawn again. After
    /// maxAttempts draws, the last candidate is kept and stored anyway.
    /// </summary>
    private Vector3 getRandomPos()
    {
        Vector3 spawnPosition;
        bool validPosition;
        int attempts = 0;

        do
        {
            float spawnX = Random.Range(spawnArea.bounds.min.x, spawnArea.bounds.max.x);
            float spawnY = Random.Range(spawnArea.bounds.min.y, spawnArea.bounds.max.y);
            float spawnZ = 0f;
            spawnPosition = new Vector3(spawnX, spawnY, spawnZ);
            validPosition = true;

            foreach (Vector3 usedPosition in spawnedPositions)
            {
                if (Vector3.Distance(spawnPosition, usedPosition) < minDistance)
                {
                    validPosition = false;
                    break;
                }
            }

            attempts++;
            if (attempts >= maxAttempts)
            {
                Debug.LogWarning("Max attempts reached while trying to find a valid position for enemy spawn.");
                break;
            }
        } while (!validPosition);

        // Add the successfully found position to the list
        spawnedPositions.Add(spawnPosition);

        return spawnPosition;
    }
    private void SpawnEnemies(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // With an empty prefab array every iteration is skipped and nothing spawns.
            if (enemiesToSpawn.Length > 0)
            {
                // The integer overload excludes the upper bound, so with three prefabs the index
                // is 0, 1 or 2.
                int randomEnemyIndex = Random.Range(0, enemiesToSpawn.Length);

                // Instantiate the enemy at the valid position
                GameObject enemy = Instantiate(enemiesToSpawn[randomEnemyIndex], getRandomPos(), Quaternion.identity);

                // Optionally, assign a random movement goal within the spawn area
                EnemyRandomWalk walkScript = enemy.GetComponent<EnemyRandomWalk>();
                if (walkScript != null)
                {
                    walkScript.SetMovementArea(spawnArea); // Method to limit enemy spawn movement area
                }
            }
        }
    }
}
