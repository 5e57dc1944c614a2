/*
 * Runs coroutines from static code on a host object that is created on first use and created again
 * if it has been destroyed.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    class CoroutineHost : MonoBehaviour
    {
    }

    static CoroutineHost _host;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_host == null)
            _host = new GameObject("Coroutine Host").AddComponent<CoroutineHost>();
        return _host.StartCoroutine(routine);
    }
}
