// Jobs 1, 3, 4, 5, 6 and 19: the menus, the tutorial and the save file.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>
/// Covers the menus, the tutorial panel and saving by clicking buttons and pressing keys through
/// Play.Do. The outcome is read from which named objects are shown, a button's colour,
/// Application.quitRequested, and the save file in the temporary folder that StartGame sets.
/// </summary>
public class MenuTests
{
    [Fact]
    public void MainMenuPlayOpensGameSceneAndQuitEnds()
    {
        StartGame("MainMenu");
        // From the main menu, Play must open the game scene, where a CharacterManager exists and
        // the PlayButton is gone.
        Do("click PlayButton");
        Assert.NotNull(Object.FindObjectOfType<CharacterManager>());
        Assert.False(Shown("PlayButton"));

        // The menu is loaded again, and one frame is run before Quit is clicked.
        SceneManager.LoadScene("MainMenu");
        Engine.Step();
        Do("click QuitButton");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TutorialShowsAtStartAndCloses()
    {
        StartGame();
        Assert.True(Shown("TutorialPanel"));
        Do("click CloseTutorialButton");
        Assert.False(Shown("TutorialPanel"));
    }

    [Fact]
    public void EscapeTogglesTheMenu()
    {
        StartGame();
        Assert.False(Shown("MenuCanvas"));
        Do("press Escape");
        Assert.True(Shown("MenuCanvas"));
        Do("press Escape");
        Assert.False(Shown("MenuCanvas"));
    }

    [Fact]
    public void TabShowsItsPageAndColoursItsTab()
    {
        StartGame();
        Do("press Escape");
        Assert.True(Shown("Page1"));
        Assert.False(Shown("Page2"));

        Do("click Tab2Button");
        Assert.True(Shown("Page2"));
        Assert.False(Shown("Page1"));
        Assert.Equal(Color.white, GameObject.Find("Tab2Button").GetComponent<Image>().color);
        Assert.Equal(Color.gray, GameObject.Find("Tab1Button").GetComponent<Image>().color);
    }

    [Fact]
    public void QuitFromTheMenuEnds()
    {
        StartGame();
        Do("press Escape");
        Do("click QuitButton");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SaveWritesTheFileAndTheNextStartLoadsIt()
    {
        StartGame();
        string file = Path.Combine(Application.persistentDataPath, "saveData.json");
        Assert.Contains("\"mapBoundry\":\"Map_Town_Boundary\"", File.ReadAllText(file)); // a first start writes one

        // The player walks off the origin first, so the restored position differs from a fresh
        // start.
        Do("move 1 0");
        Engine.Run(0.5f);
        Do("move 0 0");
        Engine.Step();
        Vector3 saved = Player.transform.position;
        // Progress is set to 3 before saving and reset to 0 before the reload, so a 3 read
        // afterwards can only come from the save file.
        GameProgress.Instance.Progress = 3;
        Do("press Escape");
        Do("click SaveButton");

        GameProgress.Instance.Progress = 0;
        SceneManager.LoadScene("GameScene");
        Engine.Step();
        Assert.Equal(saved, Player.transform.position);
        Assert.Equal(3, GameProgress.Instance.Progress);
    }
}
