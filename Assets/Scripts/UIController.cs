/*
 * In Awake, activates or deactivates every object tagged LevelName, Tip or Dialogue, depending on
 * `showUI`. FindGameObjectsWithTag returns only active objects. With `showUI` on, objects that are
 * already inactive are therefore not found and stay inactive.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    private GameObject[] UI;
    [SerializeField] private bool showUI;

    private void Awake()
    {
        if (showUI)
        {
            // Each tag is looked up separately, and the array is reused for the next tag.
            UI = GameObject.FindGameObjectsWithTag("LevelName");
            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(true);
            UI = GameObject.FindGameObjectsWithTag("Tip");
            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(true);
            UI = GameObject.FindGameObjectsWithTag("Dialogue");

            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(true);
        }
        else
        {
            UI = GameObject.FindGameObjectsWithTag("LevelName");
            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(false);
            UI = GameObject.FindGameObjectsWithTag("Tip");
            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(false);
            UI = GameObject.FindGameObjectsWithTag("Dialogue");

            for (int i = 0; i < UI.Length; i++)

                UI[i].SetActive(false);
        }
    }
}
