/*
 * Spawns waves of enemy prefabs at fixed points once the hero reaches this object's floor. Each
 * wave is picked by the normalized health of a watched Health. Update first polls for the hero,
 * then counts down _delay and picks a wave through CalculateNextWave. It then spawns one enemy
 * every _spawnRate seconds until the wave is full and sets the next delay. Spawning ends when the
 * watched Health is dead and no wave matches, which disables the component and makes HasFinished
 * true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyWaveData
{
	public string name = "Wave1";
	public float delay;
	public int count = 4;
	public CharacterMovement[] enemyPrefabs;
	/// <summary>
	/// A wave is available while normalized health lies in this range, both ends included; the
	/// defaults cover 0.5 to 1.
	/// </summary>
	public float whileNormalizedHealthAbove = 0.5f;
	public float whileNormalizedHealthBelow = 1;
}

public class SpawnWavesOfEnemies : MonoBehaviour
{
	public bool HasFinished => !enabled || (_currentWave == null && _delay <= 0);

	[SerializeField]
	private Health _untilDead;

	[SerializeField]
	private float _delay = 1;
	[SerializeField]
	private Elevator _spawnOutElevator;

	[SerializeField]
	private EnemyWaveData[] _enemyWaves;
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
	private int _waveCount;

	private EnemyWaveData _currentWave;

	private int _floor;

	private void Start()
	{
		// The 0.1 absorbs position error: y = 7.95 gives 8.05 / 4 = 2.01, which is floor 2.
		_floor = Mathf.FloorToInt((transform.position.y + 0.1f) / 4.0f);
	}

	private void Update()
	{
		if (!_isSpawning)
		{
			// Checks for the hero only every 0.2 s; once spawning starts it never goes back to
			// this check.
			_spawnCounter += Time.deltaTime;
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
			_delay -= Time.deltaTime;
			if (_delay <= 0)
			{
				// With the default _delay of 1, the first wave is chosen 1 s after the hero
				// arrives.
				CalculateNextWave();
				if (_currentWave != null)
				{
					_spawnCount = 0;
					_spawnCounter = 0;
					_waveCount++;

					if (_spawnOutElevator != null)
					{
						_spawnOutElevator.HoldDoorsOpen(false);
					}
				}
			}

			return;
		}
		if (_currentWave != null && _spawnCount < _currentWave.count)
		{
			_spawnCounter += Time.deltaTime;

			if (_spawnCounter >= _spawnRate)
			{
				_spawnCounter -= _spawnRate;

				// Prefabs and positions cycle by spawn count: 4 spawns over 2 prefabs and 3 points
				// use prefabs 0, 1, 0, 1 at points 0, 1, 2, 0.
				CharacterMovement movement = Instantiate(
					_currentWave.enemyPrefabs[_spawnCount % _currentWave.enemyPrefabs.Length],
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
					// The x velocity is flipped against the spawn point's side, so a start x of 2
					// at a point with x = 3 becomes -2, toward x = 0. Facing follows that sign.
					Vector3 speed = _startVelocity.WithX(_startVelocity.x * -Mathf.Sign(_spawnPositions[_spawnCount % _spawnPositions.Length].position.x));
					movement.ForceFacingDirection((int)Mathf.Sign(speed.x));
					movement.AddVelocityToAllBodies(speed);
				}

				_spawnCount++;
				if (_spawnCount >= _currentWave.count)
				{
					// A wave delay of 0 skips the countdown and falls through to the 0.5 s retry
					// below.
					_delay = _currentWave.delay;

					if (_spawnOutElevator != null)
					{
						_spawnOutElevator.CloseDoors(1.0f);
					}
					_currentWave = null;
				}
			}
		}
		else
		{
			// Keeps retrying while the target lives; once it is dead, _delay stays at or below 0,
			// so HasFinished turns true.
			if (_untilDead.IsAlive)
			{
				_delay = 0.5f;
			}
		}
	}

	private void CalculateNextWave()
	{
		List<EnemyWaveData> availableWaves = new List<EnemyWaveData>();
		for (int i = 0; i < _enemyWaves.Length; i++)
		{
			if (_untilDead.IsAlive)
			{
				if (_untilDead.NormalizedHealth >= _enemyWaves[i].whileNormalizedHealthAbove && _untilDead.NormalizedHealth <= _enemyWaves[i].whileNormalizedHealthBelow)
				{
					availableWaves.Add(_enemyWaves[i]);
				}
			}
		}

		if (availableWaves.Count > 0)
		{
			// Rotates through the matching waves by _waveCount, which is raised only after the
			// pick, so the first pick is index 0.
			_currentWave = availableWaves[_waveCount % availableWaves.Count];
		}
		else
		{
			if (_untilDead.IsAlive == false)
			{
				// Disabling stops Update and makes HasFinished true.
				enabled = false;
			}
			else
			{
				// The target is alive but no wave matches its health, so it checks again in 1 s.
				_delay = 1.0f;
			}
		}
	}
}
