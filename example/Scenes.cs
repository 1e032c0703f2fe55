/*
 * Does the editor's part: registers the game's two scenes and builds their objects in code, with the
 * fields set as the scripts expect. Prefabs are objects outside the scene (Engine.Prefab).
 */
using Cinemachine;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code: Register maps each scene name to a builder that SceneManager
/// runs on load, and each builder creates objects, adds components and wires fields and button
/// listeners. Combatants, characters and the damage popup are made with Engine.Prefab, so they stay
/// outside the scene as templates. Child and Panel place objects under a parent, with Panel also
/// recording them for show, while Area, Combatant, Character and Enemy bundle the parts that recur.
/// </summary>
public static class Scenes
{
    // The panels, pages and cameras that `show` reports when they are shown.
    public static readonly List<GameObject> Panels = new List<GameObject>();

    public static void Register()
    {
        // These names must match the strings passed to LoadScene; registering a name again
        // replaces its builder.
        SceneManager.RegisterScene("MainMenu", BuildMainMenu);
        SceneManager.RegisterScene("GameScene", BuildGameScene);
    }

    static void BuildMainMenu()
    {
        MainMenu mainMenu = new GameObject("MainMenu").AddComponent<MainMenu>();
        Child("PlayButton", null).AddComponent<Button>().onClick.AddListener(mainMenu.Play);
        Child("QuitButton", null).AddComponent<Button>().onClick.AddListener(mainMenu.Quit);
    }

    static void BuildGameScene()
    {
        // Panels is static and outlives a load; clearing it keeps objects of an earlier GameScene
        // out of show after a reload.
        Panels.Clear();
        GameObject popup = Engine.Prefab("DamagePopup");
        // One popup prefab, with its text on the same object, is handed to every combatant built
        // below.
        popup.AddComponent<DamagePopup>().textMesh = popup.AddComponent<TextMeshProUGUI>();

        new GameObject("GameProgress").AddComponent<GameProgress>();
        CharacterManager characterManager = new GameObject("CharacterManager").AddComponent<CharacterManager>();
        // Arguments run name, max HP, damage, defense, speed: Warrior_Blue gets 50 HP, 12 damage,
        // 3 defense and speed 5.
        characterManager.defaultCharacterData = Character("Warrior_Blue", 50, 12, 3, 5, popup);
        characterManager.availableCharacters = new[] { Character("Archer_Red", 40, 16, 2, 8, popup), Character("Warrior_Red", 80, 9, 8, 3, popup) };

        // The town map's boundary; the battle map lies above it, around (0, 11.5).
        PolygonCollider2D boundary = new GameObject("Map_Town_Boundary").AddComponent<PolygonCollider2D>();
        boundary.isTrigger = true;
        // The rectangle spans x -20 to 20 and y -12 to 8, so its bounds centre on (0, -2) with
        // size 40 by 20; the camera clamps its follow point to them.
        boundary.points = new[] { new Vector2(-20, -12), new Vector2(20, -12), new Vector2(20, 8), new Vector2(-20, 8) };
        GameObject virtualCamera = new GameObject("CM_VirtualCamera");
        virtualCamera.transform.position = new Vector3(0, 0, -10);
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        virtualCamera.AddComponent<CinemachineConfiner>().m_BoundingShape2D = boundary;
        virtualCamera.AddComponent<CameraController>();

        new GameObject("CombatManager").AddComponent<CombatManager>();
        GameObject combatUI = Panel("CombatUI", null);
        TurnManager turnManager = new GameObject("TurnManager").AddComponent<TurnManager>();
        turnManager.attackButton = Child("AttackButton", combatUI).AddComponent<Button>();
        turnManager.healButton = Child("HealButton", combatUI).AddComponent<Button>();
        HPDisplay hpDisplay = new GameObject("HPDisplay").AddComponent<HPDisplay>();
        hpDisplay.playerHPText = Child("PlayerHPText", combatUI).AddComponent<TextMeshProUGUI>();
        hpDisplay.enemyHPText = Child("EnemyHPText", combatUI).AddComponent<TextMeshProUGUI>();
        CombatMapTransition combatMapTransition = new GameObject("CombatMapTransition").AddComponent<CombatMapTransition>();
        combatMapTransition.combatCam = Panel("CombatCam", null);
        // Placed over the battle map at y 11.5, with the same z of -10 as the town camera.
        combatMapTransition.combatCam.transform.position = new Vector3(0, 11.5f, -10);
        combatMapTransition.combatUI = combatUI;

        // Area gives a 6 by 6 box, so this one covers x 6 to 12 and y -3 to 3.
        EnemySpawn enemySpawn = Area<EnemySpawn>("EnemyArea", new Vector3(9, 0, 0));
        enemySpawn.spawnArea = enemySpawn.GetComponent<BoxCollider2D>();
        enemySpawn.numberOfEnemies = 3;
        // Both enemy kinds have 24 max HP; the goblin has 9 damage, 4 defense and speed 7, against
        // the slime's 2, 2 and 3.
        enemySpawn.enemiesToSpawn = new[] { Enemy("Enemy_Slime", "Enemy", 24, 2, 2, 3, popup), Enemy("Enemy_Goblin", "Enemy", 24, 9, 4, 7, popup) };
        BossSpawner bossSpawner = Area<BossSpawner>("BossArea", new Vector3(-10, 0, 0));
        bossSpawner.spawnArea = bossSpawner.GetComponent<BoxCollider2D>();
        bossSpawner.bossPrefab = Enemy("Boss_Orc", "Boss", 30, 8, 6, 4, popup);
        // Added on top of the full enemy build, so the boss keeps every enemy component and show
        // reports it as a boss.
        bossSpawner.bossPrefab.AddComponent<BossController>();

        GameObject menuCanvas = Panel("MenuCanvas", null);
        new GameObject("MenuController").AddComponent<MenuController>().menuCanvas = menuCanvas;
        TabController tabController = menuCanvas.AddComponent<TabController>();
        tabController.tabImages = new Image[2];
        tabController.pages = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Each lambda needs its own copy: capturing i would see 2, its value after the loop,
            // and both tabs would call ActivateTab(2).
            int tabNo = i;
            GameObject tab = Child("Tab" + (i + 1) + "Button", menuCanvas);
            tab.AddComponent<Button>().onClick.AddListener(() => tabController.ActivateTab(tabNo));
            tabController.tabImages[i] = tab.AddComponent<Image>();
            // Tab and page share index i, e.g. Tab2Button and Page2 at index 1.
            tabController.pages[i] = Panel("Page" + (i + 1), menuCanvas);
        }
        SaveController saveController = new GameObject("SaveController").AddComponent<SaveController>();
        Child("SaveButton", menuCanvas).AddComponent<Button>().onClick.AddListener(saveController.SaveGame);
        QuitController quitController = new GameObject("QuitController").AddComponent<QuitController>();
        Child("QuitButton", menuCanvas).AddComponent<Button>().onClick.AddListener(quitController.Quit);

        TuttorialController tutorial = new GameObject("Tutorial").AddComponent<TuttorialController>();
        tutorial.tutorialPanel = Panel("TutorialPanel", null);
        // Parented to the panel, so while the panel is inactive, click reports the button as not
        // shown.
        tutorial.closeButton = Child("CloseTutorialButton", tutorial.tutorialPanel).AddComponent<Button>();

        CharacterSelectionUI characterSelection = new GameObject("CharacterSelection").AddComponent<CharacterSelectionUI>();
        characterSelection.characterSelectionPanel = Panel("CharacterSelectionPanel", null);
        characterSelection.archerRedButton = Child("ArcherRedButton", characterSelection.characterSelectionPanel).AddComponent<Button>();
        characterSelection.warriorRedButton = Child("WarriorRedButton", characterSelection.characterSelectionPanel).AddComponent<Button>();
    }

    /// <summary>
    /// Objects left without a parent are roots, which a later scene load removes unless they are
    /// kept; children go with their root.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        if (parent != null)
        {
            child.transform.SetParent(parent.transform);
        }
        return child;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Child(name, parent);
        Panels.Add(panel);
        return panel;
    }

    static T Area<T>(string name, Vector3 position) where T : Component, new()
    {
        GameObject area = new GameObject(name);
        area.transform.position = position;
        area.AddComponent<BoxCollider2D>().size = new Vector2(6, 6);
        return area.AddComponent<T>();
    }

    static GameObject Combatant(string name, string tag, int maxHP, int damage, int defense, int speed)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.tag = tag;
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<StatsManager>().InitializeStats(maxHP, damage, defense, speed);
        return prefab;
    }

    static CharacterData Character(string name, int maxHP, int damage, int defense, int speed, GameObject popup)
    {
        GameObject prefab = Combatant(name, "Player", maxHP, damage, defense, speed);
        // The player's box is solid while enemies' boxes are triggers; since the overlap test
        // needs a trigger on one side and a body on either side, a player and an enemy can meet,
        // but two players cannot.
        prefab.AddComponent<BoxCollider2D>();
        // After IsAttacking is set, the 0.5 s clip ends by sending OnAttackAnimationComplete to
        // the player's behaviours; the enemies' Attack clip sends nothing.
        prefab.GetComponent<Animator>().BindClip("IsAttacking", 0.5f, "OnAttackAnimationComplete");
        prefab.AddComponent<PlayerMovement>();
        prefab.AddComponent<PlayerActionsController>().damagePopupPrefab = popup;
        return new CharacterData { characterName = name, characterPrefab = prefab };
    }

    static GameObject Enemy(string name, string tag, int maxHP, int damage, int defense, int speed, GameObject popup)
    {
        GameObject prefab = Combatant(name, tag, maxHP, damage, defense, speed);
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        prefab.GetComponent<Animator>().BindClip("Attack", 0.5f);
        prefab.AddComponent<EnemyRandomWalk>();
        prefab.AddComponent<EnemyController>().damagePopupPrefab = popup;
        prefab.AddComponent<CombatTrigger>();
        return prefab;
    }
}
