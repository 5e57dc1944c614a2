/*
 * Waits for a short delay and then quits the application.
 */
using UnityEngine;
public class QuitScreen : MonoBehaviour
{
    [SerializeField]
    private float _delay = 2f;
    void Start()
    { }

    void Update()
    {
        if (_delay > 0f)
        {
            // Each frame counts at most 0.0334 s, so a 0.1 s hitch uses only 0.0334 s of the 2 s
            // delay.
            _delay -= Mathf.Clamp(Time.deltaTime, 0, 0.0334f);
        }
        else
        {
            Application.Quit();
        }
    }
}
