/*
 * Moves this object under another transform on Awake, on Start, or both, as the flags choose.
 */
using UnityEngine;

public class SetNewParent : MonoBehaviour
{
    [SerializeField] private bool _onStart = true;
    [SerializeField] private Transform _newParent;
    [SerializeField] private bool _onAwake;
    private void Awake()
    {
        if (_onAwake)
        {
            // If both flags are set, the object is reparented twice to the same parent. A null
            // parent moves it to the scene root.
            transform.parent = _newParent;
        }
    }
    void Start()
    {
        if (_onStart)
        {
            transform.parent = _newParent;
        }
        
    }
}
