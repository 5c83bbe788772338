/*
 * Lets the help panel close itself: CloseUI destroys the panel's GameObject.
 */
using UnityEngine;

public class PlayerHelpController : MonoBehaviour {

    public void CloseUI()
    {
        Destroy(gameObject);
    }
}
