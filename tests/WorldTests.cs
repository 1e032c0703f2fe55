// Jobs 2, 7, 8, 9, 10, 18 and 21: the start, walking, the spawn areas, wandering and the characters.
using Cinemachine;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>
/// Checks the world outside combat: the start, walking and the following camera, the enemy and boss
/// spawn areas, wandering enemies, and the character roster and the swap after the first boss.
/// EnterArea triggers a spawn area by standing the player on its lower corner for one frame. It
/// then collects and destroys what appeared and moves the player back, so a test can enter the same
/// area twice and see whether anything spawns again.
/// </summary>
public class WorldTests
{
    static Transform CameraTransform => Object.FindObjectOfType<CinemachineVirtualCamera>().transform;

    /// <summary>
    /// Bounds are inclusive and only x and y are tested, so a point on the edge counts as inside
    /// whatever its z.
    /// </summary>
    static bool Inside(BoxCollider2D area, Vector3 p) => p.x >= area.bounds.min.x && p.x <= area.bounds.max.x && p.y >= area.bounds.min.y && p.y <= area.bounds.max.y;

    // Puts the player at the area's corner for a frame, then back at the origin; returns what spawned and removes it.
    static Vector3[] EnterArea(BoxCollider2D area)
    {
        // The corner is bounds.min, which Inside counts as within the area.
        Player.transform.position = area.bounds.min;
        Engine.Step();
        EnemyRandomWalk[] spawned = Object.FindObjectsOfType<EnemyRandomWalk>();
        foreach (EnemyRandomWalk enemy in spawned)
        {
            Object.Destroy(enemy.gameObject);
        }
        Player.transform.position = Vector3.zero;
        // Positions can still be read after Destroy because destruction waits for the end of the
        // frame; the next Step applies it.
        Vector3[] positions = spawned.Select(e => e.transform.position).ToArray();
        Engine.Step();
        return positions;
    }

    [Fact]
    public void GameStartSpawnsTheFollowedPlayerAndKeepsOneGameProgress()
    {
        // Log captures the console during the start so the listed characters can be checked.
        string log = Log(() => StartGame());
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal("Player", Player.tag);
        Assert.Same(Player.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        Assert.Contains("Available character: Archer_Red", log);
        Assert.Contains("Available character: Warrior_Red", log);

        // GameProgress must outlive a reload of the scene, with exactly one instance left
        // afterwards.
        GameProgress first = GameProgress.Instance;
        SceneManager.LoadScene("GameScene");
        Engine.Step();
        Assert.Same(first, GameProgress.Instance);
        Assert.Single(Object.FindObjectsOfType<GameProgress>());
    }

    [Fact]
    public void HeldInputWalksTheFollowedPlayerUntilFrozen()
    {
        StartGame();
        Do("move 1 0");
        Engine.Run(1);
        // One second is 60 fixed frames of 1/60 s at speed 5, so x comes to about 5.
        Assert.InRange(Player.transform.position.x, 4.8f, 5f); // moveSpeed 5
        Assert.Equal(1f, Player.GetComponent<Animator>().GetFloat("Move"));
        // The camera tracks the player's x exactly.
        Assert.Equal(Player.transform.position.x, CameraTransform.position.x);

        Do("move -1 0");
        Engine.Step();
        Assert.True(Player.transform.localScale.x < 0);

        Do("move 0 1");
        Engine.Run(2);
        Assert.True(Player.transform.position.y > 9);
        Assert.Equal(8f, CameraTransform.position.y); // the top of the town's boundary

        // Movement is turned off and one frame is run before the position is recorded, so no later
        // frame may move it.
        Player.GetComponent<PlayerMovement>().SetCanMove(false);
        Engine.Step();
        Vector3 frozen = Player.transform.position;
        Engine.Run(1);
        Assert.Equal(frozen, Player.transform.position);
    }

    [Fact]
    public void EnemyAreaSpawnsItsEnemiesApartOnTheFirstEntryOnly()
    {
        StartGame();
        EnemySpawn spawner = Object.FindObjectOfType<EnemySpawn>();
        Vector3[] spawned = EnterArea(spawner.spawnArea);
        Assert.Equal(spawner.numberOfEnemies, spawned.Length);
        Assert.All(spawned, p => Assert.True(Inside(spawner.spawnArea, p)));
        // Each pair with j after i is measured once, and every distance must reach minDistance.
        Assert.All(spawned.SelectMany((p, i) => spawned.Skip(i + 1).Select(q => Vector3.Distance(p, q))), d => Assert.True(d >= spawner.minDistance));
        Assert.Empty(EnterArea(spawner.spawnArea));

        // Where no spot lies far enough apart, the last one tried is taken.
        StartGame();
        spawner = Object.FindObjectOfType<EnemySpawn>();
        // A minimum of 100 is not met in this area, yet the full count still spawns and the log
        // reports the limit.
        spawner.minDistance = 100;
        string log = Log(() => spawned = EnterArea(spawner.spawnArea));
        Assert.Equal(spawner.numberOfEnemies, spawned.Length);
        Assert.Contains("Max attempts reached", log);
    }

    [Fact]
    public void EnemiesWanderInTheirAreaFacingTheirWayUnlessFrozen()
    {
        StartGame();
        EnemySpawn spawner = Object.FindObjectOfType<EnemySpawn>();
        // One frame on the area's corner triggers its spawn; then the player leaves, so the
        // enemies wander without a fight.
        Player.transform.position = spawner.spawnArea.bounds.min;
        Engine.Step();
        Player.transform.position = Vector3.zero;
        Engine.Step();
        EnemyRandomWalk[] enemies = Object.FindObjectsOfType<EnemyRandomWalk>();
        Vector3[] start = enemies.Select(e => e.transform.position).ToArray();
        Vector3? frozen = null;

        for (int frame = 0; frame < 720; frame++)
        {
            // Facing is read before each step and movement after it. A step to the left must come
            // from a sprite already flipped, and a step to the right from an unflipped one. Shifts
            // under 1e-4 are ignored.
            bool[] facingLeft = enemies.Select(e => e.GetComponent<SpriteRenderer>().flipX).ToArray();
            float[] x = enemies.Select(e => e.transform.position.x).ToArray();
            Engine.Step();
            for (int i = 0; i < enemies.Length; i++)
            {
                float dx = enemies[i].transform.position.x - x[i];
                Assert.True(System.Math.Abs(dx) < 1e-4 || facingLeft[i] == dx < 0);
            }
            // The first enemy is frozen as soon as it sets off.
            if (frozen == null && enemies[0].GetComponent<Animator>().GetBool("isWalking"))
            {
                enemies[0].SetCanMove(false);
                Engine.Step();
                frozen = enemies[0].transform.position;
            }
        }
        Assert.Equal(frozen, enemies[0].transform.position);
        Assert.False(enemies[0].GetComponent<Animator>().GetBool("isWalking"));
        // The frozen enemy stays put with its walking flag off, while every other enemy has moved
        // and is still inside the area.
        Assert.All(enemies.Zip(start).Skip(1), e => Assert.True(!e.First.transform.position.Equals(e.Second) && Inside(spawner.spawnArea, e.First.transform.position)));
    }

    [Fact]
    public void BossAreaSpawnsTheBossOnce()
    {
        StartGame();
        BossSpawner spawner = Object.FindObjectOfType<BossSpawner>();
        // Assert.Single fails unless exactly one object spawned, and it returns that object's
        // position.
        Vector3 boss = Assert.Single(EnterArea(spawner.spawnArea));
        Assert.True(Inside(spawner.spawnArea, boss));
        Assert.Empty(EnterArea(spawner.spawnArea));
    }

    [Fact]
    public void BeatingTheFirstBossOffersACharacterThatFightsNext()
    {
        StartGame();
        Assert.False(Shown("CharacterSelectionPanel"));
        Do("move 0 -1");
        Engine.Run(0.4f);
        Do("move 0 0");
        Engine.Step();
        // A boss at 1 HP dies to one attack, after which the character choice appears.
        Stats(Fight(-1)).CurrentHP = 1;
        Do("click AttackButton");
        Engine.Run(0.6f);
        Assert.True(Shown("CharacterSelectionPanel"));

        Vector3 spot = Player.transform.position;
        // The archer replaces the player at the same spot, under its clone name, and the camera
        // follows it.
        Do("click ArcherRedButton");
        Assert.Equal("Archer_Red(Clone)", Player.name);
        Assert.Equal(spot, Player.transform.position);
        Assert.Same(Player.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        Engine.Run(1.5f);
        Assert.False(Shown("CharacterSelectionPanel"));

        GameObject slime = null;
        Assert.DoesNotContain("[Error]", Log(() => slime = Fight(0))); // CombatManager hands the new player on
        Do("click AttackButton");
        Engine.Run(0.6f);
        // The new character hits for 16, so the slime's 24 HP lose 16 - 2 and 10 remain.
        Assert.Equal(24 - (16 - 2), Stats(slime).CurrentHP);
    }

    [Fact]
    public void CharacterManagerKeepsItsRoster()
    {
        StartGame();
        CharacterManager characters = Object.FindObjectOfType<CharacterManager>();
        GameObject player = Player;
        // The starting character is registered under its clone name; removing it and adding it
        // again restores the lookup.
        Assert.Same(player, characters.GetCharacterByName("Warrior_Blue(Clone)"));
        characters.RemoveCharacter(player);
        Assert.Null(characters.GetCharacterByName("Warrior_Blue(Clone)"));
        characters.AddCharacter(player);
        Assert.Same(player, characters.GetCharacterByName("Warrior_Blue(Clone)"));
    }
}
