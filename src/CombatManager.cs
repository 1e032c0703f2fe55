/*
 * Holds the list of combatants and drives the start and end of a fight. When CombatTrigger adds
 * the player and the enemy, each is retagged InCombat, has its stats enabled, and is passed to
 * TurnManager and HPDisplay. CombatTrigger then registers itself so EndCombat can return the
 * player to where the fight began. EndCombat restores tags, destroys the enemy, updates
 * GameProgress, hides the combat camera, lets every wandering enemy move again and tells
 * TurnManager the fight is over.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CombatManager : MonoBehaviour
{
    private List<GameObject> charactersInCombat;
    private CombatTrigger currentCombatTrigger;
    private TurnManager turnManager;
    private HPDisplay hpDisplay;

    void Awake()
    {
        charactersInCombat = new List<GameObject>();
        turnManager = FindObjectOfType<TurnManager>();
        hpDisplay = FindObjectOfType<HPDisplay>();
    }

    public void AddCharacterToCombat(GameObject character)
    {
        // Characters with any other tag are ignored, including ones already tagged InCombat.
        if (character.CompareTag("Player") || character.CompareTag("Enemy") || character.CompareTag("Boss"))
        {
            if (!charactersInCombat.Contains(character))
            {
                charactersInCombat.Add(character);
                EnableCharacterStats(character);
                SetInCombatTag(character);
                Debug.Log("Character " + character.name + " with tag " + character.tag + " added to combat.");

                // Components, not tags, identify the player here, because SetInCombatTag has
                // already replaced the tag.
                if (character.GetComponent<PlayerMovement>() != null)
                {
                    PlayerActionsController playerActionsController = character.GetComponent<PlayerActionsController>();
                    if (playerActionsController != null && turnManager != null)
                    {
                        turnManager.UpdatePlayerActionsController(playerActionsController);
                    }
                    else
                    {
                        Debug.LogError("PlayerActionsController is not found on the player!");
                    }
                }

                if (turnManager != null)
                {
                    // Called for every combatant added, so a player-then-enemy fight calls it
                    // twice, once with each.
                    turnManager.SetCombatState(true, character);
                }
                else
                {
                    Debug.LogError("TurnManager reference is null!");
                }

                if (hpDisplay != null)
                {
                    // Recomputed after each add: when CombatTrigger adds the player first,
                    // enemyCombatant is null until the enemy's own add supplies it.
                    GameObject playerCombatant = charactersInCombat.FirstOrDefault(c => c.GetComponent<PlayerMovement>() != null);
                    GameObject enemyCombatant = charactersInCombat.FirstOrDefault(c => c.GetComponent<EnemyRandomWalk>() != null);

                    hpDisplay.SetCombatants(playerCombatant, enemyCombatant);
                }
                else
                {
                    Debug.LogError("HPDisplay reference is null!");
                }
            }
        }
    }

    public void RemoveCharacterFromCombat(GameObject character)
    {
        if (charactersInCombat.Contains(character))
        {
            charactersInCombat.Remove(character);
            DisableCharacterStats(character);
        }
    }

    public List<GameObject> GetCharactersInCombat()
    {
        // Returns the field itself, so callers see and can change combat membership.
        return charactersInCombat;
    }

    public void SetCombatTrigger(CombatTrigger combatTrigger)
    {
        currentCombatTrigger = combatTrigger;
    }

    public void EndCombat()
    {
        // Without a registered trigger nothing happens, because the player's return position comes
        // from it.
        if (currentCombatTrigger != null)
        {
            // Matches either tag because combatants are normally tagged InCombat at this point.
            GameObject player = charactersInCombat.FirstOrDefault(c => c.CompareTag("Player") || (c.CompareTag("InCombat") && c.GetComponent<PlayerMovement>() != null));
            if (player != null)
            {
                player.transform.position = currentCombatTrigger.GetPlayerOriginalPosition();
                PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
                if (playerMovement != null)
                {
                    playerMovement.SetCombatState(false);
                }
                // Restores the Player tag, so trigger checks that compare that tag fire again.
                RemoveInCombatTag(player);
            }

            GameObject enemy = charactersInCombat.FirstOrDefault(c => c.CompareTag("Enemy") || c.CompareTag("Boss") || (c.CompareTag("InCombat") && c.GetComponent<EnemyRandomWalk>() != null));
            if (enemy != null)
            {
                // Retagging must come first: the Boss and Enemy checks below read the restored
                // tag. Destroy only takes effect at the end of the frame, so the object can still
                // be read.
                RemoveInCombatTag(enemy);
                Destroy(enemy);

                if (enemy.CompareTag("Boss"))
                {
                    GameProgress.Instance.IncrementBossesDefeated();
                    Debug.Log("Boss defeated. Incrementing boss defeat counter.");
                }
                else if (enemy.CompareTag("Enemy"))
                {
                    GameProgress.Instance.IncrementEnemiesDefeated();
                    Debug.Log("Enemy defeated.");
                }
            }

            // Empties the list so the next trigger starts with no combatants.
            charactersInCombat.Clear();

            CombatMapTransition combatMapTransition = FindObjectOfType<CombatMapTransition>();
            if (combatMapTransition != null)
            {
                combatMapTransition.DeactivateCombatCam();
            }

            // Re-enables wandering for every enemy, which CombatTrigger froze at the start of the
            // fight.
            EnemyRandomWalk[] enemies = FindObjectsOfType<EnemyRandomWalk>();
            foreach (var e in enemies)
            {
                e.SetCanMove(true);
            }

            Debug.Log("Combat ended. Player returned to original position and enemy destroyed.");

            if (turnManager != null)
            {
                turnManager.SetCombatState(false, player);
            }
        }
    }

    private void EnableCharacterStats(GameObject character)
    {
        StatsManager statsManager = character.GetComponent<StatsManager>();
        if (statsManager != null)
        {
            statsManager.EnableStats();
        }
    }

    private void DisableCharacterStats(GameObject character)
    {
        StatsManager statsManager = character.GetComponent<StatsManager>();
        if (statsManager != null)
        {
            statsManager.DisableStats();
        }
    }

    public void SetInCombatTag(GameObject character)
    {
        if (character != null)
        {
            character.tag = "InCombat";
            Debug.Log("Character " + character.name + " is now tagged as InCombat.");
        }
    }

    public void RemoveInCombatTag(GameObject character)
    {
        if (character != null && character.CompareTag("InCombat"))
        {
            // The original tag is inferred from components: PlayerMovement gives Player,
            // EnemyRandomWalk with BossController gives Boss, and EnemyRandomWalk alone gives
            // Enemy. An object with neither component keeps InCombat.
            if (character.GetComponent<PlayerMovement>() != null)
            {
                character.tag = "Player";
            }
            else if (character.GetComponent<EnemyRandomWalk>() != null)
            {
                if (character.GetComponent<BossController>() != null)
                {
                    character.tag = "Boss";
                }
                else
                {
                    character.tag = "Enemy";
                }
            }
            Debug.Log("Character " + character.name + " is no longer tagged as InCombat.");
        }
    }
}
