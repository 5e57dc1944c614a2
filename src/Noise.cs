/*
 * Perlin noise along a single row, remapped from about 0..1 to -1..1.
 */
using UnityEngine;

public static class Noise
{
    public static float GetPerlin(float t)
    {
        return Mathf.PerlinNoise(t, 0f) * 2f - 1f;
    }
}
