/*
 * Eases the camera's height each LateUpdate toward the hero's floor, or toward a forced
 * transform's height when one is set. The target floor resets to the hero's floor whenever that
 * changes. GoUpOneFloor raises the camera one floor ahead of the hero until the hero's floor next
 * changes.
 */
using UnityEngine;

public class CameraFloorMovement : SingletonBehaviour<CameraFloorMovement>
{
    [SerializeField] float _floorHeight = 4f;
    [SerializeField] float _heightAboveFloor = 2f;
    [SerializeField] float _speed = 4f;

    int _floor;
    int _heroFloor;
    Transform _forceFollowTransform;
    bool _placed;

    void LateUpdate()
    {
        int heroFloor = UnitManager.Instance.GetHero().Floor;
        if (heroFloor != _heroFloor || !_placed)
        {
            _heroFloor = heroFloor;
            _floor = heroFloor;
        }
        // The first frame (once every Start has run and the hero knows its floor) places the camera on that floor.
        transform.position = transform.position.WithY(_placed ? Mathf.Lerp(transform.position.y, TargetY(), Time.deltaTime * _speed) : TargetY());
        _placed = true;
    }

    float TargetY()
    {
        if (_forceFollowTransform != null)
            return _forceFollowTransform.position.y;
        // For example, floor 2 gives 2 * 4 + 2 = 10 with the default values.
        return _floor * _floorHeight + _heightAboveFloor;
    }

    public void GoUpOneFloor()
    {
        _floor++;
    }

    public void SetForceFollowTransform(Transform followTransform)
    {
        _forceFollowTransform = followTransform;
    }
}
