/*
 * Rocks the object about local z from its starting rotation with a sine wave whose speed decays
 * toward zero.
 */
using UnityEngine;

public class RotationWobble : MonoBehaviour
{
    [SerializeField] private float _wobbleAmount = 4f;
    [SerializeField] private float _wobbleSpeed = 2f;
    [SerializeField] private float _wobbleOffset;
    [SerializeField] private float _wobbleSpeedDecrease;
    private Vector3 _startingRotation;
    // Start is called before the first frame update
    void Start()
    {
        _startingRotation = transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the speed toward 0 by deltaTime (capped at 0.033) times _wobbleSpeedDecrease; for
        // example, speed 2 with decrease 3 becomes 1.8. A decrease of 0 keeps the speed constant.
        _wobbleSpeed = Mathf.Lerp(_wobbleSpeed, 0, Mathf.Clamp(Time.deltaTime, 0f, 0.033f * 1f) * _wobbleSpeedDecrease);
        transform.localEulerAngles = new Vector3(_startingRotation.x, _startingRotation.y, _startingRotation.z + Mathf.Sin(Time.realtimeSinceStartup * _wobbleSpeed + _wobbleOffset) * _wobbleAmount);
    }
}
