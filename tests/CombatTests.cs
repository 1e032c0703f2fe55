// Jobs 11 to 17, 20 and 21: a fight from its start to its end, and the rules it rests on.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>
/// Plays whole fights through Play's helpers. Each test starts the game scene and places a slime,
/// goblin or boss against the player so that the next frame begins combat. It then clicks the
/// combat buttons and runs timed frames before checking hit points, tags, popups, buttons and the
/// progress counters. Which side acts first shows in whether the Attack and Heal buttons are
/// interactable, and a removed combatant compares equal to null. Only the stats test builds a
/// StatsManager by hand, outside any scene.
/// </summary>
public class CombatTests
{
    /// <summary>
    /// GameObject.Find returns only objects active in the hierarchy, so the button is looked up by
    /// name through Engine.FindAll instead. First throws if no object has that name.
    /// </summary>
    static bool Interactable(string button) => Engine.FindAll().First(o => o.name == button).GetComponent<Button>().interactable;

    /// <summary>
    /// Gathers the text of every DamagePopup found, so a test can look for one number among several
    /// popups on screen.
    /// </summary>
    static string[] Popups() => Object.FindObjectsOfType<DamagePopup>().Select(p => p.textMesh.text).ToArray();

    // A slime wandering in the enemy area, away from the player.
    static GameObject Bystander()
    {
        EnemySpawn spawner = Object.FindObjectOfType<EnemySpawn>();
        // Enemy 0 of the spawner is cloned at the spawner's position, and SetMovementArea keeps
        // its walk inside the spawn area.
        GameObject bystander = Object.Instantiate(spawner.enemiesToSpawn[0], spawner.transform.position, Quaternion.identity);
        bystander.GetComponent<EnemyRandomWalk>().SetMovementArea(spawner.spawnArea);
        return bystander;
    }

    [Fact]
    public void TouchingAnEnemyMovesBothToTheBattleMapAndFreezesTheRest()
    {
        StartGame();
        // The bystander is made before the fight so the test can later check that it stands still
        // while combat runs.
        GameObject bystander = Bystander();
        Engine.Step();
        GameObject slime = Fight(0);
        // Input during combat must not move the player off the battle spot.
        Do("move 1 0");
        Assert.Equal(new Vector3(-5, 11.5f, 0), Player.transform.position);
        Assert.Equal(new Vector3(5, 11.5f, 0), slime.transform.position);
        // A positive x scale faces the player right and flipX faces the slime left, so the two
        // face each other.
        Assert.True(Player.transform.localScale.x > 0 && slime.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal("InCombat", Player.tag);
        Assert.Equal("InCombat", slime.tag);
        Assert.True(Shown("CombatCam") && Shown("CombatUI"));

        Vector3 seen = bystander.transform.position;
        // Eleven seconds is long enough for a wandering enemy to move once combat ends, yet here
        // the bystander must not change position.
        Engine.Run(11);
        Assert.Equal(seen, bystander.transform.position);
        Assert.Equal(new Vector3(-5, 11.5f, 0), Player.transform.position);
        Assert.Equal("50 / 50", GameObject.Find("PlayerHPText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("24 / 24", GameObject.Find("EnemyHPText").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void FasterSideActsFirstAndATieGoesToThePlayer()
    {
        StartGame();
        Fight(0); // slower
        Assert.True(Interactable("AttackButton") && Interactable("HealButton"));

        StartGame();
        Fight(1); // faster
        Assert.False(Interactable("AttackButton") || Interactable("HealButton"));

        StartGame();
        // The goblin's speed is set between Spawn and Step, so the tie is in place on the frame
        // the fight begins. The buttons then open, which shows that the player moves first.
        Stats(Spawn(1)).Speed = Stats(Player).Speed;
        Engine.Step();
        Assert.True(Interactable("AttackButton") && Interactable("HealButton"));
    }

    [Fact]
    public void AttackDealsDamageLessDefenseNeverBelowZeroThenTheEnemyActs()
    {
        StartGame();
        GameObject slime = Fight(0);
        Do("click AttackButton");
        Assert.True(Player.GetComponent<Animator>().GetBool("IsAttacking"));
        // Half a second lets the attack land: 24 HP less 12 - 2 leaves 14, and the popup shows the
        // 10.
        Engine.Run(0.5f);
        Assert.Equal(24 - (12 - 2), Stats(slime).CurrentHP);
        Assert.Contains("10", Popups());
        // The enemy's turn comes within the next 2.6 seconds; Log captures the console for that
        // span.
        Assert.Contains("Enemy is attacking the player!", Log(() => Engine.Run(2.6f)));

        // With defence 20 the hit would be 12 - 20 = -8, which is floored to 0, so HP stays at 14.
        Stats(slime).Defense = 20;
        Do("click AttackButton");
        Assert.Contains("Enemy takes 0 damage", Log(() => Engine.Run(0.5f)));
        Assert.Equal(14, Stats(slime).CurrentHP);
    }

    [Fact]
    public void HealRestoresFifteenPercentUpToMaxInGreenThenTheEnemyActs()
    {
        StartGame();
        Fight(0);
        Stats(Player).CurrentHP = 30;
        Do("click HealButton");
        Assert.Equal(37, Stats(Player).CurrentHP); // 15% of 50, rounded down
        DamagePopup popup = Object.FindObjectOfType<DamagePopup>();
        Assert.Equal("7", popup.textMesh.text);
        // Runs past the one second after which a popup starts to fade.
        Engine.Run(1.2f);
        Assert.True(popup.textMesh.color.a < 1 && popup.textMesh.color.g == 1 && popup.textMesh.color.r == 0); // still green as it fades
        Assert.Contains("Enemy is attacking the player!", Log(() => Engine.Run(1)));

        // Waits a further second before the second heal; 48 + 7 = 55 is then held to the maximum
        // of 50.
        Engine.Run(1);
        Stats(Player).CurrentHP = 48;
        Do("click HealButton");
        Assert.Equal(50, Stats(Player).CurrentHP);
    }

    [Fact]
    public void EnemyTurnHurtsThePlayerAndADefeatEndsTheFight()
    {
        StartGame();
        GameObject goblin = Fight(1);
        // The goblin acts first. Its 9 against the player's defence of 3 takes 6, leaving 44, and
        // then the turn returns to the player.
        Engine.Run(2);
        Assert.Equal(50 - (9 - 3), Stats(Player).CurrentHP);
        Assert.Contains("6", Popups());
        Assert.True(Interactable("AttackButton") && Interactable("HealButton"));

        // At 6 HP, the goblin's next hit of 6 after the player's attack brings the player to
        // exactly 0.
        Stats(Player).CurrentHP = 6;
        Do("click AttackButton");
        Engine.Run(3);
        Assert.Equal(0, Stats(Player).CurrentHP);
        Assert.False(Shown("CombatUI"));
        // A destroyed object compares equal to null, so the goblin is gone. The buttons are open
        // again for the next fight.
        Assert.True(goblin == null);
        Assert.True(Interactable("AttackButton"));

        // A later fight: the faster enemy still starts.
        Stats(Player).CurrentHP = 50;
        Fight(1);
        Engine.Run(2);
        Assert.Equal(44, Stats(Player).CurrentHP);
    }

    [Fact]
    public void WinningSendsThePlayerBackCountsTheFoeAndLetsEveryoneWalk()
    {
        // The player first walks away from the origin, so the check that the player returns to the
        // starting spot after the fight tells something.
        StartGame();
        Do("move 1 0");
        Engine.Run(0.5f);
        Do("move 0 0");
        Engine.Step();
        Vector3 from = Player.transform.position;
        GameObject bystander = Bystander();
        GameObject slime = Fight(0);
        // 5 HP is below the player's 10 damage, so one attack ends the fight.
        Stats(slime).CurrentHP = 5;
        Do("click AttackButton");
        Engine.Run(0.6f);
        Assert.True(slime == null);
        Assert.Equal(from, Player.transform.position);
        Assert.Equal("Player", Player.tag);
        Assert.False(Shown("CombatUI") || Shown("CombatCam"));
        Assert.Equal(1, GameProgress.Instance.EnemiesDefeated);

        Vector3 seen = bystander.transform.position;
        // After the fight, the bystander wanders again and the player can walk.
        Engine.Run(11);
        Assert.NotEqual(seen, bystander.transform.position);
        Do("move 1 0");
        Engine.Run(0.3f);
        Assert.True(Player.transform.position.x > from.x);

        // A later fight, against the boss, is counted apart.
        Do("move 0 0");
        // The boss at 1 HP falls to one attack; only BossesDefeated rises.
        Stats(Fight(-1)).CurrentHP = 1;
        Do("click AttackButton");
        Engine.Run(0.6f);
        Assert.Equal(1, GameProgress.Instance.BossesDefeated);
        Assert.Equal(1, GameProgress.Instance.EnemiesDefeated);
    }

    [Fact]
    public void DamagePopupRisesFadesAfterASecondAndDisappears()
    {
        StartGame();
        Fight(0);
        Do("click HealButton");
        DamagePopup popup = Object.FindObjectOfType<DamagePopup>();
        float y = popup.transform.position.y;
        // At 0.9 s the popup has risen but is still opaque; at 1.1 s it is fading, and by 1.5 s it
        // is gone.
        Engine.Run(0.9f);
        Assert.True(popup.transform.position.y > y);
        Assert.Equal(1f, popup.textMesh.color.a);
        Engine.Run(0.2f);
        Assert.True(popup.textMesh.color.a < 1);
        Engine.Run(0.4f);
        Assert.True(popup == null);
    }

    [Fact]
    public void StatsStayWithinZeroAndMaxAndHoldWhileDisabled()
    {
        StatsManager stats = new GameObject("Combatant").AddComponent<StatsManager>();
        stats.InitializeStats(50, 12, 3, 5);
        Assert.Equal(50, stats.CurrentHP);
        stats.TakeDamage(10);
        // Negative damage changes nothing: 50 - 10 = 40 stays 40.
        stats.TakeDamage(-5);
        Assert.Equal(40, stats.CurrentHP);
        // Healing 80 on 40 is held to the maximum of 50. Damage of 60 on 50 is held at 0, which
        // counts as dead.
        stats.Heal(80);
        Assert.Equal(50, stats.CurrentHP);
        stats.TakeDamage(60);
        Assert.Equal(0, stats.CurrentHP);
        Assert.False(stats.IsAlive());

        // While the stats are disabled, healing has no effect; once they are enabled again, 10 HP
        // makes the combatant alive.
        stats.DisableStats();
        stats.Heal(10);
        Assert.Equal(0, stats.CurrentHP);
        stats.EnableStats();
        stats.Heal(10);
        Assert.True(stats.IsAlive());
    }

    [Fact]
    public void CombatRosterAndTurnManagerServeTheirCallers()
    {
        StartGame();
        // The check runs before any fight starts.
        Assert.True(Object.FindObjectOfType<TurnManager>().HasPlayerActionsController());
        GameObject slime = Fight(0);
        CombatManager combat = Object.FindObjectOfType<CombatManager>();
        Assert.Equal(new[] { Player, slime }, combat.GetCharactersInCombat());
        // Once removed from the roster, the slime's stats ignore damage and stay at 24.
        combat.RemoveCharacterFromCombat(slime);
        Assert.Equal(new[] { Player }, combat.GetCharactersInCombat());
        Stats(slime).TakeDamage(10);
        Assert.Equal(24, Stats(slime).CurrentHP);
    }
}
