/*
 * Pauses the breath particles while the prisoner is in water and plays them again out of water. It
 * copies the parent's scale only when no particle is alive, so particles already in flight keep
 * their scale.
 */
using UnityEngine;

public class PS_Breath : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    [SerializeField]
    private Prisoner prisoner;
    void Awake()
    {
        Init();
    }

    private void Init()
    {
        _particleSystem = GetComponent<ParticleSystem>();  
    }

    void Update()
    {
        if (_particleSystem.particleCount == 0)
        {
            transform.localScale = transform.parent.localScale;
        }

        if (prisoner.Get_isInWater())
        {
            _particleSystem.Pause();
        }
        else if(!_particleSystem.isPlaying)
        {
            _particleSystem.Play();
        }
    }
}
