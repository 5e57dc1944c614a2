/*
 * Decides each frame whether the elevator going up may open, based on where the hero is and how
 * many enemies remain. It resolves the hero's current floor and the highest floor before an
 * elevator. After a 1.5 s grace period, and while the game is unpaused and the hero alive, it
 * counts non-hero units on both floors. It spawns a bonus wave when the current floor has just
 * been cleared and closes a promotion door that cannot be reached. It also tracks at most one open
 * elevator, closing it or forgetting it as conditions change. DelayOpenElevatorUntil holds the
 * opening back until a given Time.time.
 */
using UnityEngine;

public class ElevatorController : SingletonBehaviour<ElevatorController>
{
	private Unit _hero;
	private FloorHolder _currentFloor;
	private FloorHolder _highestFloorBeforeElevator;

	private Elevator _currentlyOpenElevator;
	private float _delayOpenElevatorUntil;

	private int _lastEnemiesOnFloor;

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (_hero == null)
		{
			// Tries again each frame until UnitManager returns a hero; floor tracking starts on a
			// later frame.
			_hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
		}
		else
		{
			_currentFloor = SingletonBehaviour<LevelGenerator>.Instance.GetFloor(_hero.Position.y);
			if (_currentFloor != null)
			{
				// If the highest elevator is on a floor above the hero's, that floor counts as
				// current: a hero on floor 3 with the highest elevator on floor 5 is treated as
				// being on floor 5.
				if (Elevator.HighestElevator != null && Elevator.HighestElevator.FloorHolder.FloorNumber > _currentFloor.FloorNumber)
				{
					_currentFloor = Elevator.HighestElevator.FloorHolder;
				}

				// Looked up from the hero's own Floor value, not from the adjusted _currentFloor.
				_highestFloorBeforeElevator = SingletonBehaviour<LevelGenerator>.Instance.GetHighestFloorBeforeElevator(_hero.Floor);
			}
		}

		if (_hero != null && _hero.Health.IsAlive && _currentFloor != null && _highestFloorBeforeElevator != null && Time.timeSinceLevelLoad > 1.5f)
		{
			if (SingletonBehaviour<TimeManager>.Instance.IsPaused == false)
			{
				
				// Floor index is floor(y / 4 + 0.1); the 0.1 absorbs small position errors, so y =
				// 7.98 gives 2.095, which is floor 2.
				int heroFloor = Mathf.FloorToInt(_currentFloor.transform.position.y / 4.0f + 0.1f);
				int elevatorFloor = Mathf.FloorToInt(_highestFloorBeforeElevator.transform.position.y / 4.0f + 0.1f);

				if(_highestFloorBeforeElevator != null)
				{
					if (SingletonBehaviour<Experience>.Instance.IsPromotionDoorActive)
					{
						// The door's gateway floor must match the hero's; otherwise the door
						// cannot be reached from here and is closed.
						FloorHolder promotionFloor = SingletonBehaviour<LevelGenerator>.Instance.GetHighestFloorBeforeElevator(SingletonBehaviour<Experience>.Instance.PromotionDoorFloor);
						if (_highestFloorBeforeElevator != promotionFloor)
						{
							Debug.LogError("Promotion door inaccessible from player position... down an elevator");
							SingletonBehaviour<Experience>.Instance.ClosePromotionDoor();
						}
					}
				}

				// The span in floors is the floor height divided by 4 and rounded, so a floor 8
				// units tall covers 2 floor indices.
				int currentEnemiesOnFloor = SingletonBehaviour<UnitManager>.Instance.NumberOfOthersOnFloor(heroFloor, Mathf.RoundToInt(_currentFloor.height / 4.0f), FactionType.Hero);
				int enemiesOnElevatorFloor = SingletonBehaviour<UnitManager>.Instance.NumberOfOthersOnFloor(elevatorFloor, Mathf.RoundToInt(_highestFloorBeforeElevator.height / 4.0f), FactionType.Hero);

				// Fires only on the frame the count drops from above zero to zero, because
				// _lastEnemiesOnFloor holds the previous frame's count. It also needs an elevator
				// on the current floor and more enemies from PassiveManager.
				if(currentEnemiesOnFloor == 0 && _lastEnemiesOnFloor > 0 && _currentFloor.Elevator != null && SingletonBehaviour<PassiveManager>.Instance.HasMoreEnemies())
				{
					SingletonBehaviour<EnemySpawner>.Instance.SpawnBonusWave(_currentFloor, 4);
				}
				_lastEnemiesOnFloor = currentEnemiesOnFloor;

				if (_currentlyOpenElevator != null)
				{

					// The hero's gateway floor has changed, so the tracked elevator no longer
					// belongs to it and is shut at once.
					if (_currentlyOpenElevator != _highestFloorBeforeElevator.Elevator)
					{
						Debug.LogError("Currently opened elevator was below player? ");
						Debug.LogError("Currently opened elevator   " + _currentlyOpenElevator.FloorHolder.name + " num : " + _currentlyOpenElevator.FloorHolder.FloorNumber + "  + _highestFloorBeforeElevator " + _highestFloorBeforeElevator.name + " num : " + _highestFloorBeforeElevator.FloorNumber);
						Debug.LogError("Currently opened  Yposition  " + _currentlyOpenElevator.transform.position.y + " highest Yposition  " + _highestFloorBeforeElevator.Elevator.transform.position.y );
						_currentlyOpenElevator.CloseDoorsImmediate();
						_currentlyOpenElevator = null;
					}
					else
					{
						// An active promotion door has priority over the elevator.
						if (SingletonBehaviour<Experience>.Instance.IsPromotionDoorActive)
						{
							_currentlyOpenElevator.CloseDoorsImmediate();
							_currentlyOpenElevator = null;
						}
						else if (_currentlyOpenElevator.IsClosing == false && _currentlyOpenElevator.IsClosed == true)
						{
							// Once the doors have fully closed, the elevator is forgotten so a
							// later one can open.
							_currentlyOpenElevator = null;
						}
					}
				}
				else if (_highestFloorBeforeElevator.Elevator != null && SingletonBehaviour<Experience>.Instance.IsPromotionDoorActive == false)
				{
					
					// Opens only if this floor has an elevator up, its delayed enemies are absent
					// or finished, the delay time has passed, and both floors have no enemies.
					if (_highestFloorBeforeElevator.HasElevatorUp)
					{
						if (_highestFloorBeforeElevator.Elevator.DelayedEnemies == null || _highestFloorBeforeElevator.Elevator.DelayedEnemies.HasFinished)
						{
							if (Time.time > _delayOpenElevatorUntil)
							{
								if (currentEnemiesOnFloor == 0 && enemiesOnElevatorFloor == 0)
								{
									_highestFloorBeforeElevator.Elevator.OpenElevatorUp();
									_currentlyOpenElevator = _highestFloorBeforeElevator.Elevator;
								}
							}
						}
					}
				}

				
				
			}
		}
	}

	/// <summary>
	/// Takes an absolute time compared with Time.time, not a duration.
	/// </summary>
	public void DelayOpenElevatorUntil(float time)
	{
		_delayOpenElevatorUntil = time;
	}
}
