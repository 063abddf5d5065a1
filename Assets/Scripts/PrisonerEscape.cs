/*
 * Passes trigger contacts from this collider to the Prisoner on the root object. Touching an
 * EscapeDoor in a level whose name starts with 'R' destroys the prisoner and moves to the next
 * level.
 */
using UnityEngine;

public class PrisonerEscape : MonoBehaviour
{
    private Prisoner _prisoner;

    void Awake()
    {
        _prisoner = transform.root.GetComponent<Prisoner>();
    }

    void OnTriggerStay2D(Collider2D other)
    {
        _prisoner.Escape(other);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        //在剧情类型中疾跑逃过可以实现过关
        if (other.CompareTag("EscapeDoor"))
        {
            if (LevelManager.GetInstance().Get_currentLevelName()[0] == 'R')
            {
                // The AudioListener child is detached first so it is not destroyed along with the
                // prisoner.
                _prisoner.transform.Find("AudioListener").transform.parent = null;
                Destroy(_prisoner.gameObject);
                LevelManager.GetInstance().NextLevel();
            }
            else
            {
                _prisoner.Escape(other);
            }

        }
    }
}
