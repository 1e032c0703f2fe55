/*
 * Toggles a combat camera object and the combat UI together. Both start hidden, CombatTrigger
 * shows them when a fight begins and CombatManager.EndCombat hides them again.
 */
using UnityEngine;

public class CombatMapTransition : MonoBehaviour
{
    public GameObject combatCam;
    public GameObject combatUI; // UI element to show while in combat

    void Start()
    {
        // Either object may be left unassigned; each is checked separately, so the other still
        // toggles.
        if (combatCam != null)
        {
            combatCam.SetActive(false);
        }

        if (combatUI != null)
        {
            combatUI.SetActive(false);
        }
    }

    public void ActivateCombatCam()
    {
        if (combatCam != null)
        {
            combatCam.SetActive(true);
            Debug.Log("CombatCam activated.");
        }

        if (combatUI != null)
        {
            combatUI.SetActive(true);
            Debug.Log("CombatUI activated.");
        }
    }

    public void DeactivateCombatCam()
    {
        if (combatCam != null)
        {
            combatCam.SetActive(false);
            Debug.Log("CombatCam deactivated.");
        }

        if (combatUI != null)
        {
            combatUI.SetActive(false);
            Debug.Log("CombatUI deactivated.");
        }
    }
}
