/*
 * Flashes lightning. At randomized intervals it shows the next strike object in rotation, together
 * with the shared lighting object, for 0.066 seconds and then hides both.
 */
using UnityEngine;

public class StormSystem : MonoBehaviour
{
    [SerializeField] private GameObject[] _lighningStrikes;
    [SerializeField] private float _lightningFrequency = 2f;
    [SerializeField] private GameObject _lighningLighting;

    float _lightningCounter;
    int _lightningCount;
    float _lightningFlashCounter;

    // Start is called before the first frame update
    void Start()
    {
        // The random start delays the first strike to between frequency minus 1 and the frequency
        // itself; for example, 1 to 2 seconds for 2.
        _lightningCounter = Random.value;
        foreach (var item in _lighningStrikes)
            item.SetActive(false);
        _lighningLighting.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (_lightningFlashCounter > 0)
        {
            _lightningFlashCounter -= Time.deltaTime;
            if (_lightningFlashCounter <= 0)
            {
                // This is the same index as the strike that was shown, because _lightningCount
                // changes only when a new strike starts.
                _lighningStrikes[_lightningCount % _lighningStrikes.Length].gameObject.SetActive(false);
                _lighningLighting.SetActive(false);
            }
        }

        _lightningCounter += Time.deltaTime;
        
        if (_lightningCounter >= _lightningFrequency)
        {
            _lightningCount++;
            // Subtracting keeps any overshoot, so the next gap is 0.5 to 1.5 times the frequency,
            // or 1 to 3 seconds for 2.
            _lightningCounter -= _lightningFrequency * (0.5f + Random.value * 1f);
            // The count increments first, so the first strike shown is index 1 (modulo the array
            // length).
            _lighningStrikes[_lightningCount % _lighningStrikes.Length].gameObject.SetActive(true);
            _lighningLighting.SetActive(true);
            _lightningFlashCounter = 0.066f;
        }
    }
}
