/*
 * Pushes the object's Rigidbody with a constant force every physics step for a set time, after an
 * optional delay, and then removes itself. The static AddForce overloads attach the component and
 * set its force, offset and time. SetLocalOffset or SetLocalDirection can then switch it to
 * body-relative use. A Rigidbody must be on the same object, because Awake fetches it and
 * FixedUpdate uses it.
 */
using UnityEngine;

public class AddForceForTime : MonoBehaviour
{
    public Vector3 force;
    public float time;
    public float delay;

    private Vector3 _offset;
    private bool _localOffset;
    private Vector3 _localForce;
    private bool _localDirection;
    private Rigidbody _rigidbody;

    public static AddForceForTime AddForce(GameObject target, Vector3 force, Vector3 offset, float time)
    {
        AddForceForTime addForce = target.AddComponent<AddForceForTime>();
        addForce.force = force;
        addForce._offset = offset;
        addForce.time = time;
        return addForce;
    }

    public static AddForceForTime AddForce(GameObject target, Vector3 force, float time)
    {
        return AddForce(target, force, Vector3.zero, time);
    }

    /// <summary>
    /// With replaceExisting, every AddForceForTime already on the target is disabled and destroyed
    /// before the new one is added, so only the new push remains.
    /// </summary>
    public static AddForceForTime AddForce(GameObject target, Vector3 force, float time, bool replaceExisting)
    {
        if (replaceExisting)
        {
            foreach (AddForceForTime existing in target.GetComponents<AddForceForTime>())
            {
                existing.enabled = false;
                Destroy(existing);
            }
        }
        return AddForce(target, force, time);
    }

    public void SetLocalOffset(Vector3 localOffset)
    {
        _offset = localOffset;
        _localOffset = true;
    }

    /// <summary>
    /// Captures the current force in the body's local frame, so it must be called after force is
    /// set. FixedUpdate then turns it with the body on each step.
    /// </summary>
    public void SetLocalDirection()
    {
        _localForce = Quaternion.Inverse(transform.rotation) * force;
        _localDirection = true;
    }

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (delay > 0f)
        {
            delay -= Time.fixedDeltaTime;
            return;
        }
        if (_localDirection)
        {
            force = transform.rotation * _localForce;
        }
        // A local offset is transformed from object space, while otherwise the offset is a world
        // shift from the centre of mass, so a zero offset pushes without torque.
        Vector3 position = _localOffset ? transform.TransformPoint(_offset) : _rigidbody.worldCenterOfMass + _offset;
        _rigidbody.AddForceAtPosition(force, position, ForceMode.Force);
        // The countdown starts only once the delay has run out. For example, time 0.1 with a 0.02
        // s step gives about five pushes.
        time -= Time.fixedDeltaTime;
        if (time <= 0f)
        {
            // Disabling stops any further FixedUpdate before the deferred Destroy takes effect.
            enabled = false;
            Destroy(this);
        }
    }
}
