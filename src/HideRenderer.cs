/*
 * Hides the attached renderer once on startup, leaving the object active.
 */
using Q42.WaitForExtensions;
using UnityEngine;

public class HideRenderer : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Renderer>().enabled = false;
    }
}
