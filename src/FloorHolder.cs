/*
 * Represents one floor segment of the level. Awake finds an Elevator among its children and links
 * the elevator back to this floor. Start derives the floor number from the y position, using
 * 4-unit floors. Other code sets its elevator-up flag and floor info, and calls it to swap ladders
 * for ceiling fills and to place worker prefabs.
 */
using Pathfinding;
using UnityEngine;

public class FloorHolder : MonoBehaviour
{
	public Elevator Elevator => _elevator;

	public int FloorNumber => _floorNumber;

	public bool CanSpawnPromotionPresents => _canSpawnPromotionPresents;

	public bool HasElevatorUp => _hasElevatorUp;

	public bool CanRevealPromotionDoor => _canRevealPromotionDoor;

	public FloorInfo FloorInfo => _floorInfo;

	/// <summary>
	/// Stays -1 until Start runs, so reading FloorNumber earlier returns -1.
	/// </summary>
	private int _floorNumber = -1;
	[SerializeField]
	private bool _canRevealPromotionDoor = true;
	[SerializeField]
	private bool _canSpawnPromotionPresents = true;
	public float height = 4.0f;

	[SerializeField]
	private GameObject _ladderCeilingFill;

	[SerializeField]
	private Transform[] _workerDummies;

	private Elevator _elevator;

	private bool _hasElevatorUp;

	private FloorInfo _floorInfo;

	private void Awake()
	{
		_elevator = GetComponentInChildren<Elevator>();
		if (_elevator != null)
		{
			_elevator.AssignFloorHolder(this);
		}
	}

	private void Start()
	{
		// For example, y = 12 gives 3.1, which is floor 3.
		_floorNumber = Mathf.FloorToInt((transform.position.y / 4.0f) + 0.1f);
	}

	public void HideLadders()
	{
		Ladder[] allLadders = GetComponentsInChildren<Ladder>();
		for (int i = 0; i < allLadders.Length; i++)
		{
			allLadders[i].gameObject.SetActive(false);
			// Each hidden ladder gets a ceiling fill 1.5 units above it at z = 0.5, parented to
			// this floor.
			Instantiate(_ladderCeilingFill, allLadders[i].transform.position.WithZ(0.5f) + (Vector3.up * 1.5f), Quaternion.identity, transform);
		}
	}

	public void SpawnWorkers(int startingIndex, GameObject[] workerPrefabs)
	{
		if (workerPrefabs.Length <= 0)
		{
			return;
		}
		for (int i = 0; i < _workerDummies.Length; i++)
		{
			if (_workerDummies[i] != null)
			{
				// Prefabs cycle from startingIndex: with 3 prefabs and a start of 2, the dummies
				// get prefabs 2, 0, 1, 2. A null dummy is skipped but still uses up its index.
				Instantiate(workerPrefabs[(startingIndex + i) % workerPrefabs.Length], _workerDummies[i].position, _workerDummies[i].rotation, transform);
			}
		}
	}

	public void SetElevatorUp()
	{
		_hasElevatorUp = true;
	}

	public void SetFloorInfo(FloorInfo floorInfo)
	{
		_floorInfo = floorInfo;
	}
}
