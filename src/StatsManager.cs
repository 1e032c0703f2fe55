/*
 * Holds one combatant's combat numbers. The turn and attack code reads them, and TakeDamage and
 * Heal change them. Both methods keep CurrentHP within 0 to MaxHP, and both do nothing after
 * DisableStats until EnableStats is called.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    [Header("Combat Stats")]
    public int MaxHP;
    public int CurrentHP;
    public int Damage;
    public int Defense;
    public int Speed;

    private bool statsEnabled = true;

    // deal damage
    public void TakeDamage(int damage)
    {
        if (statsEnabled)
        {
            // deal damage
            int modifiedDamage = Mathf.Max(damage, 0);

            CurrentHP -= modifiedDamage;

            // Ensure current HP doesn't go below 0 or above MaxHP
            CurrentHP = Mathf.Clamp(CurrentHP, 0, MaxHP);
        }
    }

    // heal
    public void Heal(int amount)
    {
        if (statsEnabled)
        {
            CurrentHP += amount;

            // Ensure current HP doesn't go below 0 or above MaxHP
            CurrentHP = Mathf.Clamp(CurrentHP, 0, MaxHP);
        }
    }

    // check if still alive
    public bool IsAlive()
    {
        // Does not check statsEnabled.
        return CurrentHP > 0;
    }

    // initialize stats
    public void InitializeStats(int maxHP, int damage, int defense, int speed)
    {
        MaxHP = maxHP;
        // Starts the combatant at full health.
        CurrentHP = maxHP;
        Damage = damage;
        Defense = defense;
        Speed = speed;
    }

    // enable stats
    public void EnableStats()
    {
        statsEnabled = true;
    }

    // disable stats
    public void DisableStats()
    {
        statsEnabled = false;
    }
}
