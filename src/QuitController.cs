/*
 * Exits the running application through Application.Quit, which has no effect inside the editor.
 */
using UnityEngine;

public class QuitController : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
