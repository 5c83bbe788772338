/*
 * Quits the application while Escape is held, checked on each GUI event.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
    void OnGUI()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
