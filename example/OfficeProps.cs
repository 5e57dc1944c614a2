using UnityEngine;

// The office floors' props (a breakable water cooler that may drop a present, a window pane, a hanging lamp), the
// ambush floor's sleepers (dormant enemies) and its late health present, and the neutral workers of neutral waves.
public static partial class Scenes
{
    // On every floor with elevators: the cooler stands between the elevator and the right wall, the window before the
    // left wall, the lamp hangs from the ceiling above the middle of the floor.
    static void Props(Transform floor, Transform prefabs)
    {
        WaterCooler(floor, prefabs.Find("PresentHealth").gameObject);
        Window(floor);
        Lamp(floor);
    }

    // A running hero (torso 8 kg at 5 m/s) or a flung body breaks it; a walking enemy (3 m/s) does not.
    static void WaterCooler(Transform floor, GameObject present)
    {
        GameObject go = Obj("WaterCooler", floor);
        go.transform.localPosition = new Vector3(8.8f, 0.4f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.8f, 0.4f);
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        BreakableProp prop = go.AddComponent<BreakableProp>();
        GameObject pieces = Obj("Pieces", go.transform);
        for (int i = 0; i < 3; i++)
        {
            GameObject piece = Obj("Piece" + i, pieces.transform);
            piece.transform.localPosition = new Vector3(0f, -0.25f + i * 0.25f, 0f);
            piece.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.2f, 0.3f);
            piece.AddComponent<Rigidbody>().mass = 0.3f;
            Set(piece.AddComponent<DestroyAfterTime>(), "time", 3f);
        }
        Set(prop, "_breakForce", 30f);
        Set(prop, "_piecesHolder", pieces);
        Set(prop, "_breakIntoWhiteChips", true);
        Set(prop, "_chanceToSpawnPresent", 0.25f);
        Set(prop, "_presentPrefab", present);
    }

    // A pane on a hinge before the left wall; it stands firm (kinematic) until a punch, bullet or blast shatters it.
    static void Window(Transform floor)
    {
        GameObject go = Obj("Window", floor);
        go.transform.localPosition = new Vector3(-9.4f, 1.3f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 2f, 1f);
        go.AddComponent<MeshRenderer>().sharedMaterial = LevelAssets.Mat("Glass");
        go.AddComponent<Rigidbody>().isKinematic = true;
        ConfigurableJoint hinge = go.AddComponent<ConfigurableJoint>();
        hinge.anchor = new Vector3(0f, 1f, 0f);
        hinge.breakForce = 40f;
        GameObject pieces = Obj("Shards", go.transform);
        for (int i = 0; i < 4; i++)
        {
            GameObject shard = Obj("Shard" + i, pieces.transform);
            shard.transform.localPosition = new Vector3(0f, -0.75f + i * 0.5f, 0f);
            shard.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.4f, 0.4f);
            Rigidbody body = shard.AddComponent<Rigidbody>();
            body.mass = 0.1f;
            body.isKinematic = true;
            body.useGravity = false;
            Set(shard.AddComponent<DestroyAfterTime>(), "time", 3f);
        }
        GlassShatter glass = go.AddComponent<GlassShatter>();
        glass.piecesObject = pieces;
        glass.hinge = hinge;
    }

    static void Lamp(Transform floor)
    {
        GameObject go = Obj("HangingLamp", floor);
        go.transform.localPosition = new Vector3(0f, 2.75f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.3f, 0.6f);
        MeshRenderer shade = go.AddComponent<MeshRenderer>();
        shade.material = LevelAssets.Mat("LampShade");
        shade.material.SetColor("_EmissionColor", new Color(1f, 0.9f, 0.7f));
        Light light = Obj("Light", go.transform).AddComponent<Light>();
        light.intensity = 1.5f;
        HangingLamp lamp = go.AddComponent<HangingLamp>();
        lamp.light = light;
        lamp.lightRenderer = shade;
    }

    // The ambush floor: two enemies stand still until the hero reaches the floor, and 14 s after the hero arrived a
    // health present appears.
    static void Ambush(GameObject floor)
    {
        foreach (float x in new[] { -2.5f, 4.5f })
        {
            GameObject sleeper = Object.Instantiate(Characters.Enemy, floor.transform);
            sleeper.name = "Sleeper";
            sleeper.transform.localPosition = new Vector3(x, 0.1f, 0f);
            sleeper.AddComponent<WaitUntilPlayerArrives>();
        }
        Set(floor.AddComponent<DelayedSpawnPresent>(), "_forceSpawnHealth", true);
    }

    // Workers that side with no one, for neutral waves (EnemySpawner.neutralPrefabs).
    static GameObject Neutral(Transform prefabs)
    {
        GameObject neutral = Object.Instantiate(Characters.Enemy, prefabs);
        neutral.name = "Neutral";
        Set(neutral.GetComponent<Unit>(), "_factionType", FactionType.Neutral);
        return neutral;
    }
}
