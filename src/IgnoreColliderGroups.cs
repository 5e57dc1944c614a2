/*
 * Sets collision ignoring between two groups of objects by pairing every collider under each
 * group-one object with every collider under each group-two object. The instance methods use the
 * serialized groups and the setToIgnore flag, and can run on Awake or Start. Static overloads do
 * the same for arrays or single objects passed in by the caller, and the Unignore methods always
 * turn collisions back on.
 */
using UnityEngine;

public class IgnoreColliderGroups : MonoBehaviour
{
    public GameObject[] colliderGroup1;
    public GameObject[] colliderGroup2;
    
    public bool ignoreOnStart = true;
    public bool ignoreOnAwake;

    /// <summary>
    /// True ignores collisions and false restores them, for the instance IgnoreColliders overloads.
    /// </summary>
    public bool setToIgnore = true;

    void Awake()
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

    public void IgnoreColliders()
    {
        // Example: a group-one object with 2 colliders and a group-two list of 3 objects with 1
        // collider each gives 2 × 3 = 6 IgnoreCollision calls.
        foreach (GameObject object1 in colliderGroup1)
        {
            Collider[] colliderArray1 = object1.GetComponentsInChildren<Collider>();

            foreach (GameObject object2 in colliderGroup2)
            {
                Collider[] colliderArray2 = object2.GetComponentsInChildren<Collider>();

                foreach (Collider col in colliderArray1)
                {
                    foreach (Collider col2 in colliderArray2)
                    {
                        // true ignores, false unignores
                        Physics.IgnoreCollision(col, col2, setToIgnore);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs this object's own child colliders with the given list, using setToIgnore.
    /// </summary>
    public void IgnoreColliders(Collider[] collidersToIgnore)
    {
        Collider[] colliderArray1 = GetComponentsInChildren<Collider>();

        foreach (Collider col in colliderArray1)
        {
            foreach (Collider col2 in collidersToIgnore)
            {
                Physics.IgnoreCollision(col, col2, setToIgnore);
            }
        }
    }

    /// <summary>
    /// Static, so any caller can apply or clear ignoring without having this component.
    /// </summary>
    public static void IgnoreColliders(Collider[] group1, Collider[] group2, bool ignore)
    {
        foreach (Collider col in group1)
        {
            foreach (Collider col2 in group2)
            {
                Physics.IgnoreCollision(col, col2, ignore);
            }
        }
    }
    public static void IgnoreColliders(GameObject group1, GameObject group2, bool ignore)
    {
        Collider[] group1Array = group1.GetComponentsInChildren<Collider>();
        Collider[] group2Array = group2.GetComponentsInChildren<Collider>();

        foreach (Collider col in group1Array)
        {
            foreach (Collider col2 in group2Array)
            {
                Physics.IgnoreCollision(col, col2, ignore);
            }
        }
    }

    /// <summary>
    /// Always restores collisions whatever setToIgnore is set to.
    /// </summary>
    public void UnignoreColliders()
    {
        foreach (GameObject object1 in colliderGroup1)
        {
            Collider[] colliderArray1 = object1.GetComponentsInChildren<Collider>();

            foreach (GameObject object2 in colliderGroup2)
            {
                Collider[] colliderArray2 = object2.GetComponentsInChildren<Collider>();

                foreach (Collider col in colliderArray1)
                {
                    foreach (Collider col2 in colliderArray2)
                    {
                        // true ignores, false unignores
                        Physics.IgnoreCollision(col, col2, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes the list overload by restoring collisions between this object's children and the
    /// given colliders.
    /// </summary>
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
