/*
 * Shows a character-selection panel once, after the first boss is defeated. Its two buttons switch
 * the player through CharacterManager and then hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionUI : MonoBehaviour
{
    public GameObject characterSelectionPanel;
    public Button archerRedButton;
    public Button warriorRedButton;
    private CharacterManager characterManager;
    private bool hasDisplayedSelection = false;

    void Start()
    {
        characterManager = FindObjectOfType<CharacterManager>();

        // These literal names must equal a characterName in CharacterManager.availableCharacters,
        // or SwitchCharacter logs an error.
        archerRedButton.onClick.AddListener(() => SelectCharacter("Archer_Red"));
        warriorRedButton.onClick.AddListener(() => SelectCharacter("Warrior_Red"));

        characterSelectionPanel.SetActive(false);
    }

    void Update()
    {
        // Polled every frame; the flag keeps the panel from reopening after a selection closes it.
        if (GameProgress.Instance.BossesDefeated >= 1 && !hasDisplayedSelection)
        {
            characterSelectionPanel.SetActive(true);
            hasDisplayedSelection = true;
        }
    }

    private void SelectCharacter(string characterName)
    {
        characterManager.SwitchCharacter(characterName);
        characterSelectionPanel.SetActive(false);
    }
}
