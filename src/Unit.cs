/*
 * Holds a character's faction and boss flag and exposes its cached movement, health and AI
 * components. Awake registers the unit with the unit manager, and OnDestroy removes it except
 * while its scene is unloading. A faction can be switched temporarily; Update counts the timer
 * down, then restores the Awake faction and repaints the colors.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    [SerializeField] FactionType _factionType;
    [SerializeField] bool _isBoss = false;
    FactionType _originalFaction;
    /// <summary>
    /// A value of zero or less means no timer is running, so a switch with a duration of zero or
    /// less lasts until the next switch.
    /// </summary>
    float _factionSwitchTime = 0f;
    Health _health;
    CharacterMovement _movement;
    EnemyAI _ai;

    public FactionType Faction => _factionType;
    public bool IsBoss => _isBoss;
    public Vector3 Position => _movement.Torso.worldCenterOfMass;
    public Health Health => _health;
    public CharacterMovement Movement => _movement;
    public EnemyAI AI => _ai;
    public int Floor => Movement.Floor;

    private void Awake()
    {
        SingletonBehaviour<UnitManager>.Instance.RegisterUnit(this);
        _movement = GetComponent<CharacterMovement>();
        _health = GetComponent<Health>();
        _ai = GetComponent<EnemyAI>();
        // Later switches never update this, so an expiry always returns the unit to its starting
        // faction.
        _originalFaction = _factionType;
    }

    private void Update()
    {
        if (_factionSwitchTime > 0f)
        {
            _factionSwitchTime -= Time.deltaTime;
            if (_factionSwitchTime <= 0f)
            {
                _factionType = _originalFaction;
                CharacterColors colors = GetComponent<CharacterColors>();
                colors.AssignColors(this);
                colors.Flash();
            }
        }
    }

    private void OnDestroy()
    {
        if (gameObject.scene.isLoaded)
        {
            SingletonBehaviour<UnitManager>.Instance.RemoveUnit(this);
        }
    }

    public void AssignNewFaction(FactionType newFaction, float duration)
    {
        _factionSwitchTime = duration;
        _factionType = newFaction;
        CharacterColors colors = GetComponent<CharacterColors>();
        colors.AssignColors(this);
        colors.Flash();
    }
}
