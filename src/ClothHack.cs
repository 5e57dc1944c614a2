/*
 * Pins part of a Cloth at start by setting per-vertex max distance: vertices 0, 1, 4 and 5 get
 * zero, so they stay at their skinned position, and every other vertex may drift up to 0.8.
 */
using UnityEngine;

public class ClothHack : MonoBehaviour
{
    void Start()
    {
        var coefficients = GetComponent<Cloth>().coefficients;

        for (int i = 0; i < coefficients.Length; i++)
        {
            if (i == 0)
            {
                coefficients[i].maxDistance = 0;
            }
            //zero stuff works
            else if (i == 1)
            {
                coefficients[i].maxDistance = 0;
            }
            else if (i == 4)
            {
                coefficients[i].maxDistance = 0;
            }
            else if (i == 5)
            {
                coefficients[i].maxDistance = 0;
            }
            else
            {
                coefficients[i].maxDistance = 0.8f;
            }
        }
        // Edits to the fetched array reach the cloth only through this assignment back.
        GetComponent<Cloth>().coefficients = coefficients;
    }
}
