/*
 * Applies a constant body-space torque to the object's Rigidbody each physics step for a set time,
 * after an optional delay, and then removes itself. The static AddTorque method attaches it and
 * sets its values.
 */
using UnityEngine;

public class AddTorqueForTime : MonoBehaviour
{
    private Vector3 _torque;
    private float _time;
    private float _delay;
    private Rigidbody _rigidbody;

    public static AddTorqueForTime AddTorque(GameObject target, SnapAxis axis, float torque, float time, float delay = 0f)
    {
        AddTorqueForTime addTorque = target.AddComponent<AddTorqueForTime>();
        // X maps to the local right axis and Y to up, and any other axis value maps to forward.
        // The result is scaled by torque.
        addTorque._torque = ((axis == SnapAxis.X) ? Vector3.right : ((axis == SnapAxis.Y) ? Vector3.up : Vector3.forward)) * torque;
        addTorque._time = time;
        addTorque._delay = delay;
        return addTorque;
    }

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (_delay > 0f)
        {
            _delay -= Time.fixedDeltaTime;
            return;
        }
        _rigidbody.AddRelativeTorque(_torque, ForceMode.Force);
        _time -= Time.fixedDeltaTime;
        if (_time <= 0f)
        {
            enabled = false;
            Destroy(this);
        }
    }
}
