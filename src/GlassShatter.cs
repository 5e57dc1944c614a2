/*
 * Holds a pane still and unbreakable for a short delay, records the last qualifying impact, and
 * shatters once when its joint breaks or it takes damage. Shattering plays a sound, frees and
 * activates the hidden shard children, and pushes them away from the impact. It then disables the
 * pane's collider and removes its renderer. Bullet damage gives a softer scatter.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class GlassShatter : MonoBehaviour, IDamageableProp
{
    public GameObject piecesObject;
    public ConfigurableJoint hinge;
    
    private float _shardsAffectDistM = 1.0f;
    private float _shardsSpinM = 1.0f;
    private float _randomForceM = 1.0f;
    private float _jointDelay = 0.3f;
    private float _jointStrength = 10;
    private Vector3 _collisionPoint;
    private Vector3 _collisionVelocity;
    private float _collisionSpeed;
    private bool _hasCollided;
    private Rigidbody _rigidbody;
    [SerializeField] private EffectSoundBank _shatterSound;
    private bool _hasShattered;

    void Awake()
    {
        // The joint's configured break force is saved and replaced with infinity, so nothing
        // breaks before _jointDelay runs out.
        _jointStrength = hinge.breakForce;
        hinge.breakForce = float.PositiveInfinity;
        for (int i = 0; i < piecesObject.transform.childCount; i++)
        {
            piecesObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        _rigidbody = GetComponent<Rigidbody>();
    }
    
    void Update()
    {
        if (_jointDelay > 0)
        {
            _rigidbody.velocity = Vector3.zero;
            // deltaTime is capped at 0.033 per frame, so the 0.3 s delay lasts at least ten frames
            // even when frames are slow.
            _jointDelay -= Mathf.Clamp(Time.deltaTime, 0, 0.033f);
            if (_jointDelay <= 0)
            {
                hinge.breakForce = _jointStrength;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // A collision only counts if the other body has a rigidbody, the level has run for 0.6 s
        // and the delay has ended.
        if (collision.rigidbody != null && Time.timeSinceLevelLoad > 0.6f && _jointDelay <= 0)
        {
            _hasCollided = true;
            _collisionPoint = collision.contacts[0].point;
            _collisionVelocity = collision.relativeVelocity;
            _collisionSpeed = _collisionVelocity.magnitude;

            if (collision.rigidbody.gameObject.layer == 8)
            {
                GetComponent<Rigidbody>().velocity += collision.relativeVelocity * 0.3f;
            }
        }
    }
    

    private void OnJointBreak(float breakForce)
    {
        ShatterGlass();
    }

    private void ShatterGlass()
    {
        // Stops a second shatter, e.g. when a damage call is followed by the joint breaking.
        if (_hasShattered) return;
        _hasShattered = true;

        _shatterSound.Play(transform.position);

        Vector3 direction = GetComponent<Rigidbody>().velocity;
        float velocityMagnitude = direction.magnitude;
        // Only speeds above 1 are normalized, so a slower pane gives a weaker base push.
        if (velocityMagnitude > 1f)
        {
            direction /= velocityMagnitude;
        }

        // Keeps the division by _collisionSpeed in the impact push below away from zero.
        if (_collisionSpeed <= 0)
        {
            _collisionSpeed = 1f;
        }
        // Loops backwards because moving each shard to a new parent removes it from piecesObject
        // and shrinks childCount.
        for (int i = piecesObject.transform.childCount - 1; i >= 0; i--)
        {
            GameObject pieceObject = piecesObject.transform.GetChild(i).gameObject;
            pieceObject.transform.parent = transform.parent;
            pieceObject.SetActive(true);
            Rigidbody pieceRigidbody = pieceObject.GetComponent<Rigidbody>();
            pieceRigidbody.isKinematic = false;
            pieceRigidbody.useGravity = true;
            
            pieceRigidbody.AddForce(direction * this._randomForceM * Random.Range(16, 21));
            pieceRigidbody.angularVelocity = Random.onUnitSphere * _collisionSpeed * 8f * this._shardsSpinM;

            if (_hasCollided)
            {
                Vector3 fromCollision = pieceObject.transform.position - _collisionPoint;
                float pieceDistance = fromCollision.magnitude;
                // Strength falls off with distance: a collision speed of 5 gives a reach of 1.0,
                // so a shard 0.3 away gets 0.7 and one beyond 1.0 gets nothing.
                float impactStrength = Mathf.Clamp01((0.5f + _collisionSpeed / 10f) * this._shardsAffectDistM - pieceDistance);

                pieceRigidbody.AddForce(((fromCollision / pieceDistance) + _collisionVelocity / _collisionSpeed) * impactStrength * _collisionSpeed, ForceMode.VelocityChange);
            }
        }

        MeshRenderer renderer = GetComponent<MeshRenderer>();
        
        GetComponent<BoxCollider>().enabled = false;
        Destroy(renderer);
    }

    public void TakeDamage(Damage damage)
    {
        _hasCollided = true;
        _collisionPoint = damage.damagePoint;
        _collisionVelocity = damage.damageVelocity;
        _collisionSpeed = _collisionVelocity.magnitude;

        if (damage.damageType == DamageType.Bullet)
        {
            // Bullets give a tight shatter, with a shorter reach, little spin and a weak random
            // push.
            _shardsAffectDistM = 0.45f;
            _shardsSpinM = 0.17f;
            _randomForceM = 0.2f;
        }
        else
        {
            // Other damage sets the pane's own velocity, which ShatterGlass then reads as the base
            // push direction.
            GetComponent<Rigidbody>().velocity = damage.damageVelocity.WithY(0) * 0.1f;
        }
        
        ShatterGlass();
    }
}
