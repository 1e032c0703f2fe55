/*
 * Switches between the pages of a tabbed panel, starting on the first tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
    public Image[] tabImages;
    public GameObject[] pages;

    void Start()
    {
        ActivateTab(0);
    }

    public void ActivateTab(int tabNo)
    {
        // tabImages and pages are paired by index, and the loop runs over tabImages, so pages
        // needs at least as many entries. An out-of-range tabNo grays every tab and hides every
        // page.
        for (int i = 0; i < tabImages.Length; i++)
        {
            if (i == tabNo)
            {
                tabImages[i].color = Color.white;
                pages[i].SetActive(true);
            }
            else
            {
                tabImages[i].color = Color.gray;
                pages[i].SetActive(false);
            }
        }
    }
}
