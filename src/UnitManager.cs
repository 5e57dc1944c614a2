/*
 * Keeps a registry of every Unit, with separate lists for heroes and enemies, and answers faction
 * and spatial queries against it. Units join through RegisterUnit and leave through RemoveUnit,
 * which keep noOfEnemies equal to the enemy list's size. Most queries scan the full list in
 * registration order, decide hostility with the private IsEnemy table, then filter by alive state,
 * floor, x direction and distance. The collider helpers and NumberOfOthersOnFloor compare factions
 * directly instead. TriggerSkippedEnemies and CheckForAlreadySkippedEnemiesOnOldFloor form a pair
 * that grants and later reverses healing and XP for enemies left on a floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitManager : SingletonBehaviour<UnitManager>
{
    /// <summary>
    /// Registration-order lists; each registered Unit sits in _allUnits and in at most one of the
    /// faction lists.
    /// </summary>
    List<Unit> _allHeroes = new List<Unit>();
    List<Unit> _allUnits = new List<Unit>();
    List<Unit> _allEnemies = new List<Unit>();

    /// <summary>
    /// Equals _allEnemies.Count after every register or remove.
    /// </summary>
    public int noOfEnemies;

    /// <summary>
    /// No duplicate check: registering a unit twice lists it twice, and one RemoveUnit then removes
    /// only one copy. Unspecified units go only into _allUnits.
    /// </summary>
    public void RegisterUnit(Unit unit)
    {
        _allUnits.Add(unit);

        if (unit.Faction == FactionType.Hero)
            _allHeroes.Add(unit);
        else if (unit.Faction == FactionType.Enemy)
        {
            _allEnemies.Add(unit);
            noOfEnemies = _allEnemies.Count;
        }
    }

    public void RemoveUnit(Unit unit)
    {
        // Removing an unlisted unit does nothing. Faction is read at removal, so it must still
        // match the faction used at registration for the faction lists to stay consistent.
        _allUnits.Remove(unit);
        if (unit.Faction == FactionType.Enemy)
        {
            _allEnemies.Remove(unit);
        }
        if (unit.Faction == FactionType.Hero)
        {
            _allHeroes.Remove(unit);
        }
        CalculateNumberOfEnemies();
    }

    /// <summary>
    /// First registered hero, or null when none is registered.
    /// </summary>
    public Unit GetHero() { return _allHeroes.Count > 0 ? _allHeroes[0] : null; }

    public bool IsHeroHurt()
    {
        for (int i = 0; i < _allHeroes.Count; i++)
        {
            if (_allHeroes[i].Health.IsHurt)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsHeroSeriouslyHurt()
    {
        for (int i = 0; i < _allHeroes.Count; i++)
        {
            if (_allHeroes[i].Health.IsSeriouslyHurt)
            {
                return true;
            }
        }
        return false;
    }

    public int GetMoveIndex()
    {
        // Assumes at least one hero; with none, indexing throws.
        return _allHeroes[0].Movement.MoveIndex;
    }

    public int GetCurrentlyPerformingMoveOrMoveIndex()
    {
        return _allHeroes[0].Movement.CurrentlyPerformingMoveOrMoveIndex;
    }

    /// <summary>
    /// Skips dead units and those whose Movement reports IsBusyWorking. Starting at sightDistance +
    /// 0.2 lets units slightly beyond sight qualify, up to 28.2 with the default; the strict
    /// comparison keeps the earlier-registered unit on ties.
    /// </summary>
    public Unit FindNearestEnemyUnit(Unit lookingUnit, float sightDistance = 28f)
    {
        float minDistance = sightDistance + 0.2f;
        Unit nearestUnit = null;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive
                && !otherUnit.Movement.IsBusyWorking())
            {
                Vector3 diff = otherUnit.Position - lookingUnit.Position;
                float distance = diff.magnitude;
                if (distance < minDistance)
                {
                    nearestUnit = otherUnit;
                    minDistance = distance;
                }
            }
        }

        return nearestUnit;
    }

    public Unit FindNearestEnemyUnit(Unit lookingUnit, int xDirection, float sightXDistance, float sightYDistance)
    {
        float minDistance = sightXDistance + 0.2f;
        Unit nearestUnit = null;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive
                && !otherUnit.Movement.IsBusyWorking())
            {
                Vector3 diff = otherUnit.Position - lookingUnit.Position;
                // Box check first, then Euclidean distance under sightXDistance + 0.2, which trims
                // the box corners. With 10 and 5, a unit at (9, 4) is 9.85 away and accepted, one
                // at (9.9, 4.9) about 11.05 and rejected. Mathf.Sign returns 1 for 0, so a unit at
                // the same x counts as direction 1, and xDirection 0 matches nothing.
                if (Mathf.Sign(diff.x) == xDirection && Mathf.Abs(diff.x) < sightXDistance && Mathf.Abs(diff.y) < sightYDistance)
                {
                    float distance = diff.magnitude;
                    if (distance < minDistance)
                    {
                        nearestUnit = otherUnit;
                        minDistance = distance;
                    }
                }
            }
        }

        return nearestUnit;
    }

    public Unit FindNearestEnemyUnit(Unit lookingUnit, int xDirection, int floorNumber)
    {
        float minDistance = 100f;
        Unit nearestUnit = null;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive
                && !otherUnit.Movement.IsBusyWorking())
            {
                Vector3 diff = otherUnit.Position - lookingUnit.Position;
                // Here xDirection 0 accepts both sides; only units on the given floor within 100
                // count.
                if (Mathf.Sign(diff.x) == xDirection || xDirection == 0)
                {
                    if (otherUnit.Floor == floorNumber)
                    {
                        float distance = diff.magnitude;
                        if (distance < minDistance)
                        {
                            nearestUnit = otherUnit;
                            minDistance = distance;
                        }
                    }
                }
            }
        }

        return nearestUnit;
    }

    /// <summary>
    /// Returns the first enemy in registration order within xRange along x, not the nearest. Busy
    /// units are not skipped, and dead ones are included when asked.
    /// </summary>
    public Unit GetNearbyEnemy(Unit lookingUnit, float xRange, bool includeDead = false)
    {
        Unit nearestUnit = null;
        int floor = lookingUnit.Floor;
        List<Unit> units = GetAllEnemiesOnFloor(floor, lookingUnit.Faction, includeDead);
        float x = lookingUnit.Position.x;

        foreach (Unit otherUnit in units)
        {
            float distance = Mathf.Abs(otherUnit.Position.x - x);
            if (distance < xRange)
            {
                return otherUnit;
            }
        }

        return nearestUnit;
    }

    public List<Unit> GetAllEnemiesOnFloor(Unit lookingUnit, bool includeDead = false)
    {
        int floor = lookingUnit.Floor;
        return GetAllEnemiesOnFloor(floor, lookingUnit.Faction, includeDead);
    }

    public List<Unit> GetAllEnemiesOnFloor(int floor, FactionType lookingFaction, bool includeDead = false)
    {
        List<Unit> units = new List<Unit>();

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingFaction, otherUnit.Faction) && (otherUnit.Health.IsAlive || includeDead))
            {
                if (otherUnit.Floor == floor)
                {
                    units.Add(otherUnit);
                }
            }
        }

        return units;
    }

    /// <summary>
    /// Any unit other than the searcher, of any faction, allies included.
    /// </summary>
    public List<Unit> GetAllOtherUnitsOnFloor(int floor, Unit searchingUnit, bool includeDead = false)
    {
        List<Unit> units = new List<Unit>();

        foreach (Unit otherUnit in _allUnits)
        {
            if ((otherUnit != searchingUnit) && (otherUnit.Health.IsAlive || includeDead))
            {
                if (otherUnit.Floor == floor)
                {
                    units.Add(otherUnit);
                }
            }
        }

        return units;
    }

    /// <summary>
    /// Counts living enemies on floors floor through floor + floorCount - 1, e.g. floor 2 with
    /// floorCount 3 covers floors 2, 3 and 4. A unit matches at most one i, so it counts once;
    /// floorCount 0 or less gives 0.
    /// </summary>
    public int NumberOfEnemiesOnFloor(int floor, int floorCount, FactionType lookingFaction)
    {
        int count = 0;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingFaction, otherUnit.Faction) && otherUnit.Health.IsAlive)
            {
                for (int i = 0; i < floorCount; i++)
                {
                    if (otherUnit.Floor == floor + i)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    public int NumberOfOthersOnFloor(int floor, int floorCount, FactionType lookingFaction)
    {
        int count = 0;

        foreach (Unit otherUnit in _allUnits)
        {
            // Plain faction inequality instead of IsEnemy, so a Hero looking here also counts
            // Unspecified units.
            if (lookingFaction != otherUnit.Faction && otherUnit.Health.IsAlive)
            {
                for (int i = 0; i < floorCount; i++)
                {
                    if (otherUnit.Floor == floor + i)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    public List<Unit> GetAllEnemiesOnFloorInDirection(Unit lookingUnit, int direction)
    {
        List<Unit> units = new List<Unit>();
        int floor = lookingUnit.Floor;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive)
            {
                float diff = otherUnit.Position.x - lookingUnit.Position.x;
                // direction 0 accepts both sides; any other value must be 1 or -1 to match
                // Mathf.Sign.
                if (direction == 0 || Mathf.Sign(diff) == direction)
                {
                    if (otherUnit.Floor == floor)
                    {
                        units.Add(otherUnit);
                    }
                }
            }
        }

        return units;
    }

    public Unit GetFurthestEnemyOnFloor(Unit lookingUnit, int direction)
    {
        Unit furthestUnit = null;
        int floor = lookingUnit.Floor;
        // Starting at 0 means a unit at exactly the same x never wins, and direction 0 matches
        // nothing, giving null.
        float furthestDiff = 0f;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive)
            {
                if (otherUnit.Floor == floor)
                {
                    float diff = otherUnit.Position.x - lookingUnit.Position.x;
                    if (Mathf.Sign(diff) == direction && Mathf.Abs(diff) > furthestDiff)
                    {
                        furthestDiff = Mathf.Abs(diff);
                        furthestUnit = otherUnit;
                    }
                }
            }
        }

        return furthestUnit;
    }

    public Unit GetClosestEnemyOnFloor(Unit lookingUnit, int direction)
    {
        Unit closestUnit = null;
        int floor = lookingUnit.Floor;
        // Only units less than 60 away along x qualify; the nearest in x wins, the
        // earlier-registered on ties.
        float closestDiff = 60f;

        foreach (Unit otherUnit in _allUnits)
        {
            if (IsEnemy(lookingUnit.Faction, otherUnit.Faction) && otherUnit.Health.IsAlive)
            {
                if (otherUnit.Floor == floor)
                {
                    float diff = otherUnit.Position.x - lookingUnit.Position.x;
                    if (Mathf.Sign(diff) == direction && Mathf.Abs(diff) < closestDiff)
                    {
                        closestDiff = Mathf.Abs(diff);
                        closestUnit = otherUnit;
                    }
                }
            }
        }

        return closestUnit;
    }

    /// <summary>
    /// Hostility table: a faction is never hostile to itself; Enemy is hostile to all others; Hero
    /// and Unspecified are friendly to each other and hostile to the rest. Any other looking
    /// faction gets false. IsEnemy(Unspecified, Enemy) is true, IsEnemy(Hero, Unspecified) is
    /// false.
    /// </summary>
    private bool IsEnemy(FactionType thisFaction, FactionType otherFaction)
    {
        if (thisFaction == otherFaction)
        {
            return false;
        }
        if (thisFaction == FactionType.Enemy && otherFaction != FactionType.Enemy)
        {
            return true;
        }
        if (thisFaction == FactionType.Hero)
        {
            if (otherFaction == FactionType.Unspecified || otherFaction == FactionType.Hero)
            {
                return false;
            }
            return true;
        }
        if (thisFaction == FactionType.Unspecified)
        {
            if (otherFaction == FactionType.Hero || otherFaction == FactionType.Unspecified)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Averages GetFollowPosition over heroes for which WasRecentlyAlive(1f) holds, e.g. two at x 0
    /// and 4 give x 2; returns Vector3.zero when none qualify.
    /// </summary>
    public Vector3 GetHeroCenter()
    {
        Vector3 heroCenter = Vector3.zero;
        int counter = 0;

        for (int i = 0; i < _allHeroes.Count; i++)
        {
            if (_allHeroes[i].Health.WasRecentlyAlive(1f))
            {
                heroCenter += _allHeroes[i].Movement.GetFollowPosition;
                counter++;
            }
        }
        if (counter > 0)
        {
            return heroCenter / counter;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public void CalculateNumberOfEnemies()
    {
        noOfEnemies = _allEnemies.Count;
    }

    public bool IsHeroNearby(Vector3 worldCenterOfMass, float distance)
    {
        for (int i = 0; i < _allHeroes.Count; i++)
        {
            if (_allHeroes[i].Health.IsAlive)
            {
                Vector3 heroPosition = _allHeroes[i].Position;
                // Only living heroes count; the offset goes through WithZ(0f) before its length is
                // compared.
                if ((heroPosition - worldCenterOfMass).WithZ(0f).magnitude < distance)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void CauseHeadachesAcrossFloor(Unit sourceUnit)
    {
        StartCoroutine(FloorWideHeadachesRoutine(sourceUnit));
    }

    /// <summary>
    /// Three waves over the source unit's current floor. Enemies found at the start get
    /// CauseHeadache after 0.1 to 0.9 s, the product of two random values weighting delays toward
    /// the short end. WaitForSeconds uses scaled time, so slow motion stretches the gaps.
    /// </summary>
    public IEnumerator FloorWideHeadachesRoutine(Unit sourceUnit)
    {
        List<Unit> enemies = GetAllEnemiesOnFloor(sourceUnit);
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].Movement.Invoke("CauseHeadache", 0.1f + Random.value * Random.value * 0.8f);
        }

        yield return new WaitForSeconds(0.7f);

        // Catches enemies that joined the floor in the last 0.7 s; they are added to the list so
        // the third wave skips them.
        List<Unit> newerEnemies = GetAllEnemiesOnFloor(sourceUnit);
        for (int i = 0; i < newerEnemies.Count; i++)
        {
            if (!enemies.Contains(newerEnemies[i]))
            {
                newerEnemies[i].Movement.Invoke("CauseHeadache", Random.value * 0.4f);
                enemies.Add(newerEnemies[i]);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Final wave, so new targets are not recorded.
        List<Unit> newestEnemies = GetAllEnemiesOnFloor(sourceUnit);
        for (int i = 0; i < newestEnemies.Count; i++)
        {
            if (!enemies.Contains(newestEnemies[i]))
            {
                newestEnemies[i].Movement.Invoke("CauseHeadache", Random.value * 0.3f);
            }
        }
    }

    /// <summary>
    /// Colliders sharing a parent Health are reduced to one entry by the Contains check. Factions
    /// are compared directly rather than through IsEnemy, and dead units are kept, unlike
    /// GetAllEnemyUnitsInColliders.
    /// </summary>
    public List<Health> GetAllEnemyHealthsInColliders(Collider[] colliders, Unit searchingUnit)
    {
        List<Health> healths = new List<Health>();
        foreach (Collider col in colliders)
        {
            Health health = col.GetComponentInParent<Health>();
            if (health != null && health.Unit.Faction != searchingUnit.Faction && 
                health.Unit.Floor == searchingUnit.Floor && !healths.Contains(health))
            {
                healths.Add(health);
            }
        }
        return healths;
    }

    public List<Unit> GetAllEnemyUnitsInColliders(Collider[] colliders, Unit searchingUnit)
    {
        List<Unit> units = new List<Unit>();
        foreach (Collider col in colliders)
        {
            Unit unit = col.GetComponentInParent<Unit>();
            if (unit != null && unit.Health.IsAlive && unit.Faction != searchingUnit.Faction && 
                unit.Floor == searchingUnit.Floor && !units.Contains(unit))
            {
                units.Add(unit);
            }
        }
        return units;
    }

    /// <summary>
    /// For each living enemy on oldFloor not yet marked skipped, grants healing clamped to the
    /// hero's missing health and XP clamped to the room left below MaxXPPoints, recording both on
    /// the enemy through TriggerBeenSkipped. Example: healAmount 10 at 95 of 100 health gives 5;
    /// enemy XP 20 at 90 of 100 gives 10.
    /// </summary>
    public void TriggerSkippedEnemies(Unit heroUnit, int oldFloor, int healAmount)
    {
        List<Unit> enemies = GetAllEnemiesOnFloor(oldFloor, heroUnit.Faction);
        foreach (Unit enemy in enemies)
        {
            if (enemy.Movement.SkippedEnemy == null)
            {
                float healthGained = Mathf.Min(healAmount, heroUnit.Health.maxHealth - heroUnit.Health.CurrentHealth);
                int xpGained = Mathf.Min(enemy.Health.XPPoints, SingletonBehaviour<Experience>.Instance.MaxXPPoints - SingletonBehaviour<Experience>.Instance.XPPoints);
                enemy.Movement.TriggerBeenSkipped(healthGained, xpGained);
                if (healthGained != 0f && heroUnit.Health.CurrentHealth < heroUnit.Health.maxHealth)
                {
                    heroUnit.Health.ReceiveHealing(healthGained);
                }
                if (xpGained != 0)
                {
                    SingletonBehaviour<Experience>.Instance.AddExperience(xpGained);
                }
            }
        }
    }

    /// <summary>
    /// Reverses what TriggerSkippedEnemies granted for living enemies on the floor returned to,
    /// passing the recorded amounts as negative healing and negative XP, then calls
    /// UndoSkippedEnemy on each.
    /// </summary>
    public void CheckForAlreadySkippedEnemiesOnOldFloor(Unit heroUnit, int returnedToFloor)
    {
        List<Unit> enemies = GetAllEnemiesOnFloor(returnedToFloor, heroUnit.Faction);
        foreach (Unit enemy in enemies)
        {
            if (enemy.Movement.SkippedEnemy != null)
            {
                if (enemy.Movement.SkippedEnemy.healthGained != 0f)
                {
                    heroUnit.Health.ReceiveHealing(-enemy.Movement.SkippedEnemy.healthGained);
                }
                if (enemy.Movement.SkippedEnemy.xpGained != 0)
                {
                    SingletonBehaviour<Experience>.Instance.AddExperience(-enemy.Movement.SkippedEnemy.xpGained);
                }
                enemy.Movement.UndoSkippedEnemy();
            }
        }
    }
}
