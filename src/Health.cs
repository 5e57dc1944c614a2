/*
 * Holds a unit's hit points and runs each incoming hit through a fixed pipeline. Hero passives
 * apply first, then invulnerability and electric immunity. Then come damage numbers, subtraction,
 * the fragile rule, blood and ability-bar charge. The hit ends with death, corpse handling or a
 * hurt reaction. Enemy deaths remove the unit and give experience through
 * Experience.AddExperience, which can reveal a promotion door. Awake caches the CharacterMovement,
 * CharacterColors and Unit on the same object, and the hero's changes are pushed to the health
 * bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{
    public float maxHealth = 1;
    public int extraHealth;
    float _health;
    /// <summary>
    /// Starts ten seconds before time zero, so a unit that never died is not counted as recently
    /// dead for windows up to ten seconds.
    /// </summary>
    private float _deathTime = -10f;

    [SerializeField]
    int _xpPoints = 10;

    List<GameObject> _embeddedObjects = new List<GameObject>();

    /// <summary>
    /// Counted down by Update each frame. Any positive value blocks normal damage in TakeDamage.
    /// </summary>
    public float _invulnerabilityTime = 0;

    [SerializeField] bool _isFragile;

    CharacterMovement _character;

    CharacterColors _colorizer;

    Unit _unit;

    [SerializeField] bool isBoss;

    public bool IsAlive => _health > 0;

    public bool IsFragile => _isFragile;

    public Unit Unit => _unit;

    public CharacterColors Colorizer => _colorizer;

    public float NormalizedHealth => Mathf.Clamp01(_health / maxHealth);

    public float CurrentHealth => _health;

    /// <summary>
    /// Seriously hurt at about one third of max health or below, and hurt at three quarters or
    /// below.
    /// </summary>
    public bool IsSeriouslyHurt => NormalizedHealth <= 0.334f;
    public bool IsHurt => NormalizedHealth <= 0.75f;

    public int XPPoints => _xpPoints;
    
    void Awake()
    {
        _health = maxHealth;
        _character = GetComponent<CharacterMovement>();
        _colorizer = GetComponent<CharacterColors>();
        _unit = GetComponent<Unit>();
    }

    void Start()
    {
        if (Unit.Faction == FactionType.Hero && HealthBar.HasInstance)
        {
            HealthBar.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
        }
    }

    public void ReceiveHealing(float healing)
    {
        // Healing is capped at maxHealth.
        _health = Mathf.Min(maxHealth, _health + healing);

        if (Unit.Faction == FactionType.Hero)
        {
            HealthBar.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
        }
    }
    
    void Update()
    {
        if (_invulnerabilityTime > 0)
        {
            _invulnerabilityTime -= Time.deltaTime;
        }
    }

    public void TakeDamage(Damage damage)
    {
        if (PassiveManager.HasInstance && _unit.Faction == FactionType.Hero)
        {
            // Caffeine high cancels the whole hit, keeps the combo and resets the damage
            // multiplier. The reduction passive then takes one point off hits above 1, for example
            // 3 becomes 2, so it never brings a hit to zero.
            if (PassiveManager.Instance.HasCaffeineHigh())
            {
                damage.damageAmount = 0;
                _character.ProtectCombo();
                ComboCounter.Instance.ResetDamageMultiplier();
            }

            if (damage.damageAmount > 1 && PassiveManager.Instance.ReduceDamage())
            {
                damage.damageAmount--;
            }
        }

        // Out-of-bounds damage ignores invulnerability, so leaving the level still kills. Other
        // hits become zero-damage melee hits with a third of their velocity.
        if (_invulnerabilityTime > 0 && damage.damageType != DamageType.OutOfBounds)
        {
            damage.damageAmount = 0;
            damage.damageType = DamageType.Melee;
            damage.damageVelocity *= 0.33f;
        }

        if (damage.damageType == DamageType.Electric)
        {
            damage.damageAmount = 0;
        }
        
        if (_character != null && damage.damageAmount > 0)
        {
            SingletonBehaviour<EffectsController>.Instance.MakeDamageNumber((int)damage.damageAmount, _character.Position);
        }

        
        bool wasAlive = IsAlive;
        // A hit is hard if it exceeds half the remaining health, for example 3 damage at 4 health,
        // or if it is Force damage. Both are judged before subtraction.
        bool hardHit = damage.damageAmount > _health / 2f || damage.damageType == DamageType.Force;
        _health -= damage.damageAmount;

        // Fragile units drop to zero or below from any hit, even one with zero damage.
        if (_isFragile)
        {
            _health = Mathf.Min(_health, 0);
        }

        // && binds tighter than ||, so bullets always make blood, even on corpses. Other types
        // make blood only on living targets and never for out-of-bounds or Force damage.
        if (wasAlive && damage.damageType != DamageType.OutOfBounds && damage.damageType != DamageType.Force || damage.damageType == DamageType.Bullet)
        {
            
            if (damage.damageType == DamageType.Bullet && damage.damagedRigidbody != null)
            {
                Collider col = damage.damagedRigidbody.GetComponentInChildren<Collider>();


                // Blood comes out on both sides of the collider centre, relative to the closest
                // surface point. The outward spray is faster than the opposite one.
                var point = col.ClosestPoint(damage.damagePoint)  - col.transform.position;              
                
                SingletonBehaviour<EffectsController>.Instance.MakeBlood(col.transform.position + point * 0.6f, point.normalized * (damage.damageVelocity.magnitude + 5),15, Unit.Faction);
                SingletonBehaviour<EffectsController>.Instance.MakeBlood(col.transform.position - point * 0.6f, -point.normalized * (damage.damageVelocity.magnitude + 1),6, Unit.Faction);
            }
            else
            {
                SingletonBehaviour<EffectsController>.Instance.MakeBlood(damage.damagePoint , damage.damageVelocity,20, Unit.Faction);
            }
        }

        // Only hits that deal damage to living enemy units charge the special ability bar.
        if (wasAlive && (Unit.Faction == FactionType.Enemy || Unit.Faction == FactionType.Enmu))
        {
            if (damage.damageAmount > 0 && SpecialAbilities.HasInstance)
            {
                SpecialAbilities.Instance.UpdateAbilityBar(0.1f);
            }
        }

        // Runs only on the hit that crosses zero. Health is clamped to zero, and the tag is
        // cleared so tag lookups no longer find the unit.
        if (wasAlive && _health <= 0f)
        {
            _health = 0f;
            gameObject.tag = "Untagged";

            if (Unit.Faction == FactionType.Hero)
            {
                StartCoroutine(FindObjectOfType<GameOverUI>().GameOverSetup());
            }
            Die(damage);
        }        
        else if (_health <= 0)
        {
            if (Unit.AI != null && PassiveManager.Instance.ScreamingCorpses())
            {
                Unit.Movement.ResetCorpseFearTime();
                Unit.Movement.Knock(damage.damageVelocity * .6f, damage.damagePoint, damage.explosionForce*.6f);
                Unit.Movement.Torso.constraints = RigidbodyConstraints.FreezePositionZ;
                Unit.AI.DeathSound();
                ComboCounter.Instance.SetDoubleDamageFor(0);
                UnitManager.Instance.GetHero().Movement.GetComponent<CharacterColors>().Flash();
            }
        }
        else if (_character != null)
        {
            _character.Hurt(damage, hardHit);
        }

        if (Unit.Faction == FactionType.Hero && HealthBar.HasInstance)
        {
            HealthBar.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
        }

        if (wasAlive && _colorizer != null)
        {
            _colorizer.Flash();
        }
    }

    public void Reset()
    {
        _health = maxHealth;
        if (Unit.Faction == FactionType.Hero)
        {
            HealthBar.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
            Debug.Log(NormalizedHealth);
        }
    }

    /// <summary>
    /// All death handling needs a CharacterMovement. Enemy-faction deaths remove the unit, give its
    /// XP, run the vampire passive, count bosses and may spawn a lucky bullet at the hit point.
    /// </summary>
    void Die(Damage damage)
    {
        _deathTime = Time.time;
        if (_character != null)
        {
            _character.Die(damage);
            if (Unit.Faction == FactionType.Enemy || Unit.Faction == FactionType.Enmu)
            {
                UnitManager.Instance.RemoveUnit(Unit);
                SingletonBehaviour<Experience>.Instance.AddExperience(_xpPoints);
                PassiveManager.Instance.VampirePassive();
                if (isBoss)
                {
                    PlayerPromotion.bossesDefeated++;
                    Debug.Log(PlayerPromotion.bossesDefeated);
                }

                PassiveManager.Instance.ConsiderSpawningLuckyBullet(damage.damagePoint);
            }
            if (Unit.Faction == FactionType.Hero)
            {
                HealthBar.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
            }
        }
    }

    /// <summary>
    /// True while alive or within timeAgo seconds of the last death.
    /// </summary>
    public bool WasRecentlyAlive(float timeAgo)
    {
        return IsAlive || Time.time - _deathTime < timeAgo;
    }

    /// <summary>
    /// Sets health directly, skipping the cap, death handling and the health bar update.
    /// </summary>
    public void SetCurrentHealth(float health)
    {
        _health = health;
    }

    public void AddEmbeddedObject(GameObject gO)
    {
        _embeddedObjects.Add(gO);
    }

    public void RemoveEmbeddedObjects()
    {
        foreach (var embeddedObject in _embeddedObjects)
        {
            Destroy(embeddedObject);
        }
    }

    /// <summary>
    /// Replaces the remaining time rather than adding to it, so 2 seconds left followed by
    /// SetInvulnerable(0.5) leaves 0.5.
    /// </summary>
    public void SetInvulnerable(float duration)
    {
        _invulnerabilityTime = duration;
    }
}
