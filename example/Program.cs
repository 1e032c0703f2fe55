/*
 * The start: opens MainMenu on the engine stand-in and turns typed commands, one a line, into frames
 * and input until the game quits or the input ends. An optional first argument seeds Random.
 */
using Cinemachine;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from the console: Main registers the scenes, requests MainMenu and steps once so
/// it is built, then reads one command a line until the game requests quit or input ends. Command
/// runs frames, feeds move input to players, presses keys, clicks buttons by name or returns Show's
/// snapshot of the scene. Anything malformed gets the usage text back.
/// </summary>
public static class Program
{
    const string Usage = "commands: wait S | move X Y | press KEY | click NAME | show";

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0], CultureInfo.InvariantCulture));
        }
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        // LoadScene only marks the scene as pending; this frame builds MainMenu and runs its Awake
        // and Start, so the first command finds the menu.
        Engine.Step();
        Console.WriteLine(Usage);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Repeated spaces are dropped; a blank line gives an empty array, which falls through
            // to the usage text.
            Console.WriteLine(Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
        }
    }

    // Carries out one command and tells what came of it.
    public static string Command(string[] words)
    {
        // Parses with the invariant culture, so "0.5" reads the same in any locale; a word that is
        // not a number throws, and neither Command nor Main catches it.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault()?.ToLowerInvariant())
        {
            // Run turns the seconds into a whole number of frames, so a very short wait may run no
            // frame and leave the time unchanged.
            case "wait" when words.Length == 2:
                Engine.Run(Number(1));
                return "time " + Time.time.ToString("F2", CultureInfo.InvariantCulture);
            case "move" when words.Length == 3:
                // The player's own input component calls Move on it, tagged InCombat or not.
                PlayerMovement[] players = Object.FindObjectsOfType<PlayerMovement>();
                foreach (PlayerMovement player in players)
                {
                    // Every player gets the same vector, and no frame runs here, so the move shows
                    // only after a later wait, press or click.
                    player.Move(new InputAction.CallbackContext(new Vector2(Number(1), Number(2))));
                }
                return players.Length == 0 ? "no player takes the input" : "move input held at " + new Vector2(Number(1), Number(2));
            // Enum.TryParse ignores case here, so "space" matches KeyCode.Space; an unknown key
            // name fails the guard and the usage text is returned.
            case "press" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                Input.PressKey(key);
                Engine.Step();
                return key + " pressed";
            case "click" when words.Length == 2:
                return Click(words[1]);
            case "show":
                return Show();
            default:
                return Usage;
        }
    }

    static string Click(string name)
    {
        // FindAll includes inactive objects, so a hidden button is found and reported as not shown
        // rather than missing; with duplicate names, the first object in scene order that has a
        // Button wins.
        Button button = Engine.FindAll().Where(o => o.name == name).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null)
        {
            return "no button " + name;
        }
        if (!button.gameObject.activeInHierarchy)
        {
            return name + " is not shown";
        }
        if (!button.interactable)
        {
            return name + " is not interactable";
        }
        // Listeners run at once; the following Step carries out any scene load they requested,
        // since LoadScene waits for the next frame.
        button.onClick.Invoke();
        Engine.Step();
        return name + " clicked";
    }

    // What the screen shows, a line each.
    static string Show()
    {
        // A negative x scale is read as facing left.
        var lines = Object.FindObjectsOfType<PlayerMovement>().Select(p => $"player {p.name} at {p.transform.position} tag {p.tag} HP {HP(p)}"
            + $" facing {(p.transform.localScale.x < 0 ? "left" : "right")} Move {p.GetComponent<Animator>().GetFloat("Move"):F2}").ToList();
        lines.AddRange(Object.FindObjectsOfType<CinemachineVirtualCamera>().Select(c => $"camera at {c.transform.position}"));
        lines.Add("shown: " + string.Join(", ", Scenes.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)));
        lines.AddRange(Object.FindObjectsOfType<EnemyRandomWalk>().Select(e => $"{(e.GetComponent<BossController>() != null ? "boss" : "enemy")} {e.name}"
            + $" at {e.transform.position} tag {e.tag} HP {HP(e)} facing {(e.GetComponent<SpriteRenderer>().flipX ? "left" : "right")}"));
        lines.AddRange(Object.FindObjectsOfType<Button>().Select(b => $"button {b.name}{(b.interactable ? "" : " (not interactable)")}"
            + (b.GetComponent<Image>() is Image image ? " " + image.color : "")));
        lines.AddRange(Object.FindObjectsOfType<HPDisplay>().Select(h => $"HP texts: player \"{h.playerHPText.text}\", enemy \"{h.enemyHPText.text}\""));
        lines.AddRange(Object.FindObjectsOfType<DamagePopup>().Select(d => $"popup \"{d.textMesh.text}\" {d.textMesh.color} at {d.transform.position}"));
        if (GameProgress.Instance != null)
        {
            GameProgress progress = GameProgress.Instance;
            lines.Add($"defeated: {progress.EnemiesDefeated} enemies, {progress.BossesDefeated} bosses; progress {progress.Progress}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Gives current over max, e.g. "18/24" for a hurt slime.
    /// </summary>
    static string HP(Component combatant)
    {
        StatsManager stats = combatant.GetComponent<StatsManager>();
        return stats.CurrentHP + "/" + stats.MaxHP;
    }
}
