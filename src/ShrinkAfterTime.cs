/*
 * Waits a randomized lifetime, then scales the object down along per-axis curves over a randomized
 * shrink time and deactivates it. A static accumulator adds _chanceToDisappearSooner at each
 * start, and each time it reaches 1 that instance gets a near-zero lifetime and a shorter shrink.
 */
using UnityEngine;

public class ShrinkAfterTime : MonoBehaviour
{
    [SerializeField] private float _lifeTime = 1f;
    [SerializeField] private float _shrinkTime = .4f;
    [SerializeField] private float _shrinkTimeRandomM = .334f;
    [SerializeField] private AnimationCurve _shrinkXCurve;
    [SerializeField] private AnimationCurve _shrinkYCurve;
    [SerializeField] private AnimationCurve _shrinkZCurve;
    [SerializeField] private float _scaleRandomVar;
    private float _shrinkCounter;
    private Vector3 _originalScale;

    /// <summary>
    /// Static, so all instances share it.
    /// </summary>
    private static float _accumulatedChance;
    [SerializeField] private float _chanceToDisappearSooner;
    
    void Start()
    {
        // Multiplying two random values skews the reduction toward small values; with
        // _scaleRandomVar 0.5, the scale drops by at most half.
        transform.localScale = transform.localScale * (1-_scaleRandomVar * Random.value * Random.value);
        _originalScale = transform.localScale;

        _accumulatedChance += _chanceToDisappearSooner;
        
        // With a chance of 0.25, the accumulator goes 0.25, 0.5, 0.75, 1, so every fourth start
        // takes this branch.
        if (_accumulatedChance >= 1)
        {
            _lifeTime = Random.value * .15f;
            _shrinkTime = _shrinkTime * (0.2f + (Random.value * 0.8f));
            _accumulatedChance -= 1;
        }
        else
        {
            // Spreads the value evenly around the original; with 1 and 0.334, the lifetime lands
            // between 0.833 and 1.167.
            _lifeTime = _lifeTime * (1f - _shrinkTimeRandomM / 2f) +  _lifeTime * _shrinkTimeRandomM * Random.value;
            _shrinkTime = _shrinkTime * (1f - _shrinkTimeRandomM / 2f) + _shrinkTime * _shrinkTimeRandomM * Random.value;
        }
    }

    private void Update()
    {
        if (_lifeTime > 0)
        {
            _lifeTime -= Time.deltaTime;
            return;
        }

        _shrinkCounter += Time.deltaTime;

        if (_shrinkCounter <= _shrinkTime)
        {
            var t = _shrinkCounter / _shrinkTime;
            transform.localScale = new Vector3(_originalScale.x * _shrinkXCurve.Evaluate(t), _originalScale.y * _shrinkYCurve.Evaluate(t), _originalScale.z * _shrinkZCurve.Evaluate(t));
        }
        else
        {
            // Deactivates rather than destroys, so the object stays in the scene.
            gameObject.SetActive(false);
        }
    }
}
