/*
 * Asset for one floor type: floor prefabs, worker enemies, elevator and ladder flags, music clips
 * and colour profile.
 */
using UnityEngine;

public class FloorInfo : ScriptableObject
{
	public FloorHolder[] floorPrefabs;
	public GameObject[] workingEnemyPrefabs;

	public bool alwaysUseElevator;
	public bool hideLadders;

	[Space]
	public AudioClip musicClip;
    public AudioClip musicMenuClip;

    public AudioClip musicStingClip;

	public float musicTransitionduration;

	public ColorsProfile colorProfile;
}
