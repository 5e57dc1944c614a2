/*
 * Fires projectiles from the muzzle. StartTargetting stores a target from UnitManager's
 * nearest-enemy search within _targettingRange. The next Fire aims at that target and forgets it;
 * otherwise Fire shoots straight along the facing direction.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    private Projectile _projectile;

    [SerializeField]
    private Transform _muzzle;

    [SerializeField]
    private float _targettingRange = 12f;

    private Unit _target;

    public void StartTargetting()
    {
        CharacterMovement character = GetComponentInParent<CharacterMovement>();
        _target = SingletonBehaviour<UnitManager>.Instance.FindNearestEnemyUnit(character.Unit, character.FacingDirection, _targettingRange, 2f);
    }

    public void Fire(CharacterMovement character)
    {
        Vector3 direction = Vector3.right * character.FacingDirection;
        if (_target != null)
        {
            // Zeroing Z keeps the shot in the XY play plane when target and muzzle depths differ.
            direction = (_target.Position - _muzzle.position).WithZ(0f).normalized;
            _target = null;
        }
        Projectile projectile = Instantiate(_projectile, _muzzle.position, Quaternion.LookRotation(direction, Vector3.up));
        projectile.Setup(character);
    }
}
