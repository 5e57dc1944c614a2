/*
 * Draws a ring that grows and fades. Setup places the mask at height 4·floor + 1.5 and the ring at
 * pos, then stores the ring's colour, so it must run before the first Update. Each frame the ring
 * grows faster as it gets larger and loses alpha, and the object destroys itself once alpha
 * reaches zero.
 */
using UnityEngine;

public class MindAttackRing : MonoBehaviour
{
    [SerializeField] private Transform _maskTransform;
    [SerializeField] private Transform _ringTransform;
    [SerializeField] private SpriteRenderer _ring;
    private float _ringSize = .5f;
    [SerializeField] private float _growthSpeed = 4f;
    [SerializeField] private float _fadeSpeed = 1f;

    private Color _ringColor;

    public void Setup(Vector3 pos, int floor)
    {
        _maskTransform.position = Vector3.up * (4 * floor + 1.5f);
        _ringTransform.position = pos;
        _ring.size = new Vector2(10.24f, 10.24f);
        _ringTransform.localScale = Vector3.one * _ringSize / 10.24f;
        _ringColor = _ring.color;
    }

    private void Update()
    {
        // The rate is growthSpeed·(1 + 0.6·size): at size 0.5 and speed 4 that is 5.2 units per
        // second.
        _ringSize += Time.deltaTime * _growthSpeed * 1f + _ringSize * Time.deltaTime * _growthSpeed * .6f;
        // Below 10.24 the ring grows by scaling. Past that, the scale stays 1 and the sprite
        // widens while its height stays 10.24.
        if (_ringSize < 10.24f)
            _ringTransform.localScale = Vector3.one * _ringSize / 10.24f;
        else
        {
            _ringTransform.localScale = Vector3.one;
            _ring.size = new Vector2(_ringSize, 10.24f);
        }
        _ringColor.a -= _fadeSpeed * Time.deltaTime;
        if (_ringColor.a <= 0)
        {
            Destroy(gameObject);
            return;
        } 
        _ring.color = _ringColor;
    }
}
