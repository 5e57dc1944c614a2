/*
 * A physics prop that breaks once: on a hard enough collision, on any collision if
 * _canBreakOnGround is set, or when it takes damage. FixedUpdate stores the prop's velocity on
 * each physics step so collision handling can use it. On a collision break it may spawn a present
 * and may damage a struck body that has Health. BreakApart then plays the sound, emits chip
 * effects, releases the hidden pieces and destroys the prop. The _broken flag makes both break
 * paths run at most once.
 */
using UnityEngine;

public class BreakableProp : MonoBehaviour, IDamageableProp
{
    [SerializeField]
    private EffectSoundBank _breakSound;
    [SerializeField]
    private float _breakForce = 8f;
    [SerializeField]
    private bool _breakIntoPieces = true;
    [SerializeField]
    private float _pieceShatterRadius = 0.4f;
    [SerializeField]
    private float _pieceShatterVelocityM = 0.5f;
    private Rigidbody _rigidbody;
    private Vector3 _lastVelocity;
    private bool _broken;
    [SerializeField]
    private bool _canBreakOnGround;
    [SerializeField]
    private bool _breakIntoWoodChips;
    [SerializeField]
    private bool _breakIntoWhiteChips;
    [SerializeField]
    private bool _breakIntoGlassChips;
    [SerializeField]
    private GameObject _piecesHolder;
    [SerializeField]
    private bool _canCauseDamage;
    [SerializeField]
    private float _canCauseDamageThreshold = 11f;
    [SerializeField]
    private DamageData _damageData;
	[SerializeField]
    private float _chanceToSpawnPresent = 0.2f;
    [SerializeField]
	private GameObject _presentPrefab;

    private void Awake()
    {
        if(_piecesHolder != null)
        {
            // The pieces stay hidden until BreakApart shows them.
            _piecesHolder.SetActive(false);
        }
    }

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // Saved on each step so the collision code uses the velocity from the last physics step,
        // not the one after contact.
        _lastVelocity = _rigidbody.velocity;   
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Impact strength is relative speed times the other body's mass. For example, speed 5
        // against a 2 kg body gives 10, which beats the default 8. A collider with no rigidbody
        // breaks the prop only when _canBreakOnGround is set.
        if(!_broken && (_canBreakOnGround 
            || (collision.rigidbody != null && (collision.relativeVelocity.magnitude * collision.rigidbody.mass) > _breakForce)))
        {
            // Set first so later collisions or damage calls return without breaking it again.
            _broken = true; 


            Vector3 collisionVelocity = collision.relativeVelocity;
            Vector3 point = collision.contacts[0].point;

			// With the default 0.2 chance, about one break in five spawns a present, and only
			// while Experience allows it. The present's z is flattened to 0.
			if (_presentPrefab != null && Random.value < _chanceToSpawnPresent && SingletonBehaviour<Experience>.Instance.CanActivatePromotionDoor)
			{
				Rigidbody rigidbody = Instantiate(_presentPrefab, transform.position.WithZ(0f), Quaternion.identity, transform.parent)
					.GetComponent<Rigidbody>();
				if (rigidbody != null)
				{
					rigidbody.velocity = Vector3.up * 2;
				}
			}

			// This test uses the prop's own stored speed, not the relative velocity. The default
			// threshold is 11.
			if (_canCauseDamage && _lastVelocity.magnitude > _canCauseDamageThreshold && collision.rigidbody != null)
            {
                Health health = collision.rigidbody.GetComponentInParent<Health>();
                if(health != null)
                {
                    if(_damageData != null && _damageData.isHeroDamage)
                    {
                        SingletonBehaviour<ComboCounter>.Instance.IncreaseComboCount(1);
                    }
                    // Without damage data the damage is 1. The force is the stored momentum scaled
                    // by 1.2, plus the extra force with its x flipped to match the direction of
                    // travel.
                    health.TakeDamage(new Damage(null, _damageData != null ? _damageData.GetDamage() : 1f , DamageType.Force, collision.rigidbody, collision.contacts[0].point, _lastVelocity * _rigidbody.mass * 1.2f + (_damageData != null ? _damageData.extraForce.WithX(_damageData.extraForce.x * Mathf.Sign(_lastVelocity.x)) : Vector3.zero),_rigidbody, _lastVelocity.magnitude * 0.1f, _damageData));
                }
            }
            BreakApart(collisionVelocity, point);
        }
    }
    private void BreakApart(Vector3 collisionVelocity, Vector3 point)
    {
        _breakSound.Play();
        if(_breakIntoWoodChips)
        {
            SingletonBehaviour<EffectsController>.Instance.MakeWoodChips(_rigidbody.worldCenterOfMass, collisionVelocity * 0.5f + _lastVelocity * 0.4f, collisionVelocity.magnitude * 0.7f);
        }
        if(_breakIntoWhiteChips)
        {
            SingletonBehaviour<EffectsController>.Instance.MakeWhiteChips(UnityEngine.Random.Range(4, 9), _rigidbody.worldCenterOfMass, collisionVelocity * 0.66f * _pieceShatterVelocityM + _lastVelocity * 0.66f * _pieceShatterVelocityM, collisionVelocity.magnitude * 0.7f);
        }
        if(_breakIntoGlassChips)
        {
            SingletonBehaviour<EffectsController>.Instance.MakeGlassChips(UnityEngine.Random.Range(4, 9), _rigidbody.worldCenterOfMass, collisionVelocity * 0.66f * _pieceShatterVelocityM + _lastVelocity * 0.66f * _pieceShatterVelocityM, collisionVelocity.magnitude * 0.7f);
        }
        if (_breakIntoPieces && _piecesHolder != null)
        {
            // The pieces are reparented so they outlive the Destroy below.
            _piecesHolder.transform.parent = transform.parent;
            _piecesHolder.gameObject.SetActive(true);
            foreach (Rigidbody child in _piecesHolder.GetComponentsInChildren<Rigidbody>())
            {
                // Each piece is pushed from the contact point in proportion to impact speed and
                // gets a random spin.
                child.AddExplosionForce(collisionVelocity.magnitude * _pieceShatterVelocityM, point, _pieceShatterRadius, 0.5f, ForceMode.VelocityChange);

                child.angularVelocity += UnityEngine.Random.onUnitSphere * 12f;
            }
        }
        Destroy(gameObject);
    }

    public void TakeDamage(Damage damage)
    {
        // Shares the once-only guard with OnCollisionEnter, using the damage's velocity and point
        // instead of collision data.
        if (_broken) return;
        _broken = true;
        BreakApart(damage.damageVelocity, damage.damagePoint);
    }
}
