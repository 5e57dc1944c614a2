/*
 * Waits _lifeTime seconds, then fades the sprite's alpha from its start value to zero over
 * _fadeTime; the object stays in the scene.
 */
using UnityEngine;

public class FadeAfterTime : MonoBehaviour
{
    [SerializeField] private float _lifeTime = 1;
    [SerializeField] private float _fadeTime = 0.4f;

    private float _fadeCounter;

    private float _originalAlpha;

    private SpriteRenderer _renderer;
    
    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _originalAlpha = _renderer.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        if (_lifeTime > 0)
        {
            _lifeTime -= Time.deltaTime;
        }
        else
        {
            _fadeCounter += Time.deltaTime;
            // Compares the previous frame's counter, so one last update runs after passing
            // _fadeTime; e.g. 0.38 → 0.42 with _fadeTime 0.4 still writes alpha, clamped to 0.
            if (_fadeCounter - Time.deltaTime < _fadeTime)
            {
                float normalisedTime = _fadeCounter / _fadeTime;
                _renderer.color = _renderer.color.WithAlpha(_originalAlpha * Mathf.Clamp01(1 - normalisedTime));
            }
        }
        
    }
}
