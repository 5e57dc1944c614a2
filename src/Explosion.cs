/*
 * Runs a one-shot area explosion: whoever spawns it must call Setup with the causing character,
 * which plays the sound, applies explosion force and damages every enemy-faction Health inside the
 * range sphere. Awake detaches the particle object so it outlives the explosion and is destroyed
 * after 2 seconds. Start schedules the light fade and destroys the explosion after _totalTime. The
 * Rigidbody fetched in Awake supplies the velocity sign used for the extra force.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    Rigidbody _rb;
    [SerializeField] float _range = 3f;
    [SerializeField] DamageData _damage;
    [SerializeField] EffectSoundBank _explosionSound;
    [SerializeField] EffectSoundBank _bodyImpactSound;
    [SerializeField] EffectSoundBank _wallImpactSound;

    FactionType _faction;
    Unit _unit;
    [SerializeField] Light _explosionLight;

    bool _hasDamaged;

    /// <summary>
    /// Several colliders can belong to one Health, so this list makes each Health take damage only
    /// once.
    /// </summary>
    List<Health> _alreadyHitHealths = new List<Health>();

    [SerializeField]Transform _particles;

    [SerializeField] float _totalTime = 1f;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _particles.SetParent(null);
        Destroy(_particles.gameObject,2f);
    }

    private void Start()
    {
        StartCoroutine(DisableLights());
        Invoke("Die", _totalTime);
    }

    void Die()
    {
        Destroy(gameObject);
    }

    public void Setup(CharacterMovement character)
    {
        _faction = character.Unit.Faction;
        _unit = character.Unit;
        _explosionSound.Play(transform.position);
        // The floor index uses the same 4-unit floor height as the rest of the game.
        EffectsController.ApplyExplosionForce(transform.position,_range,20f,_unit,_faction, Mathf.FloorToInt(transform.position.y/4f));

        print("EXPLOSION SETUP");
        Collider[] collidersHit = Physics.OverlapSphere(transform.position, _range, 1537);

        foreach (var c in collidersHit)
        {
            // If the component is disabled, every collider is skipped.
            if (!enabled) continue;
            Health health = c.GetComponentInParent<Health>();
            if (health != null && health.Unit.Faction != _unit.Faction && !_alreadyHitHealths.Contains(health))
            {
                // Camera shake and the optional stutter happen only when the target is still
                // alive, but dead bodies still take the hit below.
                if (health.IsAlive)
                {
                    SingletonBehaviour<CameraShake>.Instance.ShakeRumble(0.26f,0.5f,1,1f);
                    if (_damage.causeStutter)
                    {
                        SingletonBehaviour<TimeManager>.Instance.Stutter();
                    }
                }

                _damage.dealDamageToBodySound.Play(transform.position);
                TryDealDamage(c, health, null);
                _alreadyHitHealths.Add(health);
            }
            else
            {
                // Reached for colliders with no Health, a same-faction Health or an already hit
                // Health. Any of these with GlassShatter takes a hit.
                GlassShatter shatter = c.GetComponent<GlassShatter>();
                if (shatter != null)
                {
                    shatter.TakeDamage(new Damage(_unit, _damage.GetDamage(), _damage.damageType, null, transform.position, transform.forward * 1f * _damage.velocitySpeedM + _damage.GetExtraForce((int) Mathf.Sign(_rb.velocity.x),(int)Mathf.Sign(_rb.velocity.x)), _rb, _damage.explosionForce, null));

                }
            }
        }
    }

    void TryDealDamage(Collider c, Health h, Collision collision)
    {
        // The forward term is multiplied by zero, so the push comes only from GetExtraForce and
        // the explosion force.
        h.TakeDamage(new Damage(_unit, _damage.GetDamage(), _damage.damageType, collision?.rigidbody, transform.position, transform.forward * 0f * _damage.velocitySpeedM + _damage.GetExtraForce((int) Mathf.Sign(_rb.velocity.x),(int)Mathf.Sign(_rb.velocity.x)), _rb, _damage.explosionForce, _damage));
        _unit.Movement.HasDealtDamageTo(h);
        _hasDamaged = true;
        _bodyImpactSound.Play(transform.position);
    }

    /// <summary>
    /// Real-time waits keep the timing unchanged during slow motion: intensity drops to 1 after 0.1
    /// seconds, and the light turns off 0.25 seconds later.
    /// </summary>
    IEnumerator DisableLights()
    {
        yield return new WaitForSecondsRealtime(.1f);
        _explosionLight.intensity = 1;
        yield return new WaitForSecondsRealtime(.25f);
        _explosionLight.enabled = false;
    }

}
