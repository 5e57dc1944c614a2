/*
 * Once its unit reaches the hero's floor, hands its Health to EnemyHealthBar once and then
 * disables itself.
 */
using UnityEngine;

public class HealthBarAssignment : MonoBehaviour
{
    private Unit _unit;

    private void Start()
    {
        _unit = GetComponent<Unit>();
    }

    private void Update()
    {
        if(_unit.Floor == SingletonBehaviour<UnitManager>.Instance.GetHero().Floor)
        {
            SingletonBehaviour<EnemyHealthBar>.Instance.enemyHealth = _unit.GetComponent<Health>();
            this.enabled = false;
        }
    }
}
