/*
 * Runs an enemy's attack on the player. ApplyDamageToPlayer starts a coroutine that plays the
 * Attack animation and waits for it to finish. It then subtracts the player's Defense from this
 * enemy's Damage, applies the result, shows a popup, and ends combat through CombatManager when
 * the player's HP reaches zero.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public GameObject damagePopupPrefab;
    private StatsManager statsManager;
    private Animator animator;

    void Start()
    {
        statsManager = GetComponent<StatsManager>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
    }

    public void ApplyDamageToPlayer(GameObject player)
    {
        if (player != null)
        {
            StartCoroutine(PlayAttackAnimationAndDealDamage(player));
        }
    }

    private System.Collections.IEnumerator PlayAttackAnimationAndDealDamage(GameObject player)
    {
        if (animator != null)
        {
            animator.SetTrigger("Attack");
            yield return null; // The animator enters the attack state on its next update
            // Waits for the length, in seconds, of the state the animator is in on base layer 0.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
        }

        PlayerActionsController playerActionsController = player.GetComponent<PlayerActionsController>();
        if (playerActionsController != null)
        {
            StatsManager playerStatsManager = playerActionsController.GetComponent<StatsManager>();
            if (playerStatsManager != null && statsManager != null)
            {
                // For example, Damage 12 against Defense 15 gives -3, which the next line raises
                // to 0; a zero result is still applied and shown as a popup of 0.
                int damageToApply = statsManager.Damage - playerStatsManager.Defense;
                damageToApply = Mathf.Max(damageToApply, 0); // Ensure damage is non-negative

                playerStatsManager.TakeDamage(damageToApply); // Apply damage to the player
                Debug.Log($"Player takes {damageToApply} damage. Current HP: {playerStatsManager.CurrentHP}");

                ShowDamagePopup(damageToApply, player.transform.position);

                // A player defeat ends combat through EndCombat, which also returns the player to
                // the recorded start position.
                if (playerStatsManager.CurrentHP <= 0)
                {
                    Debug.Log("Player defeated. Enemy wins the combat.");
                    CombatManager combatManager = FindObjectOfType<CombatManager>();
                    if (combatManager != null)
                    {
                        combatManager.EndCombat();
                    }
                }
            }
        }

        if (animator != null)
        {
            // Sent once damage is resolved, whether or not the fight ended.
            animator.SetTrigger("Idle"); // Return to idle state
        }
    }

    private void ShowDamagePopup(int damageAmount, Vector3 position)
    {
        if (damagePopupPrefab != null)
        {
            GameObject damagePopupInstance = Instantiate(damagePopupPrefab, position, Quaternion.identity);
            DamagePopup damagePopup = damagePopupInstance.GetComponent<DamagePopup>();
            damagePopup.Setup(damageAmount);
        }
        else
        {
            Debug.LogError("DamagePopup prefab is not assigned in the inspector");
        }
        // Reads this enemy's own HP, not the player's; at zero or below it counts a boss defeat.
        if (statsManager.CurrentHP <= 0)
        {
            GameProgress.Instance.IncrementBossesDefeated();
            Debug.Log("Enemy defeated. Incrementing boss defeat counter.");
        }
    }
}
