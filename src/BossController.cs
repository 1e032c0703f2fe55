/*
 * Empty marker component; CombatManager checks for it when restoring an enemy's Boss tag.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{
}
