/*
 * Fires once, on the character's first ground hit within _lifeTime. It plays earthquake effects,
 * shakes the camera and applies an explosion force at the contact point, then removes every
 * triggerer on the character.
 */
using UnityEngine;

public class EarthquakeCollisionTriggerer : MonoBehaviour
{
    [SerializeField] float _range = 6f;
    [SerializeField] float _force = 12f;
    [SerializeField] float _lifeTime = 3f;

    CharacterMovement _movement;

    void Awake()
    {
        _movement = GetComponentInParent<CharacterMovement>();
        // The component removes itself after _lifeTime even if no hit occurs.
        Destroy(this, _lifeTime);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Collision messages still reach disabled components, so this check stops triggerers that
        // were disabled below from firing again before their deferred Destroy.
        if (!enabled || ((1 << collision.gameObject.layer) & LayerMasks.Ground) == 0)
        {
            return;
        }
        Unit unit = _movement.Unit;
        SingletonBehaviour<EffectsController>.Instance.EarthQuakeEffects(unit);
        SingletonBehaviour<CameraShake>.Instance.ShakeY(0.5f, 1.5f);
        EffectsController.ApplyExplosionForce(collision.contacts.Length != 0 ? collision.contacts[0].point : transform.position, _range, _force, unit, unit.Faction, unit.Floor);
        foreach (EarthquakeCollisionTriggerer triggerer in _movement.GetComponentsInChildren<EarthquakeCollisionTriggerer>())
        {
            triggerer.enabled = false;
            Destroy(triggerer);
        }
    }
}
