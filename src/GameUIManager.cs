/*
 * Keeps one panel object and deactivates it when CloseButtonPressed runs.
 */
using UnityEngine;

public class GameUIManager : MonoBehaviour {

    public GameObject Panel;

    public void CloseButtonPressed()
    {
        Panel.SetActive(false);
    }
}
