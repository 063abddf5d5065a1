using UnityEngine;
//0：NONE
//1：SAVE
//2：LOAD
//3：WAIT_LOAD
public class KeyCheck : MonoBehaviour
{   
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // anyKeyDown limits the scan over every KeyCode value to frames with a fresh press.
        if (Input.anyKeyDown)
        {
            foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(vKey))
                {
                }
            }
        }
    }
}
