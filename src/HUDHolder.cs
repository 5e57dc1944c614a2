/*
 * After Hide is called, moves this transform down 90 units per second every frame.
 */
using UnityEngine;

public class HUDHolder : SingletonBehaviour<HUDHolder>
{
    private bool _hiding;

    public void Hide() {
        _hiding = true;
    }

    private void Update() {
        if (_hiding) {
            transform.position -= Vector3.up * 90 * Time.deltaTime;
        }
    }
}
