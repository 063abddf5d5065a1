/*
 * Confines the cursor to the game window on Awake and hides it each time the object is enabled.
 */
using UnityEngine;

public class InitCursor : MonoBehaviour
{

    void Awake()
    {
        Cursor.lockState = CursorLockMode.Confined;
    }

    void OnEnable()
    {
        Cursor.visible = false;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
