/*
 * Waits until the hero is alive on this object's floor, then waits a further delay while holding
 * back the child elevator, then spawns a set number of enemies one per interval. Prefabs and spawn
 * points are chosen in rotation. When the count is reached, the component disables itself and
 * closes the optional spawn-out elevator. If the player's difficulty is below the required level,
 * Start marks it finished straight away.
 */
using UnityEngine;

public class DelayedSpawnEnemies : MonoBehaviour
{


	public bool HasFinished => !enabled || (_delay <= 0 && _spawnCount >= _enemyCount);

	[SerializeField]
	private float _delay = 1;
	[SerializeField]
	private Elevator _spawnOutElevator;
	[SerializeField]
	private int _enemyCount = 4;
	[SerializeField]
	private CharacterMovement[] _enemyPrefabs;
	[SerializeField]
	private Transform[] _spawnPositions;

	[SerializeField]
	private float _spawnRate = 0.5f;
	[SerializeField]
	private CharacterMovementState _playStartState;
	[SerializeField]
	private Vector3 _startVelocity;

	private int _spawnCount;
	private bool _isSpawning;
	private float _spawnCounter;

	[SerializeField]
	private int _requireDifficulty = 0;

	private int _floor;
	private Elevator _elevator;

	private void Start()
	{
		// Each floor is 4 units tall, so y = 9.5 gives floor 2, which is compared with hero.Floor.
		_floor = Mathf.FloorToInt(transform.position.y / 4.0f);
		_elevator = GetComponentInChildren<Elevator>();
		if (SingletonBehaviour<PlayerPromotion>.Instance.difficultyLevel < _requireDifficulty)
		{
			_isSpawning = false;
			enabled = false;
			_delay = 0;
			_spawnCount = _enemyCount;
		}
	}

	private void Update()
	{
		if (!_isSpawning)
		{
			_elevator.DelayElevator();
			_spawnCounter += Time.deltaTime;
			// The hero is checked only every 0.2 seconds. Subtracting keeps the leftover time,
			// which then carries into the spawn interval timer.
			if (_spawnCounter >= 0.2f)
			{
				_spawnCounter -= 0.2f;
				Unit hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
				if (hero != null)
				{
					if (hero.Floor == _floor && hero.Health.IsAlive)
					{
						_isSpawning = true;
					}
				}
			}
			return;
		}
		if (_delay > 0)
		{
			_elevator.DelayElevator();
			_delay -= Time.deltaTime;
			if (_delay <= 0 && _spawnOutElevator != null)
			{
				_spawnOutElevator.HoldDoorsOpen(false);
			}
			return;
		}
		if (_spawnCount < _enemyCount)
		{
			_spawnCounter += Time.deltaTime;

			if (_spawnCounter >= _spawnRate)
			{
				_spawnCounter -= _spawnRate;

				CharacterMovement movement = Instantiate(
					_enemyPrefabs[_spawnCount % _enemyPrefabs.Length],
					_spawnPositions[_spawnCount % _spawnPositions.Length].position,
					Quaternion.identity,
					transform.parent
				);

				if (_playStartState != null)
				{
					movement.PlayMovementState(_playStartState);
				}

				if (_startVelocity.magnitude > 0.1f)
				{
					// Sets the x velocity opposite to the sign of the spawn point's x, so it
					// points toward x = 0. For example, a point at x = 3 with start x = 2 gives x
					// = -2.
					Vector3 speed = _startVelocity.WithX(_startVelocity.x * -Mathf.Sign(_spawnPositions[_spawnCount % _spawnPositions.Length].position.x));
					movement.ForceFacingDirection((int)Mathf.Sign(speed.x));
					movement.AddVelocityToAllBodies(speed);
				}

				_spawnCount++;
				if (_spawnCount >= _enemyCount)
				{
					enabled = false;
					if (_spawnOutElevator != null)
					{
						_spawnOutElevator.CloseDoors(0.5f);
					}
				}
			}
		}
	}
}
