/*
 * Makes the first child collider ignore collisions with every collider overlapping a box around
 * this object. Awake tests once, and FixedUpdate repeats the test each physics step until
 * ignoreTime runs out. The box uses the child BoxCollider's size if one exists, otherwise the
 * transform's scale, and is enlarged by ignoreSize.
 */
using UnityEngine;

public class IgnoreOverlappingColliders : MonoBehaviour
{
    private Collider thisCollider;
    private BoxCollider thisBoxCollider;
    public float ignoreTime = 0.25f;
    public float ignoreSize = 1.08f;

    private void Awake()
    {
        thisCollider = GetComponentInChildren<Collider>();
        thisBoxCollider = GetComponentInChildren<BoxCollider>();
        IgnoreOverlaps();
    }

    private void FixedUpdate()
    {
        if (ignoreTime > 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the default 0.25 lasts
            // about 25 steps at a 0.01 step.
            ignoreTime -= Time.deltaTime;

            IgnoreOverlaps();
        }
    }

    private void IgnoreOverlaps()
    {
        if (thisBoxCollider == null)
        {
            Collider[] overlaps = Physics.OverlapBox(transform.position, transform.lossyScale * (ignoreSize * 0.5f), transform.rotation);
            
            foreach (var col in overlaps)
            {
                Physics.IgnoreCollision(thisCollider, col, true);
            }
        }
        else
        {
            // Half extents: a box size of (2,1,1) at unit scale with ignoreSize 1.08 gives (1.08,
            // 0.54, 0.54).
            Collider[] overlaps = Physics.OverlapBox(transform.position, Vector3.Scale(thisBoxCollider.size, transform.lossyScale) * (ignoreSize * 0.5f), transform.rotation);
 
            foreach (var col in overlaps)
            {
                Physics.IgnoreCollision(thisCollider, col, true);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0f, 0f, 1f, 0.2f);
        Gizmos.matrix = transform.localToWorldMatrix;

        thisBoxCollider = GetComponentInChildren<BoxCollider>();
        if (thisBoxCollider == null)
        {
            Gizmos.DrawCube(Vector3.zero, Vector3.one * ignoreSize);
        }
        else
        {
            Gizmos.DrawCube(Vector3.zero, thisBoxCollider.size * ignoreSize);
        }
    }
}
