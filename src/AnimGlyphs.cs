/*
 * Bobs each child up and down on a sine wave around its start position, with each child shifted in
 * phase by _phase so the wave ripples along them. Amplitude starts at zero, so nothing moves until
 * SetAmplitude is called. Unscaled time keeps it moving at time scale zero.
 */
using UnityEngine;

public class AnimGlyphs : MonoBehaviour
{
    [SerializeField]
    private float _speed = 8f;

    [SerializeField]
    private float _phase = 0.6f;

    private float _amplitude;

    private Vector3[] _startPositions;

    private void Start()
    {
        // Update indexes children by the count captured here.
        _startPositions = new Vector3[transform.childCount];
        for (int i = 0; i < _startPositions.Length; i++)
        {
            _startPositions[i] = transform.GetChild(i).localPosition;
        }
    }

    private void Update()
    {
        for (int i = 0; i < _startPositions.Length; i++)
        {
            transform.GetChild(i).localPosition = _startPositions[i] + Vector3.up * (Mathf.Sin(Time.unscaledTime * _speed + i * _phase) * _amplitude);
        }
    }

    public void SetAmplitude(float amplitude)
    {
        _amplitude = amplitude;
    }
}
