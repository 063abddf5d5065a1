/*
 * Button handler that deletes every saved PlayerPrefs key and value, then logs a confirmation
 * message.
 */
using UnityEngine;

public class ClearPrefsButton : MonoBehaviour {

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        
    }

    //按钮响应函数
    public void OnClearPrefsBtn()
    {
        Debug.Log("Delete Complete");
        PlayerPrefs.DeleteAll();
    }
}
