/*
 * Treats two floats as equal when they differ by at most 0.01, inclusive.
 */
using UnityEngine;

public class CommonFunction : MonoBehaviour
{
    //判断两个数是否一定差范围内视为等于
    public static bool EqualTo(float a, float b)
    {
        if (Mathf.Abs(a - b) <= 0.01f)
        {
            return true;
        }

        return false;
    }
}
