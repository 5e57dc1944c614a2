/*
 * Deals one melee hit on its first frame, then lingers 0.4 seconds and destroys itself. Setup must
 * run before Start, since Start reads the attacker's faction and unit; each Health found on layers
 * 9, 10 or 16 within range is hit once unless it shares that faction.
 */
#pragma warning disable 0649
using System.Collections.Generic;
using UnityEngine;

public class DamageSlash : MonoBehaviour
{
    [SerializeField]
    private float _range = 1;

    [SerializeField]
    private float _damage = 1;

    [SerializeField]
    private float _knockForce = 5;
    [SerializeField]
    private float _explosionForce = 2;

    private float _life = 0.4f;

    FactionType _faction;
    Unit _unit;

    public void Setup(Unit unit)
    {
        _faction = unit.Faction;
        _unit = unit;
    }

    // Start is called before the first frame update
    void Start()
    {

        // Several colliders can belong to one Health, so the list below makes each take damage
        // only once per slash.
        var hits = Physics.OverlapSphere(transform.position, _range, 1 << 10 | 1 << 9 | 1 << 16);
        if (hits.Length > 0)
        {
            List<Health> healths = new List<Health>();
            foreach (Collider collider in hits)
            {
                var health = collider.GetComponentInParent<Health>();
                if (health != null)
                {
                    if (healths.Contains(health))
                    {
                        continue;
                    }
                    if (health.Unit.Faction == _faction)
                    {
                        continue;
                    }
                    healths.Add(health);
                    // Knockback follows transform.localScale.x, so a slash flipped to negative x
                    // scale pushes left; scale -1 and force 5 give (-5, 0, 0).
                    health.TakeDamage(new Damage(_unit, _damage, DamageType.Melee, null, transform.position, transform.localScale.x * Vector3.right * _knockForce, null, _explosionForce));
                    _unit.Movement.HasDealtDamageTo(health);
                }
            }
        }
    }

    void Update()
    {
        _life -= Time.deltaTime;

        if (_life <= 0)
        {
            Destroy(gameObject);
            return;
        }
    }
}
