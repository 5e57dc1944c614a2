/*
 * Turns collisions off or on between every collider under this object and every collider under a
 * chosen parent. The set can be applied on Awake, Start or every Update. Overloads accept an
 * explicit collider list instead, and the children found by the parameterless call are kept so
 * that unignoring reverts the same set.
 */
using UnityEngine;

public class IgnoreCollider : MonoBehaviour
{
    public GameObject colliderParentToIgnore;
    
    public bool ignoreOnStart = true;
    public bool ignoreOnAwake;
    /// <summary>
    /// Re-queries the children every frame, so colliders added later are included too.
    /// </summary>
    public bool ignoreOnUpdate;

    public bool ignoreCollidersOn = true;

    /// <summary>
    /// Filled by the parameterless IgnoreColliders and reused by UnignoreColliders, so the same
    /// colliders get restored even if children change later.
    /// </summary>
    Collider[] ignoredColliders;

    private void Awake()
    {
        if (ignoreOnAwake)
        {
            IgnoreColliders();
        }
    }
    void Start()
    {
        if (ignoreOnStart)
        {
            IgnoreColliders();
        }
    }
    private void Update()
    {
        if (ignoreOnUpdate)
        {
            IgnoreColliders();
        }
    }

    public void IgnoreColliders()
    {
        // With no target the call does nothing and ignoredColliders keeps its earlier value.
        if (colliderParentToIgnore == null) { return; }
        ignoredColliders = GetComponentsInChildren<Collider>();
        Collider[] colliderArray2 = colliderParentToIgnore.GetComponentsInChildren<Collider>();

        foreach (Collider col in ignoredColliders)
        {
            foreach (Collider col2 in colliderArray2)
            {
                // With ignoreCollidersOn false this call re-enables collisions between the pairs
                // instead.
                Physics.IgnoreCollision(col, col2, ignoreCollidersOn);
            }
        }
    }
    /// <summary>
    /// Always ignores, whatever ignoreCollidersOn says, and does not update ignoredColliders.
    /// </summary>
    public void IgnoreColliders(Collider[] collidersToIgnore)
    {
        Collider[] colliderArray1 = GetComponentsInChildren<Collider>();

        foreach (Collider col in colliderArray1)
        {
            foreach (Collider col2 in collidersToIgnore)
            {
                Physics.IgnoreCollision(col, col2, true);
            }
        }
    }

    public void UnignoreColliders()
    {
        Collider[] colliderArray1;
        if (ignoredColliders != null)
        {
            colliderArray1 = ignoredColliders;
        }
        else
        {
            colliderArray1 = GetComponentsInChildren<Collider>();
        }

        // This step reads colliderParentToIgnore directly, so it must be assigned before calling.
        Collider[] colliderArray2 = colliderParentToIgnore.GetComponentsInChildren<Collider>();

        foreach (Collider col in colliderArray1)
        {
            foreach (Collider col2 in colliderArray2)
            {
                // true ignores, false unignores
                Physics.IgnoreCollision(col, col2, false);
            }
        }
    }

    public void UnignoreColliders(Collider[] collidersToUnignore)
    {
        Collider[] colliderArray1 = GetComponentsInChildren<Collider>();

        foreach (Collider col in colliderArray1)
        {
            foreach (Collider col2 in collidersToUnignore)
            {
                // true ignores, false unignores
                Physics.IgnoreCollision(col, col2, false);
            }
        }
    }
}
