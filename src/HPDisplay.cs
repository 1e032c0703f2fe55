/*
 * Shows the current and maximum HP of the player and the enemy in two text fields. SetCombatants
 * looks up each combatant's StatsManager once. Update then rewrites both texts every frame, for
 * example "35 / 50", so a change made through TakeDamage or Heal appears on the next frame.
 */
using UnityEngine;
using TMPro;

public class HPDisplay : MonoBehaviour
{
    // Reference to the player and enemy stats managers
    public TextMeshProUGUI playerHPText;
    public TextMeshProUGUI enemyHPText;

    private StatsManager playerStatsManager;
    private StatsManager enemyStatsManager;

    // Method to set the player and enemy after instantiating
    public void SetCombatants(GameObject player, GameObject enemy)
    {
        if (player != null)
        {
            playerStatsManager = player.GetComponent<StatsManager>();
        }

        if (enemy != null)
        {
            enemyStatsManager = enemy.GetComponent<StatsManager>();
        }
    }

    void Update()
    {
        # region HP Display
        // Update player's HP display if playerStatsManager is set
        if (playerStatsManager != null)
        {
            playerHPText.text = $"{playerStatsManager.CurrentHP} / {playerStatsManager.MaxHP}";
        }

        // Update enemy's HP display if enemyStatsManager is set
        if (enemyStatsManager != null)
        {
            enemyHPText.text = $"{enemyStatsManager.CurrentHP} / {enemyStatsManager.MaxHP}";
        }
        #endregion
    }
}
