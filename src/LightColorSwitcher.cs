/*
 * Cycles a light and a bulb mesh through a colour list, moving one step each time a countdown
 * expires.
 */
using Q42.WaitForExtensions;
using UnityEngine;

public class LightColorSwitcher : MonoBehaviour
{
    private Light _light;
    [SerializeField] private Color[] _colours;
    [SerializeField] private float _switchDelay;
    private float _switchDelayLeft;
    private int _colorIndex;
    [SerializeField] private int _colourOffset;
    [SerializeField] private MeshRenderer _bulb;

    void Start()
    {
        _light = GetComponent<Light>();
        _colorIndex += _colourOffset;
    }

    void Update()
    {
        this._switchDelayLeft -= Time.deltaTime;
        // The countdown starts at zero and expires on the first frame, so an offset of 1 shows
        // index 2 first.
        if (_switchDelayLeft < 0)
        {
            _switchDelayLeft = _switchDelay;
            _colorIndex++;
            if (_colorIndex >= _colours.Length)
            {
                _colorIndex = 0;
            }
            _light.color = this._colours[_colorIndex];
            // Emission is 1.5 times the colour, which makes the bulb glow.
            _bulb.material.SetColor("_EmissionColor", _colours[_colorIndex] * 1.5f);
            _bulb.material.color = this._colours[_colorIndex];
        }
    }
}
