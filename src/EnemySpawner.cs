/*
 * Spawns enemy waves from registered elevator spawn points whenever fewer than four enemies
 * remain, and spawns bonus or neutral waves from a given floor's elevator. Update gates waves with
 * _spawnDelay. Each spawning coroutine sets it to 3 s before its first yield, so only one wave
 * starts per gap. The wave number decides the group size and whether one enemy in the group is
 * ranged or tough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : SingletonBehaviour<EnemySpawner>
{
    int _enemyCount;
    [SerializeField]
    Vector2 _enemyCountRange;
    [SerializeField]
    Vector2 _waveRange;
    [SerializeField]
    CharacterMovementState _exitElevatorState;
    int _currentWave;
    int _wavesPastPromotion = 0;

    public GameObject[] enemyPrefab;
    public GameObject[] enemyRangedPrefab;
    public GameObject[] enemyToughGuyPrefab;
    public GameObject[] neutralPrefabs;

    Elevator[] elevators;

    List<EnemySpawnPoint> spawnPoints = new List<EnemySpawnPoint>();

	// Use this for initialization
	void Start ()
    {		
	}

    public void RegisterSpawnPoint(EnemySpawnPoint spawnPoint)
    {
        spawnPoints.Add(spawnPoint);
    }

    float _spawnDelay = 1;

	// Update is called once per frame
	void Update ()
    {
        // A near-zero time scale keeps the delay pinned at 1 s, so spawning resumes one second
        // after normal speed returns.
        if (Time.timeScale < 0.2f)
        {
            _spawnDelay = 1;
        }

        if (_spawnDelay > 0)
        {
            _spawnDelay -= Time.deltaTime;
            return;
        }

        if (SingletonBehaviour<UnitManager>.Instance.noOfEnemies < 4)
        {
            if (!SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.IsBusyWorking())
            {
                // Counts consecutive checks while the promotion door is open. From the eighth one
                // on, waves stop and the check repeats every second until the door is no longer
                // active.
                if (SingletonBehaviour<Experience>.Instance.IsPromotionDoorActive)
                {
                    _wavesPastPromotion++;
                }
                else
                {
                    _wavesPastPromotion = 0;
                }

                if (_wavesPastPromotion < 8)
                {
                    StartCoroutine(SpawnMoreEnemies());
                }
                else
                {
                    _spawnDelay = 1f;
                }
            }
            else
            {
                _spawnDelay = 1.5f;
            }
        }
    }

    public void SpawnBonusWave(FloorHolder floor, int count = 5)
    {
        StartCoroutine(SpawnBonusEnemies(enemyPrefab[0], floor, count));
    }

    public void SpawnNeutralWave(FloorHolder floor, int count = 3)
    {
        StartCoroutine(SpawnBonusEnemies(neutralPrefabs[0], floor, count));
    }

    IEnumerator SpawnBonusEnemies(GameObject enemyPrefab, FloorHolder floor, int count)
    {
        floor.Elevator.CloseDoorsImmediate();

        // Closes the elevator and holds off other elevator openings and normal waves while the
        // bonus enemies arrive.
        SingletonBehaviour<ElevatorController>.Instance.DelayOpenElevatorUntil(Time.time + 4f);

        _spawnDelay = 3f;

        yield return new WaitForSeconds(1f);

        // Open time grows with count; for example, 5 enemies give 4 s. Enemies appear 0.5 s apart
        // just inside and below the elevator and play the exit state.
        floor.Elevator.OpenDoorsForDuration(count / 2f + 1.5f, false);

        int j = 0;
        while (j < count)
        {
            Instantiate(enemyPrefab, floor.Elevator.transform.position.WithZ(2.75f) - Vector3.up * 1.5f, transform.rotation).GetComponent<CharacterMovement>().PlayMovementState(_exitElevatorState, false, -1);
            yield return new WaitForSeconds(0.5f);
            j++;
        }

    }

    IEnumerator SpawnMoreEnemies()
    {
        _currentWave++;

        _spawnDelay = 3f;

        yield return new WaitForSeconds(0.5f);

        // Waves 1 to 5 get 3 enemies. Later waves get a random count, and the integer Random.Range
        // excludes its upper bound, so a range of (3, 6) gives 3 to 5.
        _enemyCount = _currentWave < 6 ? 3 : Random.Range(Mathf.RoundToInt(_enemyCountRange.x), Mathf.RoundToInt(_enemyCountRange.y));

        List<EnemySpawnPoint> availableSpawnPoints = GetAvailableSpawnPoints();

        for (int i = 0; i < availableSpawnPoints.Count; i++)
        {
            availableSpawnPoints[i].Elevator.OpenDoorsForDuration(2.5f, false);
        }

        yield return new WaitForSeconds(0.5f);

        int randomSpawnPoint = Random.Range(0, availableSpawnPoints.Count);

        // An index of -2 means no such enemy, because spawn indices start at 0. A ranged enemy
        // appears from wave 26 on, or after wave 8 when wave%3 is 1 (waves 10, 13, 16), or on odd
        // waves from 15. If both indices land on the same value, the tough one moves by one, so
        // two -2 values become -2 and -1 and neither matches any enemy.
        int _rangedIndex = _currentWave > 25 || (_currentWave > 8 && _currentWave % 3 == 1) || (_currentWave > 13 && _currentWave % 2 == 1) ? Random.Range(0, _enemyCount) : -2;
        int _bigGuyIndex = _currentWave > 34 || (_currentWave > 16 && _currentWave % 3 == 0) || (_currentWave > 23 && _currentWave % 2 == 1) ? Random.Range(0, _enemyCount) : -2;
        if (_bigGuyIndex == _rangedIndex)
        {
            if (_bigGuyIndex > 0)
            {
                _bigGuyIndex--;
            }
            else
            {
                _bigGuyIndex++;
            }
        }

        int index = 0;

        // Enemies are handed out round-robin from a random starting point, one per available point
        // per round, with 1.6 s between rounds. For example, 5 enemies over 2 points spawn as 2,
        // 2, then 1. With no available points, nothing spawns.
        while (_enemyCount > 0 && availableSpawnPoints.Count > 0)
        {
            for (int i = 0; i < availableSpawnPoints.Count; i++)
            {
                if (_enemyCount > 0)
                {
                    Instantiate(index == _rangedIndex ? enemyRangedPrefab[0] : (index == _bigGuyIndex ? enemyToughGuyPrefab[0] : enemyPrefab[0]), availableSpawnPoints[randomSpawnPoint % availableSpawnPoints.Count].transform.position.WithZ(0), transform.rotation);
                    randomSpawnPoint++;
                    index++;
                    _enemyCount--;
                }
            }

            yield return new WaitForSeconds(1.6f);
        }

        yield return null;
    }

    List<EnemySpawnPoint> GetAvailableSpawnPoints()
    {
        List<EnemySpawnPoint> availableSpawnPoints = new List<EnemySpawnPoint>();

        Vector3 heroPos = SingletonBehaviour<UnitManager>.Instance.GetHeroCenter();

        foreach (var point in spawnPoints)
        {
            // A point qualifies if its elevator is not a level exit, it lies within 6.5 units of
            // the camera vertically, and it is more than 6 units across or more than 2 units up or
            // down from the hero.
            if (!point.Elevator.IsLevelExit && point.transform.position.y > Camera.main.transform.position.y - 6.5f && point.transform.position.y < Camera.main.transform.position.y + 6.5f)
            {
                Vector3 diff = heroPos - point.transform.position;
                if (Mathf.Abs(diff.x) > 6 || Mathf.Abs(diff.y) > 2)
                {
                    availableSpawnPoints.Add(point);
                }
            }
        }

        return availableSpawnPoints;
    }

}
