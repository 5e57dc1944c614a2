/*
 * Holds the health and experience granted for a skipped enemy.
 */
using UnityEngine;

public class SkippedEnemy : MonoBehaviour {

    public float healthGained;
    public int xpGained;

}
