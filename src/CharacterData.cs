/*
 * Asset that pairs a character name, used when switching, with its prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterData", menuName = "ScriptableObjects/CharacterData", order = 1)]
public class CharacterData : ScriptableObject
{
    public string characterName;
    public GameObject characterPrefab;
}
