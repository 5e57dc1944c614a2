using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The tests' shared start-up (fresh prefs, a new run, the scene) and the one-liners they play it with.
static class Play
{
    /// <summary>
    /// The process id in the name gives each test process its own prefs file, so test processes run
    /// side by side never read each other's prefs.
    /// </summary>
    static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");

    // A scene on fresh prefs with these set (an int with SetInt, a string with SetString), in a new run of the first
    // archetype (the run's state is static: no test takes over another's).
    public static Host Scene(string scene, params (string key, object value)[] prefs)
    {
        // Prefs come first so the progress manager created next starts on the fresh prefs.
        Prefs(prefs);
        // The run is saved before the Host loads the scene, so the scene's managers read this run
        // and not one left by an earlier test.
        new GameObject("Progress").AddComponent<GameProgressManager>().SaveArchitype(Assets.Archetypes[0]);
        return new Host(scene);
    }

    // The office level on a new run of an archetype (as the archetype screen saves it), Random seeded, with these moves
    // and the change made to the run. waves: false disables the spawner (it still answers the moves that call it);
    // alone: no one but the hero and no waves (the spawner destroyed if still enabled); then wait.
    public static Host Level(int archetype = 0, int seed = 7, Action<GameState> change = null, string[] moves = null,
        bool waves = true, bool alone = false, float wait = 0f, params (string key, object value)[] prefs)
    {
        Prefs(prefs);
        // Seeding before the run is saved and the scene loads puts every Random draw made while
        // the level is built on this seed. Seed 7 builds no ambush floor low down; seed 1 builds
        // one on floor 1.
        UnityEngine.Random.InitState(seed);
        new GameObject("Progress").AddComponent<GameProgressManager>().SaveArchitype(Assets.Archetypes[archetype]);
        GameState state = GameProgressManager.CurrentGameState;
        if (moves != null)
        {
            // The ammo list is rebuilt beside the moves so both lists keep the same length and
            // each move starts full. For example, Pistol, Machine Gun, Reload and Coffee Break
            // start at 6, 9, 0 and 1.
            state.movesList = moves.Select(Moves.Move).ToList();
            state.movesAmmoList = state.movesList.ConvertAll(m => m.maxAmmo);
        }
        // This runs after the moves are set, so it can still overwrite them, and before the scene
        // loads, so the scene sees the change.
        change?.Invoke(state);
        Host host = new Host(Scenes.OfficeScene);
        if (!waves)
        {
            // Only the first spawner found is disabled. It stays in the scene so moves such as Mob
            // Justice can still call it.
            UnityEngine.Object.FindObjectOfType<EnemySpawner>().enabled = false;
        }
        if (alone)
        {
            if (waves)
            {
                // Destroy takes effect at the end of the frame. The spawner is only destroyed when
                // waves are on, because a disabled spawner spawns nothing anyway.
                UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<EnemySpawner>());
            }
            RemoveOthers();
        }
        if (wait > 0f)
        {
            // The invariant culture writes 0.5 as "0.5" and not "0,5", whatever the machine's
            // culture.
            host.Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        return host;
    }

    static void Prefs((string key, object value)[] prefs)
    {
        // Reset comes before the prefs are touched. The file is deleted before the variable names
        // it, so nothing left from an earlier test in this process is read back.
        PlayerLoop.Reset();
        File.Delete(PrefsFile);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsFile);
        PlayerPrefs.DeleteAll();
        foreach ((string key, object value) in prefs)
        {
            // Only an int goes to SetInt. Any other value type fails the string cast and throws
            // InvalidCastException.
            if (value is int number)
            {
                PlayerPrefs.SetInt(key, number);
            }
            else
            {
                PlayerPrefs.SetString(key, (string)value);
            }
        }
    }

    public static Unit Hero => UnitManager.Instance.GetHero();

    public static string State(Unit unit) => unit.Movement.CurrentMovementState.name;

    public static string ActiveScene => SceneManager.GetActiveScene().name;

    public static void Do(Host host, params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Do(line);
        }
    }

    // Every unit but the hero destroyed.
    public static void RemoveOthers()
    {
        // Destroy is deferred, so these units can still be found until the frame ends. EnemyAt's
        // frame completes it.
        foreach (Unit unit in UnityEngine.Object.FindObjectsOfType<Unit>().Where(u => u.Faction != FactionType.Hero))
        {
            UnityEngine.Object.Destroy(unit.gameObject);
        }
    }

    // An enemy placed at (x, y), after a frame.
    public static Unit EnemyAt(Host host, float x, float y = 0.1f)
    {
        GameObject enemy = UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(x, y, 0f), Quaternion.identity);
        // One frame lets the new enemy's Start run before the caller uses it.
        host.Do("");
        return enemy.GetComponent<Unit>();
    }
}
