/*
 * Saves and restores, as one JSON file in the persistent data folder, the player's position, the
 * camera confiner's boundary and GameProgress.Progress. Start builds the file path and loads at
 * once; when no file exists it writes one from the current scene instead. It needs a Player-tagged
 * object, a CinemachineConfiner and GameProgress.Instance, which Awake has already set before any
 * Start runs.
 */
using Cinemachine;
using System.IO;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    public Vector3 playerPosition;
    /// <summary>
    /// Holds the boundary GameObject's name rather than a reference, so loading depends on that
    /// name being unique in the scene.
    /// </summary>
    public string mapBoundry;

    public int progress;
}

public class SaveController : MonoBehaviour
{
    private string saveLocation;

    // Start is called before the first frame update
    void Start()
    {
        saveLocation = Path.Combine(Application.persistentDataPath, "saveData.json");
        LoadGame();
    }

    public void SaveGame()
    {
        SaveData saveData = new SaveData();

        // saving player position
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        saveData.playerPosition = playerObject.transform.position;

        // saving level boundry
        CinemachineConfiner cinemachineConfiner = FindObjectOfType<CinemachineConfiner>();
        saveData.mapBoundry = cinemachineConfiner.m_BoundingShape2D.gameObject.name;

        // saving progress
        saveData.progress = GameProgress.Instance.Progress;

        File.WriteAllText(saveLocation, JsonUtility.ToJson(saveData));
    }

    public void LoadGame()
    {
        // Check if the file exists before reading
        if (File.Exists(saveLocation))
        {
            string saveContent = File.ReadAllText(saveLocation);
            SaveData saveData = JsonUtility.FromJson<SaveData>(saveContent);

            // Load player position
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            playerObject.transform.position = saveData.playerPosition;

            // Load level boundary
            CinemachineConfiner cinemachineConfiner = FindObjectOfType<CinemachineConfiner>();
            // GameObject.Find sees only active objects, so the saved boundary must be active when
            // the game loads, and it must carry a PolygonCollider2D.
            cinemachineConfiner.m_BoundingShape2D = GameObject.Find(saveData.mapBoundry).GetComponent<PolygonCollider2D>();

            // Load progress
            GameProgress.Instance.Progress = saveData.progress;
        }
        else
        {
            // Create a new save file with default values
            SaveGame();
        }
    }
}
