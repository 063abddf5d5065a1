/*
 * Keeps a single persistent instance: Awake sets landscape-only auto-rotation, destroys any later
 * copy, and, when the flag is on, keeps the first instance alive across scene loads.
 */
using UnityEngine;

public class DontDestroyTool : MonoBehaviour
{
    public static DontDestroyTool Instance = null;
    public bool DontDestroyOnLoad = true;
    public bool DontCreateNewWhenBackToThisScene = true;

    void Awake()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        // Copies still apply the orientation settings before being destroyed.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        if (DontDestroyOnLoad)
        {
            Object.DontDestroyOnLoad(this);
        }
    }
}
