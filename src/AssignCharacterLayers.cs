/*
 * Moves every Rigidbody in the character onto a physics layer chosen by state. It uses the
 * faction's layer normally, the dodging layer during a timed dodge, and the fading layer once
 * FadeOutOfExistence is called. Fading is one-way: after it, StartDodging and StopDodging do
 * nothing and the dodge countdown is cleared.
 */
using UnityEngine;

public class AssignCharacterLayers : MonoBehaviour
{
    [SerializeField] int _heroLayer = 9;
    [SerializeField] int _enemyLayer = 10;
    [SerializeField] int _dodgingLayer = 11;
    [SerializeField] int _fadingLayer = 2;

    float _dodgeTime;
    bool _fading;

    void Start()
    {
        // StartDodging or FadeOutOfExistence may run before Start, and this check keeps Start from
        // overwriting the layer they set.
        if (_dodgeTime <= 0f && !_fading)
        {
            SetLayer(CharacterLayer());
        }
    }

    void Update()
    {
        if (_dodgeTime > 0f)
        {
            _dodgeTime -= Time.deltaTime;
            if (_dodgeTime <= 0f)
            {
                StopDodging();
            }
        }
    }

    public void StartDodging(float time)
    {
        if (!_fading)
        {
            _dodgeTime = time;
            SetLayer(_dodgingLayer);
        }
    }

    public void StopDodging()
    {
        if (!_fading)
        {
            _dodgeTime = 0f;
            SetLayer(CharacterLayer());
        }
    }

    public void FadeOutOfExistence()
    {
        _fading = true;
        _dodgeTime = 0f;
        SetLayer(_fadingLayer);
    }

    int CharacterLayer()
    {
        // Needs a Unit on the same object, and any faction other than Hero gets the enemy layer.
        return GetComponent<Unit>().Faction == FactionType.Hero ? _heroLayer : _enemyLayer;
    }

    void SetLayer(int layer)
    {
        foreach (Rigidbody bodyPart in GetComponentsInChildren<Rigidbody>())
        {
            bodyPart.gameObject.layer = layer;
        }
    }
}
