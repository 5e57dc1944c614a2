/*
 * A chair whose body slides along z between its starting z, recorded in Awake, and a point
 * _tableDepth toward its table. SlideTo either snaps the body to the target at once or sets
 * _sliding, after which FixedUpdate steers the z velocity until the body is within 0.02 of the
 * target. Stop cancels a slide and zeroes all motion. CanBeSatOn accepts a chair that is roughly
 * upright and has nothing overlapping its seat.
 */
using UnityEngine;

public class OfficeChair : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _body;

    [SerializeField]
    private Transform _butt;

    [SerializeField]
    private GameObject _table;

    [SerializeField]
    private float _tableDepth = 0.5f;

    [SerializeField]
    private float _slideSpeed = 3f;

    /// <summary>
    /// Set once in Awake. It is the seat's position away from the table and the reference both
    /// table methods measure from.
    /// </summary>
    private float _outZ;

    private float _targetZ;

    private bool _sliding;

    public Rigidbody Body => _body;

    public Vector3 ButtPosition => _butt.position;

    public Quaternion ButtRotation => _butt.rotation;

    public Vector3 ButtForward => _butt.forward;

    public GameObject Table => _table;

    private void Awake()
    {
        _outZ = _body.position.z;
    }

    private void FixedUpdate()
    {
        if (_sliding)
        {
            float difference = _targetZ - _body.position.z;
            // The speed is proportional to the remaining gap and capped: a gap of 0.5 gives 5,
            // clamped to 3 with the default _slideSpeed; a gap of 0.1 gives 1.
            _body.velocity = _body.velocity.WithZ(Mathf.Clamp(difference * 10f, -_slideSpeed, _slideSpeed));
            if (Mathf.Abs(difference) < 0.02f)
            {
                _sliding = false;
            }
        }
    }

    public bool CanBeSatOn()
    {
        // The up-vector test passes while the chair is tilted less than about 45.6 degrees from
        // vertical.
        return _body.transform.up.y > 0.7f && Physics.OverlapSphere(ButtPosition, 0.3f, 1536).Length == 0;
    }

    public void Stop()
    {
        _sliding = false;
        _body.velocity = Vector3.zero;
        _body.angularVelocity = Vector3.zero;
    }

    public void TryEnterTable(bool instantly)
    {
        if (_table != null)
        {
            // The sign picks the table's side. With _outZ 2, a table at z 3.5 and depth 0.5, the
            // target is 2.5; a table at z 1 gives 1.5. Mathf.Sign(0) is 1, so a table level with
            // _outZ counts as ahead.
            SlideTo(_outZ + Mathf.Sign(_table.transform.position.z - _outZ) * _tableDepth, instantly);
        }
    }

    public void TryExitTable(bool instantly)
    {
        if (_table != null)
        {
            SlideTo(_outZ, instantly);
        }
    }

    private void SlideTo(float z, bool instantly)
    {
        _targetZ = z;
        // An instant move snaps the position and leaves _sliding off, so FixedUpdate does nothing
        // further.
        _sliding = !instantly;
        if (instantly)
        {
            _body.position = _body.position.WithZ(z);
        }
    }
}
