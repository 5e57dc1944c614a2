using UnityEngine;

// The nightmare before the first day (loaded once, from the archetype screen): the hero in a dark office under lamps
// that switch colour, a storm flashing outside; NightmareLevel saves that it was seen, SkipSceneAfterTime closes the
// scene wipe on the hero and the wipe loads the office level.
public static partial class Scenes
{
    static void Nightmare()
    {
        GameObject managers = PlayManagers();
        managers.AddComponent<NightmareLevel>();
        SkipSceneAfterTime skip = managers.AddComponent<SkipSceneAfterTime>();
        Set(skip, "delay", 6f);
        Set(skip, "_audioSources", new[] { Obj("Music", managers.transform).AddComponent<AudioSource>() });

        Transform prefabs = Prefabs();
        Effects(Obj("Effects"), prefabs);
        Characters.Hero(new Vector3(-2f, 0.1f, 0f));
        CameraRig();
        Building(RoomFloor(prefabs, "NightmareFloor", 20f), LevelAssets.Colors("Night", new Color(0.1f, 0.1f, 0.2f), true));

        GameObject storm = Obj("Storm");
        StormSystem system = storm.AddComponent<StormSystem>();
        Set(system, "_lighningStrikes", new[] { Obj("Lightning1", storm.transform), Obj("Lightning2", storm.transform) });
        Set(system, "_lighningLighting", Obj("LightningLight", storm.transform));
        Set(system, "_lightningFrequency", 1.5f);
        ColorLamp("LampLeft", new Vector3(-4f, 3.5f, 1f), 0);
        ColorLamp("LampRight", new Vector3(4f, 3.5f, 1f), 1);

        SceneWipe(Canvas(), OfficeScene);
    }

    // The managers every play scene's scripts look up (as the office level has them).
    static GameObject PlayManagers()
    {
        GameObject managers = Obj("Managers");
        GameProgressManager progress = managers.AddComponent<GameProgressManager>();
        // A level is started from the archetype screen, which saves the run's state. Started straight away (like
        // pressing Play on this scene in Unity's editor), the run gets the first archetype.
        if (GameProgressManager.CurrentGameState == null)
        {
            progress.SaveArchitype(Assets.Archetypes[0]);
        }
        managers.AddComponent<UnitManager>();
        managers.AddComponent<PlayerPromotion>();
        Unlocks(managers);
        managers.AddComponent<AstarPath>();
        managers.AddComponent<TimeManager>();
        return managers;
    }

    // A LevelGenerator stacking the given floor at y = 0 with empty sky floors above it.
    static void Building(FloorHolder floor, ColorsProfile colors)
    {
        FloorHolder sky = Obj("SkyFloor", floor.transform.parent).AddComponent<FloorHolder>();
        Set(sky, "_workerDummies", new Transform[0]);
        GameObject[] none = new GameObject[0];
        LevelGenerator level = Obj("Level").AddComponent<LevelGenerator>();
        Set(level, "_floorInfo", new[]
        {
            LevelAssets.Floor(floor.name, new[] { floor }, none, false, false, colors),
            LevelAssets.Floor("Sky", new[] { sky }, none, false, false, colors),
        });
        Set(level, "_startY", 0f);
        Set(level, "_endY", 0f);
    }

    // A floor prefab of the given width: a slab, walls at both ends.
    static FloorHolder RoomFloor(Transform prefabs, string name, float width)
    {
        GameObject floor = Obj(name, prefabs);
        FloorHolder holder = floor.AddComponent<FloorHolder>();
        Set(holder, "_workerDummies", new Transform[0]);
        Block(floor.transform, "Slab", new Vector3(0f, -0.1f, 1f), new Vector3(width, 0.2f, 8f), Ground);
        Block(floor.transform, "WallLeft", new Vector3(-width / 2f, 2f, 1f), new Vector3(0.4f, 4f, 8f), Ground);
        Block(floor.transform, "WallRight", new Vector3(width / 2f, 2f, 1f), new Vector3(0.4f, 4f, 8f), Ground);
        return holder;
    }

    static void ColorLamp(string name, Vector3 position, int offset)
    {
        GameObject go = Obj(name);
        go.transform.position = position;
        go.AddComponent<Light>();
        LightColorSwitcher switcher = go.AddComponent<LightColorSwitcher>();
        Set(switcher, "_colours", new[] { new Color(0.6f, 0f, 0.8f), new Color(0f, 0.7f, 0.6f), new Color(0.9f, 0.1f, 0.2f) });
        Set(switcher, "_switchDelay", 0.4f);
        Set(switcher, "_colourOffset", offset);
        MeshRenderer bulb = Obj("Bulb", go.transform).AddComponent<MeshRenderer>();
        bulb.material = LevelAssets.Mat("Bulb");
        Set(switcher, "_bulb", bulb);
    }

    // The scene wipe: a hole closing on the followed transform, then LOADING... and the next scene.
    static SceneFadeOutWipe SceneWipe(Transform canvas, string nextScene)
    {
        GameObject go = Obj("SceneWipe");
        SceneFadeOutWipe wipe = go.AddComponent<SceneFadeOutWipe>();
        Set(wipe, "_holeTransform", Obj("Hole", go.transform).transform);
        Set(wipe, "_camera", Obj("WipeCamera", go.transform).AddComponent<Camera>());
        Set(wipe, "_loadingText", Text(canvas, "Loading", "LOADING...").gameObject);
        Set(wipe, "_fadeOutSound", Assets.Sound("Wipe"));
        Set(wipe, "_nextScene", SceneRef(nextScene));
        return wipe;
    }
}
