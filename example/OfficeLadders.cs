using UnityEngine;

// The office floors' ladders: each floor's ladder (x = -4) climbs through a hole in the slab of the floor above, which
// its platform (layer 15: ground to stand on unless holding down) covers. A floor whose ladders are hidden gets a
// ceiling fill over that hole instead (FloorHolder.HideLadders).
public static partial class Scenes
{
    const int LadderLayer = 14;
    const int LadderPlatform = EnvironmentManager.platformLayer;
    const float LadderX = -4f;

    // The floor's slab; above a ladder (every floor but the lowest) it leaves the ladder's hole open.
    static void Slab(Transform floor, bool ladderHole)
    {
        if (!ladderHole)
        {
            Block(floor, "Slab", new Vector3(0f, -0.1f, 1f), new Vector3(20f, 0.2f, 8f), Ground);
            return;
        }
        // The hole is one unit wide, x -4.5 to -3.5, the same width as the platform. The left part
        // has centre (-4.5 - 10) / 2 = -7.25 and width 5.5, so it spans x -10 to -4.5.
        Block(floor, "Slab", new Vector3((LadderX - 0.5f - 10f) / 2f, -0.1f, 1f), new Vector3(LadderX - 0.5f + 10f, 0.2f, 8f), Ground);
        // The right part has centre (-3.5 + 10) / 2 = 3.25 and width 13.5, so it spans x -3.5 to
        // 10 and meets the walls as the full slab does.
        Block(floor, "SlabRight", new Vector3((LadderX + 0.5f + 10f) / 2f, -0.1f, 1f), new Vector3(10f - LadderX - 0.5f, 0.2f, 8f), Ground);
    }

    static void Ladder(Transform floor, FloorHolder holder, Transform prefabs)
    {
        GameObject go = Obj("Ladder", floor);
        go.transform.localPosition = new Vector3(LadderX, 0f, 0.6f);
        go.layer = LadderLayer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The trigger spans y 0 to 4, one full floor height, so it is in reach from the floor to
        // the hole above.
        box.center = new Vector3(0f, 2f, 0f);
        box.size = new Vector3(0.6f, 4f, 1.4f);
        Ladder ladder = go.AddComponent<Ladder>();
        // Rungs at the climbing torso's height: the lowest where it stands on this floor, the top where it stands above.
        Transform[] rungs = new Transform[9];
        for (int i = 0; i < rungs.Length; i++)
        {
            rungs[i] = Obj("Rung" + i, go.transform).transform;
            // Rungs run from y 0.75 to 4.75. The top one is the lowest plus the floor height of 4.
            rungs[i].localPosition = new Vector3(0f, 0.75f + i * 0.5f, 0f);
        }
        // This spans y 3.4 to 4, and with the ladder's z of 0.6 it sits at z 1 like the slabs. Its
        // top is flush with the floor above, and it fills that floor's hole.
        GameObject platform = Block(go.transform, "Platform", new Vector3(0f, 3.7f, 0.4f), new Vector3(1f, 0.6f, 8f), LadderPlatform);
        Transform left = Obj("SideLeft", go.transform).transform;
        left.localPosition = new Vector3(-0.25f, 2f, 0f);
        Transform right = Obj("SideRight", go.transform).transform;
        right.localPosition = new Vector3(0.25f, 2f, 0f);
        Set(ladder, "height", 4f);
        Set(ladder, "platform", platform);
        Set(ladder, "sides", new[] { left, right });
        Set(ladder, "rungs", rungs);
        // Placed by HideLadders 1.5 above the ladder's foot at z 0.5: its block plugs the hole in the slab above.
        GameObject fill = Obj("LadderCeilingFill", prefabs);
        fill.AddComponent<MeshRenderer>();
        // Placed that way, this block spans y 3.8 to 4 at z 1, the same space as the slab of the
        // floor above.
        Block(fill.transform, "Ceiling", new Vector3(0f, 2.4f, 0.5f), new Vector3(1f, 0.2f, 8f), Ground);
        Set(holder, "_ladderCeilingFill", fill);
    }
}
