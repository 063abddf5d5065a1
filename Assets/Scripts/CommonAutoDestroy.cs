using UnityEngine;

public class CommonAutoDestroy : MonoBehaviour
{
    [Tooltip("销毁延迟时间")] public float destroyDelayTime;

    private float timer;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A delay of zero or less destroys the object on its first Update.
        if (timer >= destroyDelayTime)
        {
            Destroy(gameObject);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
