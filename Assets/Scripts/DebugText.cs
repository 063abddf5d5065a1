/*
 * Shows the velocity of an assigned Prisoner's Rigidbody2D in a UI Text each frame, and keeps a
 * static instance so other code can reach this component. Awake stores the instance and takes the
 * text from a child named "DebugText". GetInstance searches the scene if Awake has not run yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour
{
    private static DebugText instance;

    public Prisoner Prisoner;

    /* 函数名：Awake
     * 作用：Unity生命周期函数，在Start方法之前执行
     * 返回值：无
     */
    void Awake()
    {
        instance = this;
        debugInformation = transform.Find("DebugText").GetComponent<Text>();
    }

    /* 变量名：debugInformation
     * 类型：Text
     * 作用：显示调试文本信息框
     * 属性： 无
     */
    public Text debugInformation;

    /* 函数名：GetInstance
     * 作用：获取调试文档单例
     * 返回值：一个DebugText单例
     */
    public static DebugText GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<DebugText>();
        }

        return instance;
    }

    /* 函数名：Update
     * 作用：Unity生命周期，在Start方法之后会被循环每帧调用一次，用于更新游戏。
     * 返回值：无
     */
    void Update()
    {
        //这段用于更新弹出的文本
        if (Prisoner != null)
        {
            // Formats x, y and magnitude to three decimals; for example, velocity (1.5, -2) gives
            // "1.500, -2.000  2.500".
            debugInformation.text = Prisoner.GetComponent<Rigidbody2D>().velocity.x.ToString("0.000") + ", " + Prisoner.GetComponent<Rigidbody2D>().velocity.y.ToString("0.000") + "  " + Prisoner.GetComponent<Rigidbody2D>().velocity.magnitude.ToString("0.000");
            // When debugInfo is set, the raw velocity is also written to the console every frame.
            if (debugInfo)
                Debug.Log(Prisoner.GetComponent<Rigidbody2D>().velocity);
        }
    }

    public bool debugInfo;
}
