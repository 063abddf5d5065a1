/*
 * Trigger zone for water. A collider tagged Player reaches the Prisoner on its root object, which
 * is given this liquid. Otherwise, a collider carrying LittleCreature is told directly. Entering
 * and leaving mirror each other.
 */
using UnityEngine;

/// <summary>
/// 假液体：进入触发区域的囚犯和小生物进入水中，离开时退出水中
/// </summary>
public class FakeLiquid : MonoBehaviour
{
    public enum WaterState { NONE }

    [HideInInspector] public WaterState waterState;  //水的状态
    public GameObject waterLevelController;           //水位控制器

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The Player check comes first, so a tagged collider never takes the creature path.
        // Because the Prisoner is looked up on transform.root, the tagged collider can sit on a
        // child.
        if (other.CompareTag("Player"))
        {
            other.transform.root.GetComponent<Prisoner>().EnterWater(this);
        }
        else if (other.GetComponent<LittleCreature>())
        {
            other.GetComponent<LittleCreature>().EnterWater();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.root.GetComponent<Prisoner>().ExitWater(this);
        }
        else if (other.GetComponent<LittleCreature>())
        {
            other.GetComponent<LittleCreature>().ExitWater();
        }
    }
}
