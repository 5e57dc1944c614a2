/*
 * Makes a lamp flicker when something collides with it. Awake caches the light's intensity and
 * emission colour, and each hit runs a coroutine that toggles both off and back before restoring
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HangingLamp : MonoBehaviour
{
    public Light light;
    public MeshRenderer lightRenderer;

    float _defaultIntensity;
    Color _emissionColour;
    Coroutine _flickerRoutine;

    void Awake()
    {
        _defaultIntensity = light.intensity;
        _emissionColour = lightRenderer.material.GetColor("_EmissionColor");
    }
    void OnCollisionEnter(Collision other)
    {
        // A new hit cancels any running flicker so only one routine drives the light.
        if (_flickerRoutine != null)
        {
            StopCoroutine(_flickerRoutine);
            _flickerRoutine = null;
        }
        // Int Range excludes its upper bound, so there are 3 to 7 toggles, each lasting 0.01 to
        // 0.15 seconds.
        _flickerRoutine = StartCoroutine(FlickerRoutine(5 + UnityEngine.Random.Range(-2, 3), UnityEngine.Random.Range(.01f, .15f)));
        print("Lamp Collision: " + other.gameObject.name);
    }

    IEnumerator FlickerRoutine(int flickerAmount, float flickerSpeed)
    {
        int flickerCount = 0;
        // Starts true so the first toggle switches the lamp off.
        bool flicker = true;
        while (flickerCount < flickerAmount)
        {
            flickerCount++;
            flicker = !flicker;
            light.intensity = (flicker ? _defaultIntensity : 0);
            lightRenderer.material.SetVector("_EmissionColor", (flicker ? _emissionColour : Color.black));
            yield return new WaitForSeconds(flickerSpeed);
        }
        light.intensity = _defaultIntensity;
        lightRenderer.material.SetVector("_EmissionColor", _emissionColour);
    }
}
