/*
 * Holds a configurable maximum snowball size and gives subclasses empty 2D trigger enter, stay and
 * exit hooks to override.
 */
using UnityEngine;

public class SnowBallTunnel : MonoBehaviour
{
    [SerializeField]
    [Tooltip("雪球在这个隧道里可以变大的最大大小")]
    private float _snowballMaxSize;

    protected virtual void OnTriggerExit2D(Collider2D other)
    {

    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {

    }

    protected virtual void OnTriggerStay2D(Collider2D other)
    {

    }
}
