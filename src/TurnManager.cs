/*
 * Runs turn-based combat between the player and one enemy. SetCombatState opens a fight with a
 * given enemy and compares Speed to pick who acts first, then either enables the attack and heal
 * buttons or starts EnemyTurn. A button press makes the player act, EndPlayerTurn hands over to
 * EnemyTurn, and EndEnemyTurn gives control back. isTurnInProgress marks a running enemy turn,
 * keeps a second one from starting and holds EndCombat back until the turn finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TurnManager : MonoBehaviour
{
    public Button attackButton; // Reference to the attack button
    public Button healButton; // Reference to the heal button

    private bool isInCombat = false;
    /// <summary>
    /// True from the start of EnemyTurn until that turn ends, in combat or not.
    /// </summary>
    private bool isTurnInProgress = false;
    private GameObject enemy;
    private PlayerActionsController playerActionsController;

    private StatsManager playerStats;
    private StatsManager enemyStats;

    /** BELOW IS TURN LOGIC **/

    void Start()
    {
        StartCoroutine(DelayedStart());
    }

    /// <summary>
    /// Button listeners and the player lookup are set up only after a one-second wait. Clicks in
    /// that first second do nothing, and a SetCombatState call in that time fails for want of
    /// playerActionsController.
    /// </summary>
    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(1f); // Adjust delay time as needed

        if (attackButton != null)
        {
            attackButton.onClick.AddListener(OnAttackButtonPressed);
        }

        if (healButton != null)
        {
            healButton.onClick.AddListener(OnHealButtonPressed);
        }

        // Takes the first PlayerActionsController found in the scene;
        // UpdatePlayerActionsController can replace it later.
        playerActionsController = FindObjectOfType<PlayerActionsController>();
        if (playerActionsController != null)
        {
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("Start: Player does not have a StatsManager component!");
            }
        }
        else
        {
            Debug.LogError("Start: PlayerActionsController is not found!");
        }
    }

    void Update()
    {
    }

    void OnAttackButtonPressed()
    {
        if (isInCombat)
        {
            if (playerActionsController != null && enemy != null)
            {
                // Attack only starts the animation, and the damage lands later from the animation
                // event. EndPlayerTurn's one-second timer starts right away.
                playerActionsController.Attack(enemy);
                // Only the attack button is disabled here; EndPlayerTurn disables both buttons
                // after its wait.
                DisableAttackButton();
                StartCoroutine(EndPlayerTurn());
            }
            Debug.Log("AttackButton pressed. Player performs an action.");
        }
        else
        {
            Debug.Log("AttackButton pressed, but not in combat.");
        }
    }

    void OnHealButtonPressed()
    {
        if (isInCombat)
        {
            if (playerActionsController != null)
            {
                // Healing is applied at once, unlike Attack.
                playerActionsController.Heal();
                DisableHealButton();
                StartCoroutine(EndPlayerTurn());
            }
            Debug.Log("HealButton pressed. Player performs a healing action.");
        }
        else
        {
            Debug.Log("HealButton pressed, but not in combat.");
        }
    }

    // Method to set the combat state and manage turns
    public void SetCombatState(bool combatState, GameObject enemyTarget)
    {
        // Both fields are stored before the checks below, so an early return still leaves the new
        // combat state and enemy in place.
        isInCombat = combatState;
        enemy = enemyTarget;

        if (enemy != null)
        {
            enemyStats = enemy.GetComponent<StatsManager>();
            if (enemyStats == null)
            {
                Debug.LogError("SetCombatState: Enemy does not have a StatsManager component!");
                return; // Exit if enemy stats are not found
            }
            Debug.Log($"SetCombatState: Enemy set to {enemy.name} with {enemyStats.CurrentHP} HP");
        }
        else
        {
            Debug.LogError("SetCombatState called with a null enemyTarget!");
            return; // Exit if no valid enemy was provided
        }

        if (playerActionsController != null)
        {
            // Refreshed here as well as in DelayedStart, so the turn order reads the current
            // player's StatsManager.
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("SetCombatState: Player does not have a StatsManager component!");
                return; // Exit if player stats are not found
            }

            // Keeps PlayerActionsController's combat flag in step, since that flag gates its
            // Attack and Heal.
            playerActionsController.SetCombatState(combatState);
        }
        else
        {
            Debug.LogError("SetCombatState: playerActionsController is null!");
            return; // Exit if player actions controller is not found
        }

        if (isInCombat)
        {
            DetermineTurnOrder();
        }
        else
        {
            // Ending combat runs as a coroutine so that a running enemy turn can finish first.
            StartCoroutine(EndCombat());
        }
    }
    // Determine the player turn order
    private void DetermineTurnOrder()
    {
        if (playerStats != null && enemyStats != null)
        {
            Debug.Log($"DetermineTurnOrder: Player Speed = {playerStats.Speed}, Enemy Speed = {enemyStats.Speed}");

            // A tie goes to the player: speeds 5 and 5 enable the buttons, while 4 against 6
            // starts EnemyTurn.
            if (playerStats.Speed >= enemyStats.Speed)
            {
                // Player speed more or draw
                EnablePlayerActions();
                Debug.Log("Player starts first!");
            }
            else
            {
                // enemy speed more
                if (!isTurnInProgress)
                {
                    Debug.Log("Enemy starts first!");
                    StartCoroutine(EnemyTurn());
                }
            }
        }
        else
        {
            Debug.LogError("DetermineTurnOrder: Missing playerStats or enemyStats!");
        }
    }

    /// <summary>
    /// Timeline: buttons off, a one-second pause, EnemyController.ApplyDamageToPlayer on the
    /// player, another second, then EndEnemyTurn. A player attack pressed at time 0 therefore gets
    /// the buttons back about three seconds later, counting EndPlayerTurn's wait.
    /// </summary>
    IEnumerator EnemyTurn()
    {
        isTurnInProgress = true;
        DisablePlayerActions();

        yield return new WaitForSeconds(1f); // Pause for enemy action

        if (enemy != null && playerActionsController != null)
        {
            EnemyController enemyController = enemy.GetComponent<EnemyController>();
            if (enemyController != null)
            {
                Debug.Log("Enemy is attacking the player!");
                enemyController.ApplyDamageToPlayer(playerActionsController.gameObject);

                yield return new WaitForSeconds(1f); // Wait for attack animation
            }
            else
            {
                Debug.LogError("EnemyController component missing on enemy!");
            }
        }
        else
        {
            Debug.LogError("Enemy object is null during enemy turn!");
        }

        // After enemy's attack, check if combat should continue
        if (isInCombat)
        {
            EndEnemyTurn();
        }
        isTurnInProgress = false; // The turn is over even when combat has ended
    }

    // End Player's turn (this is called after a player action)
    public IEnumerator EndPlayerTurn()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log("Player's turn ends.");
        DisablePlayerActions();

        // Transition to enemy turn if the enemy isn't already taking its turn
        if (isInCombat && !isTurnInProgress)
        {
            StartCoroutine(EnemyTurn());
        }
    }

    // End enemy's turn (called after the enemy takes an action)
    private void EndEnemyTurn()
    {
        Debug.Log("Enemy's turn ends.");
        EnablePlayerActions(); // Re-enable the player to take their turn after the enemy's turn
        isTurnInProgress = false; // Reset turn control flag
    }

    /// <summary>
    /// Checks once a frame until no enemy turn is running, then calls SetCanMove(true) and
    /// re-enables both buttons.
    /// </summary>
    IEnumerator EndCombat()
    {
        while (isTurnInProgress)
        {
            yield return null;
        }

        Debug.Log("Combat ends.");
        EnablePlayerMovement(); // Enable movement when combat ends
        EnablePlayerActions();  // Re-enable player actions when combat ends
    }

    public void DisableAttackButton()
    {
        if (attackButton != null)
        {
            attackButton.interactable = false;
        }
    }

    /// <summary>
    /// Public because PlayerActionsController calls it when the attack animation finishes.
    /// </summary>
    public void EnableAttackButton()
    {
        if (attackButton != null)
        {
            attackButton.interactable = true;
        }
    }

    public void DisableHealButton()
    {
        if (healButton != null)
        {
            healButton.interactable = false;
        }
    }

    public void EnableHealButton()
    {
        if (healButton != null)
        {
            healButton.interactable = true;
        }
    }

    /// <summary>
    /// Turns off both buttons and zeroes the player's walk animation through SetCanMove(false).
    /// </summary>
    void DisablePlayerActions()
    {
        DisableAttackButton();
        DisableHealButton();

        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(false); // Disable player movement
        }
    }

    void EnablePlayerActions()
    {
        EnableAttackButton();
        EnableHealButton();

        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(true); // Enable player movement
        }
    }

    // Method to enable player movement after combat ends
    void EnablePlayerMovement()
    {
        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(true); // Enable player movement
        }
    }

    // Method to update the PlayerActionsController reference if needed
    public void UpdatePlayerActionsController(PlayerActionsController newPlayerActionsController)
    {
        playerActionsController = newPlayerActionsController;

        // Assign playerStats by getting the StatsManager from the updated PlayerActionsController's GameObject
        if (playerActionsController != null)
        {
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("UpdatePlayerActionsController: Player does not have a StatsManager component!");
            }
        }
    }

    /// <summary>
    /// Lets other scripts check whether a player has been registered.
    /// </summary>
    public bool HasPlayerActionsController()
    {
        return playerActionsController != null;
    }
}
