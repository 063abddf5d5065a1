/*
 * Keeps an arrow marker over the prisoner without taking on its rotation. Start records the
 * starting rotation and scale and then detaches the marker. Each Update snaps it back to that
 * rotation and to the prisoner's position plus _posOff, and shrinks it to zero while the
 * prisoner's scale is zero.
 */
using UnityEngine;

public class PrisonerArrow : MonoBehaviour
{
    [SerializeField] private Prisoner _pri;

    private Vector3 _initialEulerAngle;
    private Vector3 _initialLocalScale;

    [SerializeField] private Vector3 _posOff;

	// Use this for initialization
	void Start ()
	{
	    _initialEulerAngle = transform.eulerAngles;
        _initialLocalScale = transform.localScale;
        transform.SetParent(null);
	}

    // Update is called once per frame
    void Update()
    {
        UpdateTransform();
    }

    private void UpdateTransform()
    {
        if (transform.eulerAngles != _initialEulerAngle)
        {
            transform.eulerAngles = _initialEulerAngle;
        }

        if (transform.position != _pri.transform.position + _posOff)
        {
            transform.position = _pri.transform.position + _posOff;
        }

        if (_pri.transform.localScale == Vector3.zero)
        {
            transform.localScale = Vector3.zero;
        }
        else
        {
            transform.localScale = _initialLocalScale;
        }
    }
}
