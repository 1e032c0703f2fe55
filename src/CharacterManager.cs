/*
 * Spawns and swaps the player character and keeps the camera and the active
 * PlayerActionsController pointed at it. Awake caches the scene managers and spawns the default
 * character at the origin. SwitchCharacter replaces the current character in place, by name, from
 * availableCharacters. Every spawned character is added to a tracking list, and Update prunes
 * entries once Unity has destroyed them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Entries become Unity-null after Destroy, and UpdateCharacterStates then removes them.
    /// </summary>
    private List<GameObject> characters;
    public CharacterData defaultCharacterData;
    public CharacterData[] availableCharacters;
    private GameObject currentCharacter;
    private CameraController cameraController;
    private PlayerActionsController playerActionsController;
    private CombatManager combatManager;

    void Awake()
    {
        characters = new List<GameObject>();
        cameraController = FindObjectOfType<CameraController>();
        // Only a controller found here can be swapped later; if none exists at Awake,
        // UpdatePlayerActionsController never runs its body.
        playerActionsController = FindObjectOfType<PlayerActionsController>();
        combatManager = FindObjectOfType<CombatManager>();
        SpawnDefaultCharacter();
    }

    void Start()
    {
        foreach (var character in availableCharacters)
        {
            Debug.Log("Available character: " + character.characterName);
        }
    }

    void Update()
    {
        UpdateCharacterStates();
    }

    private void SpawnDefaultCharacter()
    {
        if (defaultCharacterData != null)
        {
            currentCharacter = Instantiate(defaultCharacterData.characterPrefab, Vector3.zero, Quaternion.identity);
            AddCharacter(currentCharacter);

            UpdateCameraTarget();
            UpdatePlayerActionsController();
        }
    }

    public void AddCharacter(GameObject character)
    {
        if (character != null && !characters.Contains(character))
        {
            characters.Add(character);
            Debug.Log("Character " + character.name + " added to CharacterManager.");
        }
    }

    public void RemoveCharacter(GameObject character)
    {
        if (character != null && characters.Contains(character))
        {
            characters.Remove(character);
            Debug.Log("Character " + character.name + " removed from CharacterManager.");
        }
    }

    public GameObject GetCharacterByName(string characterName)
    {
        // Matches the GameObject name, not CharacterData.characterName, and instantiated prefabs
        // carry Unity's (Clone) suffix in that name.
        return characters.Find(character => character.name == characterName);
    }

    public void SwitchCharacter(string characterName)
    {
        // Looks up by characterName and takes the first match; an unknown name logs an error and
        // leaves the current character untouched.
        CharacterData characterData = System.Array.Find(availableCharacters, character => character.characterName == characterName);
        if (characterData != null)
        {
            Vector3 position = Vector3.zero;

            if (currentCharacter != null)
            {
                // The new character takes over the old one's position; with no current character
                // it spawns at the origin.
                position = currentCharacter.transform.position;
                // Destroy takes effect at the end of the frame, and UpdateCharacterStates prunes
                // the stale list entry later.
                Destroy(currentCharacter);
            }

            currentCharacter = Instantiate(characterData.characterPrefab, position, Quaternion.identity);
            AddCharacter(currentCharacter);

            UpdateCameraTarget();
            UpdatePlayerActionsController();

            Debug.Log("Switched to character " + characterName);
        }
        else
        {
            Debug.LogError("Character " + characterName + " not found in available characters.");
        }
    }

    private void UpdateCameraTarget()
    {
        if (cameraController != null && currentCharacter != null)
        {
            cameraController.UpdateFollowTarget(currentCharacter.transform);
        }
    }

    private void UpdatePlayerActionsController()
    {
        if (playerActionsController != null && currentCharacter != null)
        {
            // Disables the previous controller before taking the one on the new character, so the
            // old one stops running and only the new character's controller is enabled.
            playerActionsController.enabled = false;
            playerActionsController = currentCharacter.GetComponent<PlayerActionsController>();
            playerActionsController.enabled = true;
        }
    }

    private void UpdateCharacterStates()
    {
        // Walks backward so RemoveAt does not shift unvisited entries: with 4 entries, removing
        // index 2 moves only index 3, which has already been checked.
        for (int i = characters.Count - 1; i >= 0; i--)
        {
            if (characters[i] == null)
            {
                characters.RemoveAt(i);
            }
            else
            {
                var stats = characters[i].GetComponent<StatsManager>();
            }
        }
    }
}
