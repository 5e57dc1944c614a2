/*
 * Adds a trail point half a unit right of the object from FixedUpdate, and logs it, when more than
 * 0.01 s of Time.time has passed since the last LateUpdate or added point.
 */
using UnityEngine;

public class TrailSmoother : MonoBehaviour
{
    private TrailRenderer _trail;
    private float _lastTrailTime;
    // Start is called before the first frame update
    void Start()
    {
        _trail = GetComponent<TrailRenderer>();
    }

    void LateUpdate()
    {
        _lastTrailTime = Time.time;
    }

    void FixedUpdate()
    {
        // Adds only when the trail already holds points.
        if (_trail.positionCount > 0 && Time.time - _lastTrailTime > .01f)
        {
            _lastTrailTime = Time.time;
            _trail.AddPosition(_trail.transform.position + .5f * Vector3.right);
            
            Debug.Log("Add position " + _trail.transform.position.ToString());
        }
    }
}
