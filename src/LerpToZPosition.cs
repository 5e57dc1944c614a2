/*
 * Drives a rigidbody's Z toward a target by setting Z velocity in proportion to the gap. Within
 * 0.01 it snaps to the target, freezes Z and removes itself.
 */
using UnityEngine;

public class LerpToZPosition : MonoBehaviour
{
    [SerializeField] float _lerpSpeed = 8f;

    Rigidbody _rigidbody;
    float _z;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    public void SetZTarget(float z)
    {
        _z = z;
    }

    void FixedUpdate()
    {
        Vector3 position = _rigidbody.position;
        if (Mathf.Abs(_z - position.z) < 0.01f)
        {
            _rigidbody.position = position.WithZ(_z);
            _rigidbody.velocity = _rigidbody.velocity.WithZ(0f);
            _rigidbody.SetConstraint(RigidbodyConstraints.FreezePositionZ, true);
            enabled = false;
            Destroy(this);
            return;
        }
        // With speed 8 and a 0.02 s step, each step closes about 16% of the remaining gap.
        _rigidbody.velocity = _rigidbody.velocity.WithZ((_z - position.z) * _lerpSpeed);
    }
}
