using UnityEngine;

public class GodMode : MonoBehaviour
{
    private Prisoner _prisoner;

    private Collider2D _collider2D;

    private SpriteRenderer _frame;
    private bool _isGodMode;
    // Start is called before the first frame update
    void Start()
    {
        // Requires a Prisoner on this same GameObject.
        _prisoner = GetComponent<Prisoner>();

        _collider2D = _prisoner.collider2D;
        // Expects an "Image" child holding a "Frame" child with a SpriteRenderer, or Start throws.
        _frame = transform.Find("Image").Find("Frame").GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_isGodMode)
        {
            GodModeUpdate();
        }
        else
        {
            UnGodModeUpdate();
        }
    }

    private void GodModeUpdate()
    {

    }

    private void UnGodModeUpdate()
    {

    }
}
