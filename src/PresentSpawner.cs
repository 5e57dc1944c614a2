/*
 * Places bonus presents at registered spawn points. Update spawns one shortly after certain
 * promotion-door levels open, and callers can also request one on a given floor. SpawnPresent
 * picks a point far from the hero, then ChoosePresent draws a present type by weighted random
 * roll. The last point and the last present type are remembered so the next spawn avoids repeating
 * them where other choices exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresentSpawner : SingletonBehaviour<PresentSpawner>
{

    [SerializeField]
    BonusPresent _promotionPresentPrefab;
    [SerializeField]
    BonusPresent _purgePresentPrefab;
    [SerializeField]
    BonusPresent _swapPresentPrefab;
    [SerializeField]
    BonusPresent _healthPresentPrefab;
    [SerializeField]
    BonusPresent _ammoPresentPrefab;
    [SerializeField]
    BonusPresent _trapPresentPrefab;
    [SerializeField]
    BonusPresent _xpPresentPrefab;


    List<BonusPresentSpawnPoint> _presentSpawnPoints = new List<BonusPresentSpawnPoint>();
    float _spawnDelay = 0.5f;

    BonusPresent _lastPresentPrefab;
    int _lastPromotionToSpawnPresentOn = 0;
    int _spawnPresentCount;


	// Use this for initialization
	void Start ()
    {		
	}

    public void RegisterPresentSpawnPoint(BonusPresentSpawnPoint spawnPoint)
    {
        _presentSpawnPoints.Add(spawnPoint);
    }

    BonusPresentSpawnPoint _lastSpawnPoint;

	// Update is called once per frame
	void Update ()
    {
        if (_spawnDelay > 0)
        {
            _spawnDelay -= Time.deltaTime;
        }
        else
        {
            // A level qualifies if it is odd, or above 8 with level%3 equal to 1 (10, 13, 16);
            // level 4, for example, does not. The present waits until 1.5 s after the door opened.
            if (SingletonBehaviour<PlayerPromotion>.Instance.promotionDoorLevel > _lastPromotionToSpawnPresentOn)
            {
                if ((SingletonBehaviour<PlayerPromotion>.Instance.promotionDoorLevel % 2 == 1) || 
                    (SingletonBehaviour<PlayerPromotion>.Instance.promotionDoorLevel > 8 && SingletonBehaviour<PlayerPromotion>.Instance.promotionDoorLevel % 3 == 1))
                {
                    if (Time.time > SingletonBehaviour<Experience>.Instance.LastPromotionDoorOpenedTime + 1.5f)
                    {
                        // For a scrounger, the level is not marked done while the spawn count is
                        // even, so a second present follows 1 s later. Traced: count 0 is even, so
                        // the level stays open and the count becomes 1 after the spawn; on the
                        // next try the count is odd, so the level is marked.
                        if (!SingletonBehaviour<PassiveManager>.Instance.IsAScrounger() || (_spawnPresentCount % 2 == 1))
                        {
                            _lastPromotionToSpawnPresentOn = SingletonBehaviour<PlayerPromotion>.Instance.promotionDoorLevel;
                        }
                        else
                        {
                            _spawnDelay = 1;
                        }

                        SpawnPresent(null);
                    }
                }
            }
        }

        // Pressing P spawns a present at any time, regardless of the timers above.
        if (Input.GetKeyDown(KeyCode.P))
        {
            SpawnPresent(null);
        }

	}

    public void SpawnPresent(FloorHolder floor, bool forceHealth = false)
    {
        _spawnPresentCount++;
        // A null floor means every floor is searched, and the floor is then taken from the chosen
        // point. A null point comes back only when the level generator exists but is disabled.
        BonusPresentSpawnPoint spawnPoint = floor != null ? GetSpawnPointOnFloor(floor) : GetFurthestSpawnPoint();

        if (spawnPoint == null)
        {
            return;
        }

        if (floor == null)
        {
            floor = spawnPoint.FloorHolder;
        }

        _lastSpawnPoint = spawnPoint;
        BonusPresent prefab = forceHealth ? _healthPresentPrefab : ChoosePresent(floor);

        _lastPresentPrefab = prefab;

        if (prefab != null && spawnPoint != null)
        {
            // Each present gets a random tilt between -30 and 30 degrees and three-quarter scale.
            BonusPresent present = Instantiate(prefab, spawnPoint.transform.position.WithZ(0), Quaternion.Euler(0f, 0f, -30 + Random.value * 60f));
            present.SetFloor(floor);
            present.transform.localScale = Vector3.one * 0.75f;
        }
        else
        {
            Debug.Log("No present ?");
        }
    }

    /// <summary>
    /// Each candidate gets a weight and is picked with probability weight divided by the total. For
    /// example, with the hero seriously hurt, ammo missing and promotion left out: health 2 and
    /// ammo 1 give a total of 3, so health is picked about two-thirds of the time. A type that was
    /// just spawned is left out, except in the fallback.
    /// </summary>
    private BonusPresent ChoosePresent(FloorHolder floor)
    {
        Dictionary<BonusPresent, float> possiblePresents = new Dictionary<BonusPresent, float>();

        if (floor == null || floor.CanSpawnPromotionPresents)
        {
            if (_lastPresentPrefab != _promotionPresentPrefab)
            {
                possiblePresents.Add(_promotionPresentPrefab, 0.25f);
            }
        }

        if (_lastPresentPrefab != _healthPresentPrefab && SingletonBehaviour<UnitManager>.Instance.IsHeroSeriouslyHurt())
        {
            possiblePresents.Add(_healthPresentPrefab, 2f);
        }
        else if (_lastPresentPrefab != _healthPresentPrefab && SingletonBehaviour<UnitManager>.Instance.IsHeroHurt())
        {
            possiblePresents.Add(_healthPresentPrefab, 0.25f);
        }

        if (_lastPresentPrefab != _ammoPresentPrefab && SingletonBehaviour<UpgradeManager>.Instance.HasMissingAmmo())
        {
            possiblePresents.Add(_ammoPresentPrefab, 1f);
        }

        // With no candidate, floors that allow promotions offer trap (only if the floor has an
        // elevator), XP and promotion; other floors get health.
        if(possiblePresents.Count == 0)
        {
            if (floor == null || floor.CanSpawnPromotionPresents)
            {
                if (floor != null && floor.Elevator != null)
                {
                    possiblePresents.Add(_trapPresentPrefab, 1.5f);
                }
                possiblePresents.Add(_xpPresentPrefab, 0.75f);
                possiblePresents.Add(_promotionPresentPrefab, 0.25f);
            }
            else
            {
                possiblePresents.Add(_healthPresentPrefab, 2f);
            }
        }
        
        float maxPriority = 0;

        foreach (var priority in possiblePresents)
        {
            maxPriority += priority.Value;
        }

        // Running shares are compared against a roll in [0, 1], and the first share that passes
        // the roll wins.
        float currentRoll = Random.value;
        float currentRollIndex = 0;
        BonusPresent chosenPresent = null;

        foreach (var priority in possiblePresents)
        {
            currentRollIndex += priority.Value / maxPriority;

            if (currentRollIndex > currentRoll)
            {
                chosenPresent = priority.Key;
                break;
            }
        }

        if(chosenPresent != null)
        {
            if (chosenPresent == _purgePresentPrefab || chosenPresent == _swapPresentPrefab)
            {
                _purgeOrSwapCount++;
            }

            return chosenPresent;
        }
        else
        {
            return null;
        }
    }

    int _purgeOrSwapCount;


    /// <summary>
    /// Searches the floor's child points whose y is from 1 below the floor base up to its top,
    /// skipping the last point, and takes the one furthest from the hero in x and y. If none
    /// qualifies, it falls back to the first registered point.
    /// </summary>
    BonusPresentSpawnPoint GetSpawnPointOnFloor(FloorHolder floor)
    {
        BonusPresentSpawnPoint bestSpawnPoint = null;
        float maxDist = -1;

        Vector3 heroPos = SingletonBehaviour<UnitManager>.Instance.GetHeroCenter();
        BonusPresentSpawnPoint[] spawnPoints = floor.GetComponentsInChildren<BonusPresentSpawnPoint>();

        foreach (var point in spawnPoints)
        {
            if (point != _lastSpawnPoint)
            {
                if (point.transform.position.y > floor.transform.position.y - 1 && point.transform.position.y < floor.transform.position.y + floor.height)
                {
                    Vector3 diff = (heroPos - point.transform.position).WithZ(0);
                    float dist = diff.magnitude;

                    if (dist > maxDist)
                    {
                        maxDist = dist;
                        bestSpawnPoint = point;
                    }
                }
            }
        }

        if (bestSpawnPoint == null)
        {
            bestSpawnPoint = _presentSpawnPoints[0];
        }

        return bestSpawnPoint;
    }

    BonusPresentSpawnPoint GetFurthestSpawnPoint()
    {
        // A level generator that exists but is disabled means no present is placed.
        if(SingletonBehaviour<LevelGenerator>.HasInstance && !SingletonBehaviour<LevelGenerator>.Instance.enabled)
        {
            return null;
        }

        BonusPresentSpawnPoint bestSpawnPoint = null;
        float maxDist = -1;

        Vector3 heroPos = SingletonBehaviour<UnitManager>.Instance.GetHeroCenter();
        // Dividing y by 4 gives the band index, so a hero at y 9 is in band 2. A point must lie in
        // or above that band, at or below 0.25 under the top of the highest floor before an
        // elevator, and less than 6.5 units above the camera. The furthest such point from the
        // hero wins; if there is none, the first registered point is used.
        int heroFloor = Mathf.FloorToInt(heroPos.y / 4f);

        FloorHolder highestFloor = SingletonBehaviour<LevelGenerator>.Instance.GetHighestFloorBeforeElevator(heroFloor);
        float maxY = highestFloor.transform.position.y + highestFloor.height - 0.25f;

        foreach (var point in _presentSpawnPoints)
        {
            if (point != null && point != _lastSpawnPoint)
            {
                if (point.transform.position.y <= maxY && Mathf.Floor(point.transform.position.y / 4f) >= heroFloor)
                {
                    if (point.transform.position.y < Camera.main.transform.position.y + 6.5f)
                    {
                        Vector3 diff = (heroPos - point.transform.position).WithZ(0);
                        float dist = diff.magnitude;

                        if (dist > maxDist)
                        {
                            maxDist = dist;
                            bestSpawnPoint = point;
                        }
                    }
                }
            }
        }

        if (bestSpawnPoint == null)
        {
            bestSpawnPoint = _presentSpawnPoints[0];
            Debug.Log("No spawn point");
        }

        return bestSpawnPoint;
    }

}
