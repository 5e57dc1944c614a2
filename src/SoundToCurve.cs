/*
 * Drives the AudioSource volume and pitch along two curves over _time seconds, then disables
 * itself and leaves the last values in place.
 */
using UnityEngine;

public class SoundToCurve : MonoBehaviour
{
    [SerializeField] private AnimationCurve _volumeCurve;
    [SerializeField] private AnimationCurve _pitchCurve;
    [SerializeField] private float _time = 2f;
    
    private float _counter;
    private AudioSource _audioSource;
    
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (_counter < _time)
        {
            // The counter advances before each evaluation, so the final update reaches progress 1
            // through the clamp.
            _counter += Time.deltaTime;
            var progress = Mathf.Clamp01(_counter / _time);
            _audioSource.volume = _volumeCurve.Evaluate(progress);
            _audioSource.pitch = _pitchCurve.Evaluate(progress);
        }
        else
            enabled = false;
    }
}
