/*
 * Copies the target's position every LateUpdate; with no target assigned it does nothing.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    [SerializeField] Transform _target;

    void LateUpdate()
    {
        if (_target != null)
        {
            transform.position = _target.position;
        }
    }
}
