/*
 * Shows the tutorial panel every time this object starts, and wires the close button in Start to
 * hide the panel when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TuttorialController : MonoBehaviour
{
    public GameObject tutorialPanel;
    public Button closeButton;

    private const string TutorialShownKey = "TutorialShown";

    void Start()
    {
        ShowTutorial();
        closeButton.onClick.AddListener(CloseTutorial);
    }

    void ShowTutorial()
    {
        tutorialPanel.SetActive(true);
    }

    void CloseTutorial()
    {
        tutorialPanel.SetActive(false);
    }
}
