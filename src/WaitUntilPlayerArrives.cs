/*
 * Keeps a unit frozen, with its AI and movement disabled, until the hero is on the same floor,
 * then re-enables both and disables itself.
 */
using UnityEngine;

public class WaitUntilPlayerArrives : MonoBehaviour
{
    private EnemyAI _ai;
    private Unit _unit;
    private bool _hasDisbled;

    void Start()
    {
        _ai = GetComponent<EnemyAI>();
        _unit = GetComponent<Unit>();
    }
    void Update()
    {
       if(!_hasDisbled)
        {
            // Done once, on the first Update, after Start has cached the components.
            _ai.enabled = false;
            _hasDisbled = true;
            _unit.Movement.enabled = false;
        }
        if(_unit.Floor == SingletonBehaviour<UnitManager>.Instance.GetHero().Floor)
        {
            _unit.Movement.enabled = true;
            _ai.enabled = true;
            this.enabled = false;
        }
    }
}
