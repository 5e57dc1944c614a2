/*
 * Caches the Animator on the same GameObject when the component starts.
 */
using UnityEngine;

public class DestroyOnAnimationComplete : MonoBehaviour
{
    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
    }
}
