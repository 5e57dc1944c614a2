using UnityEngine;

public class CameraFloorMovement : SingletonBehaviour<CameraFloorMovement>
{
    [SerializeField] float _floorHeight = 4f;
    [SerializeField] float _heightAboveFloor = 2f;
    [SerializeField] float _speed = 4f;

    int _floor;
    int _heroFloor;
    Transform _forceFollowTransform;

    void Start()
    {
        _heroFloor = UnitManager.Instance.GetHero().Floor;
        _floor = _heroFloor;
        transform.position = transform.position.WithY(TargetY());
    }

    void LateUpdate()
    {
        int heroFloor = UnitManager.Instance.GetHero().Floor;
        if (heroFloor != _heroFloor)
        {
            _heroFloor = heroFloor;
            _floor = heroFloor;
        }
        transform.position = transform.position.WithY(Mathf.Lerp(transform.position.y, TargetY(), Time.deltaTime * _speed));
    }

    float TargetY()
    {
        if (_forceFollowTransform != null)
            return _forceFollowTransform.position.y;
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
