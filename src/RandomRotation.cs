/*
 * Gives the object a random y spin and a tilt of ±30 degrees on z.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    private void Awake()
    {
        transform.localEulerAngles = new Vector3(0f, Random.value * 300f, -30f + Random.value*60f);
    }
}
