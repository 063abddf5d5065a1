using UnityEngine;
public class ExceedTheTimeLimit : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Application.Quit is ignored in the Unity editor; only built players exit.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
