/*
 * Counts time down each frame and destroys the GameObject once it reaches zero.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    [SerializeField] private float time = 2f;

    private void Update()
    {
        time -= Time.deltaTime;

        if (time <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
