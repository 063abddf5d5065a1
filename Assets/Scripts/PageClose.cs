using UnityEngine;
using UnityEngine.EventSystems;

public class PageClose : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// These handlers only set Gloab flags to true; nothing here clears them.
    /// </summary>
    public void Close()
    {
        Gloab.IsClose = true;
        Gloab.IsInBasket = true;
    }

    public void SelectTrue()
    {
        Gloab.IsTrue = true;
    }

    public void LeftButtonDown()
    {
        Gloab.IsLeftPage = true;
    }

    public void RightButtonDown()
    {
        Gloab.IsRightPage = true;
    }

    
}
