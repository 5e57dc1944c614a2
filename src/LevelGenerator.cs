/*
 * Stacks floor prefabs upward from a start height. Each elevator floor is linked to the next floor
 * built, and pathfinding is rescanned after each batch. When ConsiderAlteringLevel was called and
 * the hero has reached a higher floor, Update builds further ahead and destroys floors far below.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class LevelGenerator : SingletonBehaviour<LevelGenerator>
{
	[SerializeField]
	private FloorInfo[] _floorInfo;

	[SerializeField]
	private float _startY = -24.0f;
	[SerializeField]
	private float _endY = 25f;

	private Unit _hero;

	private List<FloorHolder> _floors = new List<FloorHolder>();
	private float _currentBuildingY;

	private bool _considerAlteringTheLevel;

	private int _currentGeneratedFromFloor = -24;

	/// <summary>
	/// Starts at a random value and rises by one for each floor built.
	/// </summary>
	private int _randomIndex = -1;

	/// <summary>
	/// Index into _floors of a floor whose up elevator waits for the next floor, or -1 if none is
	/// waiting.
	/// </summary>
	private int _elevatorRequiredFloorNumber = -1;
	
	private void Start()
	{
		_currentBuildingY = _startY;
		_randomIndex = Random.Range(0, _floorInfo.Length);
		_elevatorRequiredFloorNumber = -1;

		float endY = _startY + 32;
		GenerateBuildingUntil(endY);

		_currentGeneratedFromFloor = Mathf.FloorToInt(_startY / 4.0f);
	}

	private void GenerateBuildingUntil(float endY)
	{
		while (_currentBuildingY < endY)
		{
			// The nth floor uses the nth FloorInfo. Floors past the last entry reuse the last one.
			int floorIndex = Mathf.Min(_floors.Count, _floorInfo.Length - 1);

			CreateNormalFloor(ref _currentBuildingY, _floorInfo[floorIndex], _floorInfo[floorIndex].alwaysUseElevator, _randomIndex, _floors.Count, ref _elevatorRequiredFloorNumber);
			_randomIndex++;
		}

		AstarPath.active.Scan();
	}



	private void CreateNormalFloor(ref float y, FloorInfo info, bool useElevator, int randomIndex, int floorIndexNumber, ref int elevatorRequiredFloorIndexNumber)
	{
		FloorHolder floor = Instantiate(info.floorPrefabs[randomIndex % info.floorPrefabs.Length], new Vector3(0, y, 0), Quaternion.identity, transform);
		floor.SetFloorInfo(info);
		y+= floor.height;

		if (elevatorRequiredFloorIndexNumber >= 0)
		{
			Debug.Log(" activating the elevator at " + elevatorRequiredFloorIndexNumber + " for this upper floor " + floorIndexNumber +"  " + floor.name);
			// Linking happens only once the upper neighbour exists. After that the pending index
			// is cleared.
			_floors[elevatorRequiredFloorIndexNumber].Elevator.SetFloorUpElevator(floor.Elevator);
			_floors[elevatorRequiredFloorIndexNumber].SetElevatorUp();
			elevatorRequiredFloorIndexNumber = -1;
		}

		if (info.hideLadders)
		{
			floor.HideLadders();
		}

		if (useElevator)
		{
			elevatorRequiredFloorIndexNumber = floorIndexNumber;
			Debug.Log(" there is an elevator required at " + elevatorRequiredFloorIndexNumber + " from the floor " + floor.name);
		}

		floor.SpawnWorkers(randomIndex, info.workingEnemyPrefabs);

		_floors.Add(floor);
	}

	private void Update()
	{
		if (_hero == null)
		{
			_hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
		}
		else
		{
			if (_considerAlteringTheLevel)
			{
				int heroFloor = _hero.Floor;
				if (heroFloor > _currentGeneratedFromFloor)
				{
					_currentGeneratedFromFloor = heroFloor;

					// Builds up to 36 units above the base of the hero's floor. For a hero on
					// floor 3 this is min(_endY, 48), which is 25 by default.
					GenerateBuildingUntil(Mathf.Min(_endY, (_currentGeneratedFromFloor * 4) + 36.0f) );

					RemoveFloorsBelow(_hero.Position.y - 19);
				}

				_considerAlteringTheLevel = false;
			}
		}
	}

	public void RemoveFloorsBelow(float y)
	{
		for (int i = 0; i < _floors.Count; i++)
		{
			if (_floors[i] != null && _floors[i].transform.position.y < y)
			{
				Destroy(_floors[i].gameObject);
			}
		}
	}
	public FloorHolder GetFloor(int floorNumber)
	{
		for (int i = 0; i < _floors.Count; i++)
		{
			if (_floors[i] != null)
			{
				// Returns the first floor whose top, counted in floors, lies above floorNumber.
				// For example, y = 8 with height 8 gives 2 + 2 = 4, so it covers floor numbers up
				// to 3.
				if (Mathf.Round(_floors[i].transform.position.y / 4.0f) + Mathf.Round(_floors[i].height / 4.0f) > floorNumber)
				{
					return _floors[i];
				}
			}
		}

		return null;
	}

	public FloorHolder GetFloor(float y)
	{
		for (int i = 0; i < _floors.Count; i++)
		{
			if (_floors[i] != null)
			{
				if (_floors[i].transform.position.y < y &&_floors[i].transform.position.y + _floors[i].height > y)
				{
					return _floors[i];
				}
			}
		}

		return null;
	}

	public FloorHolder GetHighestFloorBeforeElevator(int heroFloor)
	{
		if (_floors == null || _floors.Count <= 0)
		{
			return null;
		}


		// The loop starts at index 1, so the first floor built is never returned from it. If no
		// floor matches, the topmost floor is returned.
		for (int i = 1; i < _floors.Count; i++)
		{
			if (_floors[i] != null)
			{
				if (_floors[i].HasElevatorUp && Mathf.FloorToInt(_floors[i].transform.position.y / 4.0f + 0.05f) + Mathf.Round(_floors[i].height / 4.0f) > heroFloor)
				{
					return _floors[i];
				}
			}
		}

		return _floors[_floors.Count-1];
	}

	public void ConsiderAlteringLevel()
	{
		_considerAlteringTheLevel = true;
	}
}
