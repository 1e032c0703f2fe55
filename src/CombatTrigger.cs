/*
 * Starts a fight when the Player-tagged object enters this object's trigger, treating this object
 * as the enemy. It records the player's position, moves both to fixed arena coordinates, stops
 * their movement, turns them to face each other, shows the combat camera, registers both with
 * CombatManager and hands the player's controller to TurnManager. Everything else that moves is
 * then frozen until CombatManager.EndCombat reads the stored position back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CombatTrigger : MonoBehaviour
{
    /// <summary>
    /// Captured on each entry and read by CombatManager.EndCombat through GetPlayerOriginalPosition
    /// to send the player back.
    /// </summary>
    private Vector3 playerOriginalPosition;
    /// <summary>
    /// Places the player and enemy on the same row, 10 units apart.
    /// </summary>
    private Vector3 playerCombatPosition = new Vector3(-5, 11.5f, 0); // Set this to your desired position on Map_Battle_1
    private Vector3 enemyCombatPosition = new Vector3(5, 11.5f, 0); // Set this to your desired position on Map_Battle_1
    private TurnManager turnManager; // Reference to TurnManager
    // Start is called before the first frame update
    void Start()
    {
        turnManager = FindObjectOfType<TurnManager>(); // Find and cache TurnManager reference
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GameObject player = other.gameObject;
            GameObject enemy = gameObject;

            // Recorded before MoveToCombat overwrites the transform; otherwise the return point
            // would be the arena.
            playerOriginalPosition = player.transform.position;
            MoveToCombat(player, playerCombatPosition);
            MoveToCombat(enemy, enemyCombatPosition);

            PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
            if (playerMovement != null)
            {
                playerMovement.SetCombatState(true);
            }

            EnemyRandomWalk enemyScript = enemy.GetComponent<EnemyRandomWalk>();
            // Stops this enemy's wandering and its direction-changing coroutine, so it stays at
            // its arena spot.
            enemyScript.SetCanMove(false);

            SetPlayerFacingRight(player);
            SetEnemyFacingLeft(enemy);

            Debug.Log("Combat triggered! Moving Player and Enemy to Combat Map.");

            // Activate the CombatCam
            CombatMapTransition combatMapTransition = FindObjectOfType<CombatMapTransition>();
            if (combatMapTransition != null)
            {
                combatMapTransition.ActivateCombatCam();
            }

            CombatManager combatManager = FindObjectOfType<CombatManager>();
            if (combatManager != null)
            {
                // Add characters to the combat list
                combatManager.AddCharacterToCombat(player);
                combatManager.AddCharacterToCombat(enemy);
                // Registered after both adds; EndCombat does nothing until a trigger is set.
                combatManager.SetCombatTrigger(this);
            }

            // Pass the player's PlayerActionsController to the TurnManager
            PlayerActionsController playerActionsController = player.GetComponent<PlayerActionsController>();
            if (turnManager != null)
            {
                if (playerActionsController != null)
                {
                    turnManager.UpdatePlayerActionsController(playerActionsController);
                    turnManager.SetCombatState(true, enemy); // Set combat state in TurnManager
                }
                else
                {
                    Debug.LogError("PlayerActionsController is not found on the player!");
                }
            }

            // Freeze movement for all other characters and objects
            FreezeAllOtherCharactersAndObjects();
        }
    }

    public Vector3 GetPlayerOriginalPosition()
    {
        return playerOriginalPosition;
    }

    private void MoveToCombat(GameObject character, Vector3 combatPosition)
    {
        if (character != null)
        {
            character.transform.position = combatPosition;
        }
    }

    private void SetPlayerFacingRight(GameObject player)
    {
        if (player != null)
        {
            Vector3 scale = player.transform.localScale;
            // Abs makes the x scale positive whatever its sign was, so a mirrored player turns to
            // face right.
            scale.x = Mathf.Abs(scale.x); // Ensure the player is facing right
            player.transform.localScale = scale;
        }
    }

    private void SetEnemyFacingLeft(GameObject enemy)
    {
        if (enemy != null)
        {
            SpriteRenderer enemySpriteRenderer = enemy.GetComponent<SpriteRenderer>();
            if (enemySpriteRenderer != null)
            {
                // Uses the sprite flip rather than the scale, unlike the player.
                enemySpriteRenderer.flipX = true; // Ensure the enemy is facing left
            }
        }
    }

    private void FreezeAllOtherCharactersAndObjects()
    {
        PlayerMovement[] playerMovements = FindObjectsOfType<PlayerMovement>();
        EnemyRandomWalk[] enemyRandomWalks = FindObjectsOfType<EnemyRandomWalk>();

        foreach (var playerMovement in playerMovements)
        {
            // Skips players whose isInCombat flag is set, leaving the fighting player alone.
            if (!playerMovement.isInCombat)
            {
                playerMovement.SetCanMove(false);
            }
        }

        foreach (var enemyRandomWalk in enemyRandomWalks)
        {
            // This enemy is skipped because it was already stopped above.
            if (!enemyRandomWalk.gameObject.Equals(gameObject))
            {
                enemyRandomWalk.SetCanMove(false);
            }
        }
    }
}
