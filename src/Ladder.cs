/*
 * Finds rungs above or below a position, clamps rung indices, and extends the ladder upward by
 * cloning its pieces; lookups assume rungs are ordered bottom to top.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{

    [SerializeField]
    float height;
    [SerializeField]
    GameObject platform;
    [SerializeField]
    Transform[] sides;
    [SerializeField]
    Transform[] rungs;
    
    /// <summary>
    /// Index of the top rung, not a count.
    /// </summary>
    public int MaxRungs => rungs.Length-1;

    /// <summary>
    /// Up returns the first rung above position, down the last below it, scanning down to index 1;
    /// with no match, up gives the top rung and down gives rung 0.
    /// </summary>
    public Transform GetNextRungTransform(Vector3 position, int yDirection)
    {
        if (yDirection > 0)
        {
            for (int i = 0; i < rungs.Length; i++)
            {
                if (rungs[i].position.y > position.y)
                {
                    return rungs[i];
                }
            }
        }
        else
        {

            for (int i = rungs.Length-1; i > 0; i--)
            {
                if (rungs[i].position.y < position.y)
                {
                    return rungs[i];
                }
            }
        }

        if (yDirection > 0)
        {
            return rungs[rungs.Length-1];
        }
        return rungs[0];
    }

    /// <summary>
    /// Same search as GetNextRungTransform, returning the index.
    /// </summary>
    public int GetRungIndex(Vector3 position, int yDirection)
    {
        if (yDirection > 0)
        {
            for (int i = 0; i < rungs.Length; i++)
            {
                if (rungs[i].position.y > position.y)
                {
                    return i;
                }
            }
        }
        else
        {

            for (int i = rungs.Length-1; i > 0; i--)
            {
                if (rungs[i].position.y < position.y)
                {
                    return i;
                }
            }
        }

        if (yDirection > 0)
        {
            return rungs.Length-1;
        }
        return 0;
    }

    public Transform GetRung(int index)
    {
        // Out-of-range indices snap to the ends: -1 gives 0, 9 on a four-rung ladder gives 3.
        index = Mathf.Clamp(index, 0, rungs.Length - 1);
        return rungs[index];
    }

    public void DuplicateUpwards(int numTimes)
    {
        var sideList = new System.Collections.Generic.List<Transform>(sides);
        var rungsList = new System.Collections.Generic.List<Transform>(rungs);

        for (int i = 0; i < numTimes; i++)
        {
            // Copy set i rises (i+1)*height, so numTimes 2 adds sets at height and 2*height; loops
            // read the original arrays, replaced only afterwards.
            Vector3 posOffset = Vector3.up * (i + 1) * height;
            for (var j = 0; j < sides.Length; j++)
            {
                var inst = Instantiate(sides[j], transform);
                inst.position += posOffset;
                sideList.Add(inst);
            }
            for (var j = 0; j < rungs.Length; j++)
            {
                var inst = Instantiate(rungs[j], transform);
                inst.position += posOffset;
                rungsList.Add(inst);
            }

            // The platform moves once, by numTimes*height.
            if (i == numTimes - 1) platform.transform.position += posOffset;
        }

        sides = sideList.ToArray();
        rungs = rungsList.ToArray();
    }

}
