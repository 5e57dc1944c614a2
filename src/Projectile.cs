/*
 * Drives a physics projectile, tints it by the shooter's faction, and resolves its hits. Setup
 * receives the firing character; it is the only place that sets _faction, _unit and the launch
 * velocity, and it damages targets already overlapping the spawn point. After that,
 * OnCollisionEnter filters contacts and passes real hits to TryDealDamage, which records and
 * damages the target. It then calls DealWithCollision, which either destroys the projectile (after
 * any allowed bounces or pass-throughs) or embeds it with a joint. FixedUpdate keeps the speed,
 * counts down _life and, for multi-hit projectiles, periodically empties _alreadyHitHealths so the
 * same targets can be hit again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour {

    Rigidbody _rb;

    [SerializeField]
    float _speed = 200;
    [SerializeField]
    bool _maintainSpeed = true;
    [SerializeField]
    bool _setSpeedInitially = true;
    [SerializeField]
    bool _useRotationToCalculateVelocity = true;
    [SerializeField]
    bool _setRotationInitially = true;
    [SerializeField]
    float _additionYStartingVelocity;
    [SerializeField]
    float _additionZStartingAngularVelocity;
    [SerializeField]
    float _life = 2.5f;
    [SerializeField]
    bool _destroyOnCollision = true;

    [SerializeField]
    float _explosionAirHeight = 1.5f;

    [SerializeField]
    bool _disableOnCollision = true;

    [SerializeField]
    float _embeddedDistance = 0.15f;
    [SerializeField]
    float _embeddedForce = 50;

    public Material heroMaterial;
    public Material enemyMaterial;
    public Material neutralMaterial;

    [SerializeField]
    DamageData _damage;

    [SerializeField]
    EffectSoundBank _bodyImpactSound;
    [SerializeField]
    EffectSoundBank _wallImpactSound;

    FactionType _faction;
    Unit _unit;

    /// <summary>
    /// Snapshot taken every physics tick. It is used in OnCollisionEnter for the speed threshold,
    /// the spark direction and the prop push, because the contact may already have changed
    /// _rb.velocity.
    /// </summary>
    Vector3 _lastVelocity;

    /// <summary>
    /// Each Health in this list is skipped by further hits until FixedUpdate clears the list for
    /// multi-hit projectiles.
    /// </summary>
    List<Health> _alreadyHitHealths = new List<Health>();

    [SerializeField]
    bool _onlyCollideWithFloor;
    /// <summary>
    /// Number of hits without a Health that are absorbed before the projectile is destroyed.
    /// </summary>
    [SerializeField]
    int _groundBounces;
    /// <summary>
    /// Number of Health hits absorbed before destruction; these still deal damage in TryDealDamage.
    /// </summary>
    [SerializeField]
    int _enemyHits;

    [SerializeField]
    bool _damageInRadius;

    [SerializeField]
    GameObject _spawnOnDestroy;
    [SerializeField]
    Explosion _spawnExplosionGroundOnDestroy;
    [SerializeField]
    Explosion _spawnExplosionAirOnDestroy;
    [SerializeField]
    GameObject _spawnOnEmbed;

    [SerializeField]
    GameObject _deparentOnDestroy;

    [SerializeField]
    bool _embedOnCollision;

    [SerializeField]
    bool _electrocute;
    [SerializeField]
    FollowTransform _follower; 

    [HideInInspector]
    public bool isLucky;


    void Awake() {
        _rb = GetComponent<Rigidbody>();
    }

    void Start() {
        if(_setRotationInitially) {
            // Drops the depth component of the facing direction and renormalizes it, so the shot
            // travels in the X/Y plane.
            transform.forward = transform.forward.WithZ(0).normalized;
        }

        if(_lockRotationInitially) {
            _rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }

        // The true argument lets this find a collider on an inactive child, so the first child
        // collider is switched on even if it starts disabled.
        GetComponentInChildren<Collider>(true).enabled = true;
    }

    public void Setup(CharacterMovement character) {
        transform.position = transform.position.WithZ(0);

        if (_setRotationInitially) {
            transform.forward = transform.forward.WithZ(0).normalized;
        }

        if (_setSpeedInitially) {
            if (_useRotationToCalculateVelocity) {
                if(_setRotationInitially) {
                    // Forward was flattened just above, so it can be used directly.
                    _rb.velocity = transform.forward * _speed + Vector3.up * _additionYStartingVelocity;
                } else {
                    // Only the velocity is flattened here; the transform keeps its tilted
                    // rotation.
                    _rb.velocity = transform.forward.WithZ(0).normalized * _speed + Vector3.up * _additionYStartingVelocity;
                }
                
                
            } else {
                // FacingDirection scales Vector3.right, so the shot goes along X toward the side
                // the character faces, whatever the rotation.
                _rb.velocity = character.FacingDirection * Vector3.right * _speed  + Vector3.up * _additionYStartingVelocity;
            }
        }

        _rb.angularVelocity += Vector3.forward * (_additionZStartingAngularVelocity * character.FacingDirection);


        if (heroMaterial != null || enemyMaterial != null) {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers) {

                // Renderers tagged Decoration or Weapon keep their own material; all others take
                // the material for the shooter's faction.
                if (!renderer.gameObject.CompareTag("Decoration") 
                    && !renderer.gameObject.CompareTag("Weapon")
                    ) {
                    
                    if (character.Unit.Faction == FactionType.Hero) {
                        renderer.sharedMaterial = heroMaterial;
                    } else if (character.Unit.Faction == FactionType.Enemy) {
                        renderer.sharedMaterial = enemyMaterial;
                    } else if (character.Unit.Faction == FactionType.Neutral) {
                        renderer.sharedMaterial = neutralMaterial;
                    }


                }

            }
        }

        _faction = character.Unit.Faction;
        _unit = character.Unit;

        // Targets already touching the spawn point are hit here instead of waiting for a collision
        // event.
        Collider[] cols = Physics.OverlapSphere(transform.position, 0.1f, 1537);

        foreach (Collider c in cols) {
            // Checked on each pass because TryDealDamage can disable the component
            // (_disableOnCollision), which stops the remaining colliders from being damaged.
            if (enabled) {
                Health health = c.GetComponentInParent<Health>();
                if (health != null) {
                    // A hit counts when the factions differ, or when both are Enemy but belong to
                    // different units. Two Heroes never hit each other, and no unit hits itself.
                    if (health.Unit.Faction != _faction || (health.Unit.Faction == FactionType.Enemy && health.Unit != _unit)) {
                        TryDealDamage(c, health, null);
                        DealWithCollision(c.ClosestPoint(transform.position), c, c.GetComponentInParent<Rigidbody>(), health);
                    }

                }
            }

        }

    }

    /// <summary>
    /// Hero and Neutral both become Enemy. Only _faction changes; _unit and the materials stay the
    /// same.
    /// </summary>
    public void ReverseFaction() {
        if(_faction == FactionType.Enemy) {
            _faction = FactionType.Hero;
        } else { 
            _faction = FactionType.Enemy;
        }
    }

    void FixedUpdate() {
        if (_maintainSpeed) {
            // This replaces the velocity every tick, so gravity, the launch lift and any
            // deflection are discarded and the shot follows its rotation.
            _rb.velocity = transform.forward * _speed;
        }

        _lastVelocity = _rb.velocity;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so _life counts physics time.
        _life -= Time.deltaTime;

        if (_life <= 0) {
            Destroy(gameObject);
        }

        if (_canHitMultipleTimes) {
            _multiHitCounter += Time.deltaTime;
            // Example: with a rate of 0.2, a counter of 0.22 clears the list and leaves 0.02, so
            // the leftover time carries into the next period.
            if (_multiHitCounter > _multiHitRate) {
                _multiHitCounter -= _multiHitRate;
                _alreadyHitHealths.Clear();
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        
        // A contact is ignored while the component is disabled, or within _collisionRate seconds
        // of the last damaging hit. _lastCollisionTime is set only in TryDealDamage.
        if (enabled && (Time.time - _lastCollisionTime) > _collisionRate) {
            // Non-destroying projectiles react only above a speed of 6, so a slowed or resting
            // projectile stops triggering hits.
            if (_destroyOnCollision || _lastVelocity.magnitude > 6) {
                // A normal.y above 0.3 means the surface faces within roughly 72° of straight up,
                // so floor-only projectiles ignore walls and ceilings.
                if (!_onlyCollideWithFloor || collision.contacts[0].normal.y > 0.3f) {
                    if (SingletonBehaviour<EffectsController>.HasInstance) {
                        SingletonBehaviour<EffectsController>.Instance.MakeSparks(transform, new Vector3(0, 0, 0), _lastVelocity * -0.25f, 10, 0.5f, _faction);
                    }

                    // GetComponentInParent maps a limb collider to the Health that owns it.
                    Health health = collision.collider.GetComponentInParent<Health>();
                    if (health != null && !_alreadyHitHealths.Contains(health)
                        && (health.Unit.Faction != _faction || (health.Unit.Faction == FactionType.Enemy && health.Unit != _unit))) {
                            
                        TryDealDamage(collision.collider, health, collision);
                        DealWithCollision(collision.contacts[0].point, collision.collider, collision.rigidbody, health);

                    } else if (collision.collider.gameObject.layer == 8) {
                        EffectSoundBankExtenstions.Play(_wallImpactSound, transform.position);
                        DealWithCollision(collision.contacts[0].point, collision.collider, collision.rigidbody, null);
                    } 
                    
                    // Prop damage is applied whichever branch ran above, including on friendly
                    // targets.
                    var propDamage = collision.collider.gameObject.GetComponentInParent<IDamageableProp>();
                    if (propDamage != null) {
                        propDamage.TakeDamage(new Damage(_unit, 1f, DamageType.Bullet, collision.rigidbody, collision.contacts[0].point, _lastVelocity * 0.13f, _rb, 1f, null));
                    }
                }
            }
        }
        
    }

    void TryDealDamage(Collider c, Health h, Collision collision) {

        // The target is added before the area pass below, so that pass does not damage it twice.
        _alreadyHitHealths.Add(h);

        if (_damage != null) {
            
            if(_damage.isHeroDamage) {
                SingletonBehaviour<ComboCounter>.Instance.IncreaseComboCount(1);
            }
            
            // Both arguments of GetExtraForce are the sign of horizontal velocity. Mathf.Sign(0)
            // returns 1, so a shot with no X velocity pushes toward +X.
            h.TakeDamage(new Damage(_unit, _damage.GetDamage(), _damage.damageType, collision?.rigidbody, transform.position, 
                transform.forward * _speed* _damage.velocitySpeedM + _damage.GetExtraForce(
                (int)Mathf.Sign(_rb.velocity.x), (int)Mathf.Sign(_rb.velocity.x)), _rb, _damage.explosionForce, _damage)
                );
        }

        if (_damageInRadius) {

            // OverlapBox takes half-extents, so this is an axis-aligned 3.6×2×10 box. It is
            // centred on the contact point, or on the collider's position on the Setup path.
            // Victims in it are not checked by faction, only for duplicates.
            var cols = Physics.OverlapBox(collision != null ? collision.contacts[0].point : c.transform.position,
                new Vector3(1.8f, 1, 5), Quaternion.identity, 1024);

            foreach (Collider col in cols) {
                Health extraHealth = col.GetComponentInParent<Health>();
                if (extraHealth != null && !_alreadyHitHealths.Contains(extraHealth)) {
                    _alreadyHitHealths.Add(extraHealth);

                    extraHealth.TakeDamage(new Damage(_unit, _damage.GetDamage(), _damage.damageType, collision?.rigidbody, transform.position,
                        transform.forward * _speed * _damage.velocitySpeedM + _damage.GetExtraForce(
                            (int)Mathf.Sign(_rb.velocity.x), (int)Mathf.Sign(_rb.velocity.x)), _rb, _damage.explosionForce, _damage));
                }
            }
        }

        if (_unit != null) {
            // Tells the shooter's movement about the primary target only, not the area victims.
            _unit.Movement.HasDealtDamageTo(h);
        }

        if (_disableOnCollision) {
            // Disabling stops FixedUpdate, so the speed is no longer held and the lifetime no
            // longer counts down. It also blocks the enabled checks in OnCollisionEnter and Setup.
            enabled = false;
        }

        _lastCollisionTime = Time.time;

        EffectSoundBankExtenstions.Play(_bodyImpactSound, transform.position);


        if (_causeStickiness) {
            Debug.Log("Cause stickiness ");
            // With a Collision, the struck rigidbody and any body parts within 0.3 of the contact
            // are made to stick. From Setup, only the collider's own body part is.
            if (collision != null) {
                if (collision.rigidbody != null) {
                    ConsiderStickingBodyPart bodyPart = collision.rigidbody.GetComponent<ConsiderStickingBodyPart>();
                    if (bodyPart != null) {
                        bodyPart.GuaranteeSticking();
                    }
                }

                Collider[] cols = Physics.OverlapSphere(collision.contacts[0].point, 0.3f, 1024);

                foreach (Collider col in cols) {
                    ConsiderStickingBodyPart bodyPart = col.GetComponentInParent<ConsiderStickingBodyPart>();
                    if (bodyPart != null) {
                        bodyPart.GuaranteeSticking();
                    }
                }
            } else {
                ConsiderStickingBodyPart bodyPart = c.GetComponentInParent<ConsiderStickingBodyPart>();
                if (bodyPart != null) {
                    bodyPart.GuaranteeSticking();
                }
            }
        }
    }

    /// <summary>
    /// Starts at 0, so a collision counts once Time.time passes _collisionRate.
    /// </summary>
    float _lastCollisionTime;

    [SerializeField]
    bool _canHitMultipleTimes;
    [SerializeField]
    float _multiHitRate = 0.2f;
    /// <summary>
    /// Time accumulated toward the next clearing of _alreadyHitHealths.
    /// </summary>
    float _multiHitCounter;

    [SerializeField]
    float _collisionRate = 0.2f;

    [SerializeField]
    bool _causeStickiness;

    [SerializeField]
    bool _lockRotationInitially;

    void DealWithCollision(Vector3 point, Collider c, Rigidbody otherBody, Health h) {
        // Destroy mode wins over embed mode. With neither flag set, nothing happens here.
        if (_destroyOnCollision) {

            // Example: with _groundBounces = 1, the first wall hit decrements it to 0 and returns;
            // the second wall hit destroys the projectile.
            if (_groundBounces > 0 && h == null) {
                _groundBounces--;
                
                return;
            }

            if (_enemyHits > 0 && h != null) {
                _enemyHits--;
                return;
            }

            if (_spawnOnDestroy != null) {
                Instantiate(_spawnOnDestroy, transform.position + Vector3.up * 0.25f, Quaternion.identity, transform.parent);
                // Destroy is deferred, so another contact in the same frame could reach this
                // again. Nulling the reference stops a second spawn.
                _spawnOnDestroy = null;
            }


            RaycastHit hit;
            if (Physics.Raycast(transform.position, Vector3.down, out hit, _explosionAirHeight, LayerMasks.Ground | LayerMasks.Default)) {
                if (_spawnExplosionGroundOnDestroy != null) {
                    // _unit must have been assigned by Setup for this to reach its Movement.
                    SingletonBehaviour<EffectsController>.Instance.SpawnExplosion(_spawnExplosionGroundOnDestroy, transform.position, _unit.Movement);
                    _spawnExplosionGroundOnDestroy = null;
                }
            } else {
                if (_spawnExplosionAirOnDestroy != null) {
                    SingletonBehaviour<EffectsController>.Instance.SpawnExplosion(_spawnExplosionAirOnDestroy, transform.position, _unit.Movement);
                    _spawnExplosionAirOnDestroy = null;
                }
            }

            if(_deparentOnDestroy != null) {
                // Reparented so it outlives the projectile, then removed 2 seconds later.
                _deparentOnDestroy.transform.parent = transform.parent;
                Destroy(_deparentOnDestroy, 2f);
            }
            Destroy(gameObject);
        } else if (_embedOnCollision) {

            if(_follower != null) {
                _follower.enabled = false;
            }

            // Clears the rotation lock that Start may have applied, so the joint can turn the
            // projectile freely.
            _rb.constraints = RigidbodyConstraints.None;

            if(otherBody != null) {
                otherBody.AddForceAtPosition(transform.forward * 14, point, ForceMode.Impulse);
                AddForceForTime.AddForce(otherBody.gameObject, transform.forward * _embeddedForce * 5, 0.2f);
                // Points the projectile at the body's centre of mass so it looks driven into the
                // target.
                transform.rotation = Quaternion.LookRotation((otherBody.worldCenterOfMass - transform.position).normalized, Vector3.up);
                // Ties the embedded projectile's lifetime to the object it is stuck in.
                gameObject.AddComponent<DestroyWithOtherObject>().SetOtherObject(otherBody.gameObject);
            }

            if (_spawnOnEmbed != null) {
                Instantiate(_spawnOnEmbed, point, Quaternion.identity, transform.parent);
                _spawnOnEmbed = null;
            }

            AddForceForTime.AddForce(gameObject, transform.forward * 10, 0.3f);

            var autoRot = GetComponentInChildren<AutoRotate>();

            if (autoRot != null) {
                // Resets the spinning child to a neutral pose before its rotator is removed.
                autoRot.transform.localRotation = Quaternion.identity;
                Destroy(GetComponentInChildren<AutoRotate>());
            }

            var joint = gameObject.AddComponent<ConfigurableJoint>();

            joint.connectedBody = otherBody;
            joint.autoConfigureConnectedAnchor = false;
            // With no body, the joint attaches to the world, so the anchor is the world-space hit
            // point.
            joint.connectedAnchor = otherBody != null ? otherBody.transform.InverseTransformPoint(point) : point;
            // Pins the local point _embeddedDistance ahead of the origin to the hit point.
            joint.anchor = Vector3.forward * _embeddedDistance;


            var drive = joint.angularXDrive;
            drive.positionSpring = 200;
            drive.positionDamper = 2;

            // One spring of 200 with damper 2 is shared by the angular and linear drives.
            joint.angularXDrive = joint.angularYZDrive = drive;

            joint.xDrive = joint.yDrive = joint.zDrive = drive;

            if(otherBody != null) {
                // Linear motion is locked only to a body. When attached to the world, the
                // projectile stays movable, held only by the drives.
                joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
            }

            // Collisions with the struck object are ignored so its contacts do not fight the
            // joint.
            if (h != null) {
                h.AddEmbeddedObject(gameObject);
                IgnoreColliderGroups.IgnoreColliders(GetComponentsInChildren<Collider>(), h.GetComponentsInChildren<Collider>(), true);
            } else if (otherBody != null) {
                IgnoreColliderGroups.IgnoreColliders(GetComponentsInChildren<Collider>(), otherBody.GetComponentsInChildren<Collider>(), true);
            } else if (c != null && c.gameObject.layer == 8) {
                var groundColliders = Physics.OverlapSphere(point, 0.2f, LayerMasks.Ground);
                IgnoreColliderGroups.IgnoreColliders(GetComponentsInChildren<Collider>(), groundColliders, true);
            } else if (c != null) {
                IgnoreColliderGroups.IgnoreColliders(GetComponentsInChildren<Collider>(), c.GetComponentsInChildren<Collider>(), true);
            }
            


            // Switching the component off stops FixedUpdate and further hit handling. The
            // remaining _life then becomes the destroy delay below.
            enabled = false;
            if(_follower != null) {
                Destroy(_follower.gameObject, _life);
            }
            Destroy(gameObject, _life);
        }
    }


}
