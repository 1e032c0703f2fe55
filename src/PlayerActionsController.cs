/*
 * Carries out the player's combat actions. TurnManager calls SetCombatState to open or close
 * combat, and calls Attack or Heal when a button is pressed. Attack only faces the enemy and
 * starts the animation. An animation event later calls OnAttackAnimationComplete, which applies
 * the damage, shows a popup, re-enables the attack button and, at zero enemy HP, asks
 * CombatManager to end combat. Heal acts at once.
 */
using UnityEngine;

public class PlayerActionsController : MonoBehaviour
{
    public GameObject damagePopupPrefab; // Reference to the DamagePopup prefab
    private TurnManager turnManager;
    private StatsManager statsManager;
    private CombatManager combatManager;
    /// <summary>
    /// Remembered by Attack because the damage is applied later, from the animation event, which
    /// receives no enemy argument.
    /// </summary>
    private GameObject currentEnemy;
    /// <summary>
    /// Blocks a second Attack until OnAttackAnimationComplete clears it.
    /// </summary>
    private bool isAttacking = false;
    private bool isInCombat = false;
    private Animator animator;
    /// <summary>
    /// Assumes the sprite starts facing right; Flip toggles this each time it mirrors the scale.
    /// </summary>
    private bool isFacingRight = true; // Track if the player is facing right

    void Start()
    {
        InitializeReferences();
    }

    /// <summary>
    /// Public so it can be called again to refresh the lookups. FindObjectOfType returns null when
    /// no TurnManager or CombatManager exists, and the later calls check for that.
    /// </summary>
    public void InitializeReferences()
    {
        turnManager = FindObjectOfType<TurnManager>();
        statsManager = GetComponent<StatsManager>();
        combatManager = FindObjectOfType<CombatManager>();

        // Get the Animator component attached to this GameObject
        animator = GetComponent<Animator>();
    }

    void Update()
    {
    }

    public void Attack(GameObject enemy)
    {
        if (isInCombat && !isAttacking)
        {
            isAttacking = true;
            currentEnemy = enemy;

            // Determine direction to face enemy
            Vector3 direction = enemy.transform.position - transform.position;
            if (direction.x > 0 && !isFacingRight)
            {
                Flip();
            }
            else if (direction.x < 0 && isFacingRight)
            {
                Flip();
            }

            // Trigger the attack animation using a boolean parameter
            animator.SetBool("IsAttacking", true);
            Debug.Log("Player performs Attack1 animation.");

            // The animation event will call OnAttackAnimationComplete when the animation ends
        }
    }

    /// <summary>
    /// Must be bound to an animation event at the end of the attack clip, since this is the only
    /// place isAttacking is cleared and attack damage is dealt.
    /// </summary>
    public void OnAttackAnimationComplete()
    {
        // This method will be called by an animation event at the end of the Attack1 animation
        isAttacking = false;
        animator.SetBool("IsAttacking", false);  // Reset the attack animation bool to false
        Debug.Log("Attack1 animation complete.");

        // Apply damage after attack animation is complete
        ApplyDamageToEnemy(currentEnemy);

        if (turnManager != null)
        {
            turnManager.EnableAttackButton();
        }
    }

    void ApplyDamageToEnemy(GameObject enemy)
    {
        StatsManager enemyStatsManager = enemy.GetComponent<StatsManager>();
        if (enemyStatsManager != null && statsManager != null)
        {
            // Flat subtraction: Damage 12 against Defense 5 deals 7. When Defense is higher the
            // damage is 0, never negative.
            int damage = statsManager.Damage - enemyStatsManager.Defense;
            damage = Mathf.Max(damage, 0); // Ensure damage is non-negative
            enemyStatsManager.TakeDamage(damage);
            Debug.Log($"Enemy takes {damage} damage. Current HP: {enemyStatsManager.CurrentHP}");

            // Show damage popup
            ShowDamagePopup(damage, enemy.transform.position);

            // Check if the enemy is defeated and end combat if necessary
            if (enemyStatsManager.CurrentHP <= 0)
            {
                Debug.Log("Enemy defeated. Player wins the combat.");
                if (combatManager != null)
                {
                    combatManager.EndCombat();
                }
            }
        }
    }

    void ShowDamagePopup(int damageAmount, Vector3 position)
    {
        if (damagePopupPrefab != null)
        {
            GameObject popup = Instantiate(damagePopupPrefab, position, Quaternion.identity);
            DamagePopup damagePopup = popup.GetComponent<DamagePopup>();
            // Assumes the prefab carries a DamagePopup component.
            damagePopup.Setup(damageAmount);
        }
        else
        {
            Debug.LogError("DamagePopup prefab is not assigned in the inspector");
        }
    }

    void ShowHealingPopup(int healAmount, Vector3 position)
    {
        if (damagePopupPrefab != null)
        {
            GameObject popup = Instantiate(damagePopupPrefab, position, Quaternion.identity);
            DamagePopup damagePopup = popup.GetComponent<DamagePopup>();
            // Reuses the damage popup prefab and changes only the text color, before Setup reads it.
            damagePopup.textMesh.color = Color.green; // Set the text color to green for healing
            damagePopup.Setup(healAmount);
        }
        else
        {
            Debug.LogError("DamagePopup prefab is not assigned in the inspector");
        }
    }

    /// <summary>
    /// Unlike Attack, this is not blocked by isAttacking.
    /// </summary>
    public void Heal()
    {
        if (isInCombat)
        {
            // Rounds down: MaxHP 50 gives 7.5, which heals 7. The popup shows this amount even
            // when the clamp in StatsManager.Heal adds less.
            int healAmount = Mathf.FloorToInt(statsManager.MaxHP * 0.15f); // Heal 15% of max HP
            statsManager.Heal(healAmount);
            Debug.Log($"Player heals for {healAmount} HP. Current HP: {statsManager.CurrentHP}");
            ShowHealingPopup(healAmount, transform.position); // Show healing popup
        }
    }

    // Method to set the player's movement capability
    public void SetCanMove(bool value)
    {
        // Ensure the animator's move parameter is zero
        if (animator != null)
        {
            animator.SetFloat("Move", 0f); // Reset the move parameter to zero
        }
    }

    public void SetCombatState(bool inCombat)
    {
        // Gates Attack and Heal; TurnManager.SetCombatState forwards its combat state here.
        isInCombat = inCombat;
        // Update animator parameter for combat state
        animator.SetBool("isInCombat", inCombat);

        if (inCombat)
        {
            // Ensure the player stops moving when entering combat
            animator.SetFloat("Move", 0f);
        }
    }

    /// <summary>
    /// Mirrors the whole transform, children included, by negating the x scale, so 1 becomes -1.
    /// </summary>
    private void Flip()
    {
        isFacingRight = !isFacingRight;
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }
}
