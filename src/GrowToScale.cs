/*
 * After an optional countdown, moves the local scale toward a target at a steady rate.
 */
using Q42.WaitForExtensions;
using UnityEngine;


public class GrowToScale : MonoBehaviour
{
    [SerializeField] private Vector3 _growTarget = Vector3.one;

    [SerializeField] private float _growSpeed = 2f;

    [SerializeField] private float _delay;

    void Start()
    {
    }

    void Update()
    {
        if (_delay > 0)
        {
            // Frame time is capped at 0.033 s, so a hitch advances the countdown by at most that
            // much.
            _delay -= Mathf.Clamp(Time.deltaTime, 0, 0.033f);
        }
        else
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, this._growTarget, Mathf.Clamp(Time.deltaTime, 0, 0.033f) * _growSpeed);
        }
    }
}
