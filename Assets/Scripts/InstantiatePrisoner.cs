/*
 * Spawns one copy of the assigned prisoner prefab at this object's position when the scene starts.
 */
using UnityEngine;

public class InstantiatePrisoner : MonoBehaviour
{
    [SerializeField] private GameObject prisoner;

    private void Start()
    {
        GameObject go = Instantiate(prisoner);
        go.transform.position = transform.position;
    }

    private void Update()
    {

    }
}
