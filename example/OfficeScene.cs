/*
 * Builds the office level in code. Office puts the managers on one object and configures the enemy
 * spawner, presents and effects. It makes the camera and sky, then fills a LevelGenerator with
 * floor infos, and adds the hero, the HUD and the screens. Template objects (floors, presents,
 * cards, effect pieces) are parented under the Prefabs transform, and FloorInfos assembles each
 * floor template from the Slab, Ladder, elevator, door and prop builders. Most component fields
 * are assigned through Set by their field name as a string. Several steps depend on call order:
 * presents before floors, HUD before screens.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The office level: the managers its scripts look up, the floor prefabs LevelGenerator stacks into a tower, the hero,
// the HUD and the upgrade, perk, mutate, pause and game-over screens. Floors are 4 units high (floor n at y = 4n).
public static partial class Scenes
{
    /// <summary>
    /// Scene name handed to SceneRef. The nightmare's wipe and the game-over Retry card both load
    /// this scene through it.
    /// </summary>
    public const string OfficeScene = "Office";
    /// <summary>
    /// Layer for standable geometry: floor slabs, outer walls, ladder ceiling fills and chair seats
    /// are all put on it through Block.
    /// </summary>
    const int Ground = EnvironmentManager.groundLayer;
    /// <summary>
    /// Layer 19 marks touchable things: the elevator enter trigger, the promotion door trigger, the
    /// exit trigger and every present.
    /// </summary>
    const int Collectible = 19;

    static void Office()
    {
        GameObject managers = PlayManagers();
        // GetComponent finds the UnlockManager only because PlayManagers has already put one on
        // this object; called on a fresh object it would return null and this assignment would
        // throw.
        managers.GetComponent<UnlockManager>()._alwaysUnlockedMoves = LevelAssets.UpgradeMoves();
        managers.AddComponent<ElevatorController>();
        managers.AddComponent<TestXP>();
        managers.AddComponent<RestartScene>();
        // The template root must exist before ToughGuy, Neutral, Presents and Effects run, since
        // each parents its templates under it.
        Transform prefabs = Prefabs();
        EnemySpawner spawner = managers.AddComponent<EnemySpawner>();
        // Each range is a pair held in a Vector2's x and y: enemies per wave 3 and 5, waves 1 and
        // 3.
        Set(spawner, "_enemyCountRange", new Vector2(3, 5));
        Set(spawner, "_waveRange", new Vector2(1, 3));
        Set(spawner, "_exitElevatorState", Characters.ExitElevatorState);
        // Plain and ranged enemies share the one enemy template, so only the tough guy and the
        // neutrals differ from it.
        spawner.enemyPrefab = new[] { Characters.Enemy };
        spawner.enemyRangedPrefab = new[] { Characters.Enemy };
        spawner.enemyToughGuyPrefab = new[] { ToughGuy(prefabs) };
        spawner.neutralPrefabs = new[] { Neutral(prefabs) };
        // Presents has to run before FloorInfos at the Set of _floorInfo. Props on each floor
        // looks up "PresentHealth" under prefabs, and the lookup throws if that template is not
        // there yet.
        Presents(managers.AddComponent<PresentSpawner>(), prefabs);
        Effects(Obj("Effects"), prefabs);

        // The camera is returned so Sky can put the ambient-occlusion effect on the camera's own
        // GameObject.
        Camera camera = CameraRig();
        ColorsProfile day = LevelAssets.Colors("Day", new Color(0.5f, 0.7f, 1f), false);
        Sky(camera, day);
        LevelGenerator level = Obj("Level").AddComponent<LevelGenerator>();
        Set(level, "_floorInfo", FloorInfos(prefabs, day));
        // -4 is one floor height below y = 0, the height the hero is placed at, leaving room for
        // the basement under the lobby.
        Set(level, "_startY", -4f);
        Set(level, "_endY", 36f);

        // The hero is created at x 0 on the floor at y = 0, 0.1 above the slab top at y 0.
        TalkingHead(Characters.Hero(new Vector3(0f, 0.1f, 0f)));
        TextMeshPro sign = Obj("FriendSign").AddComponent<TextMeshPro>();
        sign.transform.position = new Vector3(-4f, 2.5f, 1.5f);
        sign.text = "ASK FOR YOUR FRIEND";
        sign.gameObject.AddComponent<FriendsNameText>();

        // Hud has to come before Screens. Screens finds the UpgradeManager and Experience that Hud
        // made by searching the canvas's children, and it would get null without them.
        Transform canvas = Canvas();
        Hud(canvas, prefabs);
        Screens(canvas, prefabs);
        Events();
    }

    // Floor infos in building order: a basement, the lobby (with a worker at a desk), office floors, the roof exit.
    static FloorInfo[] FloorInfos(Transform prefabs, ColorsProfile day)
    {
        // A second colour profile for the upper floors and the roof. ColorsController blends to it
        // when a floor using it is reached.
        ColorsProfile storm = LevelAssets.Colors("Storm", new Color(0.2f, 0.2f, 0.3f), true);
        GameObject[] none = new GameObject[0];
        GameObject[] workers = { Characters.Worker };
        // The basement is the only template built with elevators false. Its slab therefore has no
        // ladder hole, and FloorPrefab returns before adding an elevator, spawn point, doors or
        // props.
        FloorHolder cellar = FloorPrefab(prefabs, "Basement", false, false, false, false);
        FloorHolder plain = FloorPrefab(prefabs, "OfficeFloor", false, false, false);
        FloorHolder desks = FloorPrefab(prefabs, "DeskFloor", true, false, false);
        FloorHolder delayed = FloorPrefab(prefabs, "DelayedFloor", false, true, false);
        FloorHolder roof = FloorPrefab(prefabs, "RoofFloor", false, false, true);
        // Each FloorInfo names the templates its floor may use. The office info offers the plain
        // floor twice and the ambush floor once among its three.
        FloorInfo basement = LevelAssets.Floor("Basement", new[] { cellar }, none, false, false, day);
        FloorInfo lobby = LevelAssets.Floor("Lobby", new[] { desks }, workers, true, false, day);
        FloorInfo office = LevelAssets.Floor("Office", new[] { plain, delayed, plain }, none, true, false, day);
        FloorInfo upper = LevelAssets.Floor("Upper Office", new[] { plain, desks }, workers, true, true, storm);
        FloorInfo top = LevelAssets.Floor("Roof", new[] { roof }, none, false, true, storm);
        // Ten entries in tower order, bottom to top. The office and upper infos are the same
        // objects reused at several heights, and the roof info comes last.
        return new[] { basement, lobby, office, office, upper, upper, office, upper, office, top };
    }

    /// <summary>
    /// Builds one floor template under prefabs. The elevators flag also decides whether the slab
    /// leaves a ladder hole: every floor with elevators sits above another floor's ladder.
    /// </summary>
    static FloorHolder FloorPrefab(Transform prefabs, string name, bool desk, bool delayedSpawns, bool exit, bool elevators = true)
    {
        GameObject floor = Obj(name, prefabs);
        FloorHolder holder = floor.AddComponent<FloorHolder>();
        // With a hole, Slab splits the 20-wide slab around x -4 ± 0.5. The left piece is centred
        // at -7.25 and is 5.5 wide (x -10 to -4.5). The right piece is centred at 3.25 and is 13.5
        // wide (x -3.5 to 10).
        Slab(floor.transform, elevators);
        // The outer walls (inner faces at x -9.8 and 9.8) are thicker than a teleport's nudge of a blocked landing point.
        Block(floor.transform, "WallLeft", new Vector3(-10.8f, 2f, 1f), new Vector3(2f, 4f, 8f), Ground);
        Block(floor.transform, "WallRight", new Vector3(10.8f, 2f, 1f), new Vector3(2f, 4f, 8f), Ground);
        // Set empty first so the basement, which returns early, still holds an empty array. The
        // floors that go on overwrite it further down.
        Set(holder, "_workerDummies", new Transform[0]);
        // Every template, the basement included, gets a ladder. Each call also makes its own
        // LadderCeilingFill template and assigns it to this holder.
        Ladder(floor.transform, holder, prefabs);
        if (!elevators)
        {
            return holder;
        }
        // The elevator sits at x 7. The enemy spawn point below stands at the same x and is linked
        // to it, so enemies enter from that elevator.
        Elevator elevator = ElevatorPrefab(floor.transform);
        EnemySpawnPoint spawn = Obj("EnemySpawnPoint", floor.transform).AddComponent<EnemySpawnPoint>();
        spawn.transform.localPosition = new Vector3(7f, 1f, 0f);
        Set(spawn, "_elevator", elevator);
        PromotionDoorPrefab(floor.transform);
        Props(floor.transform, prefabs);
        // One bonus-present spawn point per floor with elevators, at x 4 and 2 above the floor.
        Obj("PresentSpawnPoint", floor.transform).AddComponent<BonusPresentSpawnPoint>().transform.localPosition = new Vector3(4f, 2f, 0f);
        Transform[] dummies = new Transform[0];
        // Only desk floors get a worker dummy, at the desk's x of 2. The others keep an empty
        // array.
        if (desk)
        {
            dummies = new[] { Desk(floor.transform, 2f) };
        }
        Set(holder, "_workerDummies", dummies);
        // The ambush floor adds the sleepers and the late present. Two seconds after activation it
        // also sends 2 plain enemies out of this floor's elevator at the spawn point. The enemy
        // list is typed as CharacterMovement, so the enemy template's component is passed.
        if (delayedSpawns)
        {
            Ambush(floor);
            DelayedSpawnEnemies delayed = floor.AddComponent<DelayedSpawnEnemies>();
            Set(delayed, "_delay", 2f);
            Set(delayed, "_spawnOutElevator", elevator);
            Set(delayed, "_enemyCount", 2);
            Set(delayed, "_enemyPrefabs", new[] { Characters.Enemy.GetComponent<CharacterMovement>() });
            Set(delayed, "_spawnPositions", new[] { spawn.transform });
        }
        // Only the roof gets an exit. Its elevator is flagged to become the exit once all enemies
        // are dead, and a door is placed at x 0.
        if (exit)
        {
            Set(elevator, "_becomeExitWhenAllEnemiesDead", true);
            ExitDoor(floor.transform);
        }
        return holder;
    }

    /// <summary>
    /// Makes an empty object on the given layer with a box collider of the given size. Only the
    /// size is set and the collider centre stays at zero, so position is the box's centre. Layer 0
    /// is Unity's default layer, used here for the desk and the chair back.
    /// </summary>
    static GameObject Block(Transform parent, string name, Vector3 position, Vector3 size, int layer)
    {
        GameObject block = Obj(name, parent);
        block.layer = layer;
        block.transform.localPosition = position;
        block.AddComponent<BoxCollider>().size = size;
        return block;
    }

    /// <summary>
    /// sharedMaterial assigns the material asset itself. Lamp uses .material, which gives that
    /// renderer its own copy before its emission colour is changed.
    /// </summary>
    static MeshRenderer Renderer(Transform parent, string name, Material material)
    {
        MeshRenderer renderer = Obj(name, parent).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    /// <summary>
    /// Builds a floor's elevator at x 7, 1.5 up. Its renderers use the frame material, and the same
    /// material doubles as the no-glow material that the interior switches back to.
    /// </summary>
    static Elevator ElevatorPrefab(Transform floor)
    {
        GameObject go = Obj("Elevator", floor);
        go.transform.localPosition = new Vector3(7f, 1.5f, 0f);
        Elevator elevator = go.AddComponent<Elevator>();
        Material normal = LevelAssets.Mat("ElevatorFrame");
        elevator.doors = new[] { Obj("DoorLeft", go.transform), Obj("DoorRight", go.transform) };
        elevator.doors[0].transform.localPosition = new Vector3(-0.7f, 0f, 0.5f);
        elevator.doors[1].transform.localPosition = new Vector3(0.7f, 0f, 0.5f);
        // One slot per entry in doors, two here.
        Set(elevator, "doorOriginalPos", new Vector2[2]);
        GameObject enter = Obj("EnterTrigger", go.transform);
        enter.layer = Collectible;
        BoxCollider trigger = enter.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(1.5f, 3f, 1f);
        ElevatorEnterTrigger enterTrigger = enter.AddComponent<ElevatorEnterTrigger>();
        TextMeshPro press = Obj("PressC", enter.transform).AddComponent<TextMeshPro>();
        press.text = "HOLD C TO RIDE UP";
        press.transform.localPosition = new Vector3(0f, 2f, 0f);
        Set(enterTrigger, "_elevator", elevator);
        Set(enterTrigger, "_pressKeySign", press.gameObject);
        // A public field, so it is assigned directly rather than through Set.
        elevator._enterElevatorTrigger = enter;
        Set(elevator, "_rendererStrongGlow", new Renderer[] { Renderer(go.transform, "Frame", normal) });
        Set(elevator, "_rendererMildGlow", new Renderer[0]);
        Set(elevator, "_materialStrongGlow", LevelAssets.Mat("StrongGlow"));
        Set(elevator, "_materialMildGlow", LevelAssets.Mat("MildGlow"));
        Set(elevator, "_openGlow", Obj("Glow", go.transform).AddComponent<Light>());
        // Empty arrays rather than null leave nothing to activate or retag after use.
        Set(elevator, "_activateAfterUse", new GameObject[0]);
        Set(elevator, "_setTagToIgnoreAfterUse", new GameObject[0]);
        Set(elevator, "_interiorWalls", new[] { Renderer(go.transform, "Interior", normal) });
        Set(elevator, "_glowMaterial", LevelAssets.Mat("InteriorGlow"));
        Set(elevator, "_noGlowMaterial", normal);
        return elevator;
    }

    /// <summary>
    /// A desk on the default layer at z 1.9, with a kinematic chair at z 1.4 in front of it. The
    /// chair's seat is on the ground layer and its back on the default layer. The returned dummy
    /// stands at floor level at the desk's x and becomes the floor's worker dummy.
    /// </summary>
    static Transform Desk(Transform floor, float x)
    {
        GameObject desk = Block(floor, "Desk", new Vector3(x, 0.4f, 1.9f), new Vector3(1.4f, 0.8f, 0.6f), 0);
        GameObject chair = Obj("Chair", floor);
        chair.transform.localPosition = new Vector3(x, 0.5f, 1.4f);
        Rigidbody body = chair.AddComponent<Rigidbody>();
        body.isKinematic = true;
        Block(chair.transform, "Seat", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), Ground);
        Block(chair.transform, "Back", new Vector3(0f, 0.1f, 0f), new Vector3(0.5f, 0.3f, 0.5f), 0);
        OfficeChair officeChair = chair.AddComponent<OfficeChair>();
        Transform butt = Obj("Butt", chair.transform).transform;
        butt.localPosition = new Vector3(0f, 0.3f, 0f);
        Set(officeChair, "_body", body);
        Set(officeChair, "_butt", butt);
        Set(officeChair, "_table", desk);
        Transform dummy = Obj("WorkerDummy", floor).transform;
        dummy.localPosition = new Vector3(x, 0f, 0f);
        return dummy;
    }

    static void PromotionDoorPrefab(Transform floor)
    {
        GameObject go = Obj("PromotionDoor", floor);
        // The door stands at z 1. Its trigger, 1 back along z, ends up at z 0, the depth the hero
        // is placed at.
        go.transform.localPosition = new Vector3(-7f, 0f, 1f);
        PromotionDoor door = go.AddComponent<PromotionDoor>();
        GameObject open = Obj("OpenDoor", go.transform);
        TextMeshPro label = Obj("Sign", open.transform).AddComponent<TextMeshPro>();
        label.text = "PROMOTION";
        GameObject trigger = Obj("DoorTrigger", go.transform);
        trigger.layer = Collectible;
        trigger.transform.localPosition = new Vector3(0f, 1.5f, -1f);
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 3f, 1f);
        Set(door, "_activeDoor", open);
        Set(door, "_activeDoorTrigger", trigger);
        Set(door, "_doorObject", Obj("Door", go.transform).transform);
        Set(door, "_glow", Obj("Glow", go.transform).AddComponent<Light>());
        Set(door, "_star", Obj("Star", go.transform));
        Set(door, "_glowBox", Obj("GlowBox", go.transform));
        Set(door, "_offBox", Obj("OffBox", go.transform));
    }

    /// <summary>
    /// The roof exit: a TriggerDoor at x 0. As with the promotion door, its trigger is offset -1 in
    /// z to reach z 0. It has empty glow renderer arrays.
    /// </summary>
    static void ExitDoor(Transform floor)
    {
        GameObject go = Obj("ExitDoor", floor);
        go.transform.localPosition = new Vector3(0f, 0f, 1f);
        TriggerDoor door = go.AddComponent<TriggerDoor>();
        GameObject open = Obj("OpenExit", go.transform);
        open.layer = Collectible;
        open.transform.localPosition = new Vector3(0f, 1.5f, -1f);
        BoxCollider box = open.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 3f, 1f);
        Obj("Sign", open.transform).AddComponent<TextMeshPro>().text = "EXIT";
        Set(door, "_activeDoor", open);
        Set(door, "_rendererStrongGlow", new Renderer[0]);
        Set(door, "_rendererMildGlow", new Renderer[0]);
    }

    static Camera CameraRig()
    {
        GameObject rig = Obj("CameraRig");
        // The rig starts at y 2, 15 units in front of the floor plane. CameraFloorMovement is on
        // the rig, and the camera is its child.
        rig.transform.position = new Vector3(0f, 2f, -15f);
        rig.AddComponent<CameraFloorMovement>();
        GameObject go = Obj("Main Camera", rig.transform);
        // The MainCamera tag is what Unity's Camera.main looks up.
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<CameraShake>();
        go.AddComponent<CameraManager>();
        return camera;
    }

    // The sky, clouds, storm and lights that ColorsController blends when a floor brings a new colour profile.
    static void Sky(Camera camera, ColorsProfile day)
    {
        GameObject sky = Obj("Sky");
        ColorsController colors = sky.AddComponent<ColorsController>();
        Set(colors, "_baseProfile", day);
        Set(colors, "_skyTop", new[] { Obj("SkyTop", sky.transform).AddComponent<SpriteRenderer>() });
        Set(colors, "_skyBottom", new[] { Obj("SkyBottom", sky.transform).AddComponent<SpriteRenderer>() });
        Set(colors, "_ambientOcclusion", camera.gameObject.AddComponent<SSSAO.SimpleScreenSpaceAmbientOcclusion>());
        GameObject clouds = Obj("Clouds", sky.transform);
        Renderer(clouds.transform, "Cloud", LevelAssets.Mat("Cloud"));
        Set(colors, "_cloudHolder", clouds);
        GameObject storm = Obj("Storm", sky.transform);
        StormSystem system = storm.AddComponent<StormSystem>();
        Set(system, "_lighningStrikes", new[] { Obj("Lightning", storm.transform) });
        Set(system, "_lighningLighting", Obj("LightningLight", storm.transform));
        // The storm is handed to ColorsController inactive. Unlike the nightmare's storm, it has
        // one strike and keeps its default frequency.
        storm.SetActive(false);
        Set(colors, "_stormSystem", storm);
        Set(colors, "_rainParticles", Obj("Rain", sky.transform).AddComponent<ParticleSystem>());
        Set(colors, "_cloudUnderLight", Obj("CloudLight", sky.transform).AddComponent<Light>());
        Set(colors, "_sunLightAtTop", Obj("Sun", sky.transform).AddComponent<Light>());
    }

    /// <summary>
    /// Shared by the office and the nightmare. Particle systems are made as children of the given
    /// object. Clouds, rings, the damage number, crescent, hit impact and attack indicator are made
    /// as templates under prefabs.
    /// </summary>
    static void Effects(GameObject go, Transform prefabs)
    {
        EffectsController effects = go.AddComponent<EffectsController>();
        GameObject number = Obj("DamageNumber", prefabs);
        Set(number.AddComponent<DamageNumber>(), "text", number.AddComponent<TextMeshPro>());
        Set(effects, "_damageNumberPrefab", number.GetComponent<DamageNumber>());
        GameObject crescent = Obj("DamageCrescent", prefabs);
        Renderer(crescent.transform, "Mesh", LevelAssets.Mat("Crescent"));
        Set(effects, "_damageCrescent", crescent);
        foreach (string field in new[] { "_damageEnemyBlood", "_damageHeroBlood", "_damageNeutralBlood", "_heroSparks", "_enemySparks", "_neutralSparks", "_yellowSparks", "_whiteSparks", "_woodChips", "_whiteChips", "_glassChips", "_stinkLines", "_sleepZs" })
        {
            // Each object is named after its field without the leading underscore, so _sleepZs
            // becomes sleepZs.
            Set(effects, field, Obj(field.Substring(1), go.transform).AddComponent<ParticleSystem>());
        }
        GameObject puff = Obj("HitImpact", prefabs);
        Set(effects, "_hitImpactParticle", puff.AddComponent<ParticleSystem>());
        foreach (string field in new[] { "_heroCresentMaterial", "_neutralCresentMaterial", "_heroMaterial", "_heroDamageHilightMaterial", "_enemyMaterial", "_enemyDamageHilightMaterial", "_neutralMaterial", "_neutralDamageHilightMaterial" })
        {
            // Materials are fetched by the same rule; _heroMaterial loads the material named
            // heroMaterial.
            Set(effects, field, LevelAssets.Mat(field.Substring(1)));
        }
        foreach (string field in new[] { "_fartCloud", "_emptyBottle", "_dustCloud", "_dustCloudSmall", "_dustCloudTiny", "_dustCloudDot", "_sleepLine" })
        {
            // These fields take a Rigidbody. The templates float with gravity off and destroy
            // themselves 1 s after being spawned.
            GameObject cloud = Obj(field.Substring(1), prefabs);
            Rigidbody body = cloud.AddComponent<Rigidbody>();
            body.useGravity = false;
            Set(cloud.AddComponent<DestroyAfterTime>(), "time", 1f);
            Set(effects, field, body);
        }
        foreach (string field in new[] { "_whiteRing", "_smallWhiteRing" })
        {
            GameObject ring = Obj(field.Substring(1), prefabs);
            // Rings last half a second.
            Set(ring.AddComponent<DestroyAfterTime>(), "time", 0.5f);
            Set(effects, field, ring);
        }
        GameObject indicator = Obj("AttackIndicator", prefabs);
        AttackIndicator attack = indicator.AddComponent<AttackIndicator>();
        Obj("Sprite", indicator.transform).AddComponent<SpriteRenderer>();
        Obj("Trail", indicator.transform).AddComponent<TrailRenderer>();
        GameObject smooth = Obj("SmoothTrail", indicator.transform);
        smooth.AddComponent<LineRenderer>();
        smooth.AddComponent<ReachableGames.SmoothTrails.SmoothTrails>();
        Set(attack, "_heroColor", new Color(1f, 0.8f, 0.2f));
        Set(attack, "_enemyColor", new Color(1f, 0.2f, 0.2f));
        Set(effects, "_attackIndicator", attack);
        // Special moves add their own effects to the controller last, once the fields above are
        // set.
        SpecialMoves.Effects(effects);
    }

    // One present prefab per reward; a present falls, blinks its last 10 seconds and is collected by touching it.
    static void Presents(PresentSpawner spawner, Transform prefabs)
    {
        // The two arrays pair up by index and must keep the same length and order. Index 3 pairs
        // _receiveHealth with _healthPresentPrefab.
        string[] rewards = { "_receivePromotion", "_receiveMovePurge", "_receiveMoveSwap", "_receiveHealth", "_receiveAmmo", "_receiveEnemies", "_receiveBonusXP" };
        string[] fields = { "_promotionPresentPrefab", "_purgePresentPrefab", "_swapPresentPrefab", "_healthPresentPrefab", "_ammoPresentPrefab", "_trapPresentPrefab", "_xpPresentPrefab" };
        for (int i = 0; i < rewards.Length; i++)
        {
            // Substring(8) drops "_receive", so _receiveHealth makes the template PresentHealth,
            // the name Props looks up.
            GameObject go = Obj("Present" + rewards[i].Substring(8), prefabs);
            go.layer = Collectible;
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            Obj("Sprite", go.transform).AddComponent<SpriteRenderer>();
            Obj("Timer", go.transform).AddComponent<TextMeshPro>();
            BonusPresent present = go.AddComponent<BonusPresent>();
            // Cleared first, then the present's own flag is set. Only the promotion present, index
            // 0, ends with _receivePromotion true.
            Set(present, "_receivePromotion", false);
            Set(present, rewards[i], true);
            Set(present, "_blankPresentSprite", Assets.Sprite("Present"));
            Set(present, "_starPresentSprite", Assets.Sprite("StarPresent"));
            Set(spawner, fields[i], present);
        }
    }

    static void Hud(Transform canvas, Transform prefabs)
    {
        GameObject hud = Ui("HUD", canvas);
        hud.AddComponent<HUDHolder>();

        GameObject health = Ui("Health", hud.transform);
        // Positions are in canvas units from the centre: the health bar sits top left, and the XP
        // bar top centre at y 500.
        health.transform.localPosition = new Vector3(-700f, 480f, 0f);
        HealthBar bar = health.AddComponent<HealthBar>();
        Set(bar, "_healthBar", Picture(health.transform, "Fill").transform);
        Set(bar, "_healthText", Text(health.transform, "Value", ""));
        Set(bar, "_maxHealthText", Text(health.transform, "Max", ""));

        GameObject xp = Ui("XP", hud.transform);
        xp.transform.localPosition = new Vector3(0f, 500f, 0f);
        Text(xp.transform, "Label", "XP");
        Experience experience = xp.AddComponent<Experience>();
        experience.xpBarBack = Picture(xp.transform, "Back");
        experience.xpBarFill = Picture(experience.xpBarBack.transform, "Fill");
        experience.xpBar = experience.xpBarFill.transform;
        // The fill starts at zero width, an empty XP bar.
        experience.xpBar.localScale = new Vector3(0f, 1f, 1f);
        experience.glowMaterial = LevelAssets.Mat("Glow");
        experience.glowBrightMaterial = LevelAssets.Mat("GlowBright");
        // Experience is given the Boss scene as its next scene, the same scene the wipe loads.
        Set(experience, "_nextScene", SceneRef("Boss"));

        TextMeshProUGUI combo = Text(hud.transform, "Combo", "");
        combo.transform.localPosition = new Vector3(700f, 420f, 0f);
        ComboCounter counter = combo.gameObject.AddComponent<ComboCounter>();
        // Five colours, one per combo level from white to magenta.
        Set(counter, "comboLevelColors", new[] { Color.white, Color.yellow, new Color(1f, 0.6f, 0f), Color.red, Color.magenta });
        Set(counter, "_comboLevelUpSounds", new EffectSoundBank[0]);

        GameObject special = Ui("Special", hud.transform);
        special.transform.localPosition = new Vector3(700f, 480f, 0f);
        SpecialAbilities abilities = special.AddComponent<SpecialAbilities>();
        Set(abilities, "audioMixer", new AudioMixer());
        abilities.specialPercentage = Text(special.transform, "Percentage", "0%");
        abilities.readyToUseText = Text(special.transform, "Ready", "SPECIAL READY");
        // The key text is a child of the ready text, so it shows and hides with it.
        abilities.readyToUseInputText = Text(abilities.readyToUseText.transform, "Key", "");
        abilities.slowDownText = Text(special.transform, "SlowDown", "SLOW MOTION");

        GameObject enemyBar = Ui("EnemyHealth", hud.transform);
        enemyBar.transform.localPosition = new Vector3(0f, 440f, 0f);
        EnemyHealthBar enemyHealth = enemyBar.AddComponent<EnemyHealthBar>();
        enemyHealth.barHolder = Ui("Bar", enemyBar.transform);
        enemyHealth.barFill = Picture(enemyHealth.barHolder.transform, "Fill").transform;

        MoveBar(canvas, prefabs);
    }

    // The move list along the bottom of the screen (UpgradeManager moves it up for purge, swap and mutation).
    static void MoveBar(Transform canvas, Transform prefabs)
    {
        GameObject bar = Ui("MoveBar", canvas);
        // Along the bottom of the screen, 460 below the centre.
        bar.transform.localPosition = new Vector3(0f, -460f, 0f);
        UpgradeManager upgrades = bar.AddComponent<UpgradeManager>();
        GameObject moves = Ui("Moves", bar.transform);
        moves.AddComponent<GridLayoutGroup>();
        Set(upgrades, "_moveListParentTransform", moves.transform);
        Set(upgrades, "ammoParent", Ui("Ammo", bar.transform));
        // The ammo template lives under prefabs. The UpgradeManager gets it and a separate Ammo
        // parent on the bar.
        GameObject ammo = Obj("Ammo", prefabs);
        ammo.AddComponent<Ammo>();
        Set(upgrades, "blankAmmo", ammo);
        upgrades.selectedMaterial = LevelAssets.Mat("Selected");
        Set(upgrades, "highlightedMaterial", LevelAssets.Mat("Highlighted"));

        GameObject card = Ui("MoveCard", prefabs);
        card.AddComponent<Image>();
        card.AddComponent<Button>();
        MoveUI move = card.AddComponent<MoveUI>();
        move.moveImage = Picture(card.transform, "Icon");
        move.ammoBar = Picture(Ui("AmmoBar", card.transform).transform, "Fill").transform;
        // The X sprite image is kept as a GameObject to toggle over unavailable moves.
        move.unavailableX = Picture(card.transform, "Unavailable", Assets.Sprite("X")).gameObject;
        move.moveBackgroundUI = new[] { Color.white, Color.gray };
        Set(move, "gradient", new Gradient());
        GameObject border = Ui("Border", card.transform);
        // Borders start hidden on the move card and on every card CardPrefab makes.
        border.SetActive(false);
        Set(move, "cardBorder", border);
        Set(move, "_selectable", card.GetComponent<Button>());
        Set(upgrades, "_moveSetCardPrefab", card);
    }

    static void Screens(Transform canvas, Transform prefabs)
    {
        // Passing true also finds the manager if its object is inactive.
        UpgradeManager upgrades = canvas.GetComponentInChildren<UpgradeManager>(true);
        GameObject screen = Ui("UpgradeScreen", canvas);
        Text(screen.transform, "Heading", "YOU GOT A PROMOTION! CHOOSE AN UPGRADE");
        upgrades.upgradeCardsParent = Ui("Cards", screen.transform).transform;
        GameObject descriptionBox = Ui("DescriptionBox", screen.transform);
        upgrades.cardDescription = Text(descriptionBox.transform, "Description", "");
        // Experience gets the upgrade screen it opens.
        canvas.GetComponentInChildren<Experience>(true).upgradeScreen = screen;
        Set(upgrades, "purgeText", Text(canvas, "PurgeText", "CHOOSE A MOVE TO REMOVE").gameObject);
        Set(upgrades, "swapText", Text(canvas, "SwapText", "CHOOSE TWO MOVES TO SWAP").gameObject);
        // The move card type is the base template. The five passive cards each take their icon
        // from the sprite with the card's name.
        upgrades.upgradeCardPrefab = UpgradeCardPrefab(prefabs, "UpgradeCard", UpgradeCard.UpgradeCardTypes.Move);
        Set(upgrades, "_passiveCards", new[]
        {
            UpgradeCardPrefab(prefabs, "FullHealthCard", UpgradeCard.UpgradeCardTypes.FullHealth),
            UpgradeCardPrefab(prefabs, "FastTrackCard", UpgradeCard.UpgradeCardTypes.ExtraXP),
            UpgradeCardPrefab(prefabs, "RemoveMoveCard", UpgradeCard.UpgradeCardTypes.Purge),
            UpgradeCardPrefab(prefabs, "SwapMovesCard", UpgradeCard.UpgradeCardTypes.Swap),
            UpgradeCardPrefab(prefabs, "ExtraRerollsCard", UpgradeCard.UpgradeCardTypes.ExtraRerolls),
        });
        // The reroll card is an upgrade-state card with a count label.
        GameObject reroll = CardPrefab(prefabs, "ReRollCard", CardState.Upgrade);
        Text(reroll.transform, "Label", "REROLL");
        Set(reroll.AddComponent<ReRollCard>(), "reRollNumber", Text(reroll.transform, "Count", ""));
        Set(upgrades, "reRollPrefab", reroll);

        // The passive, pause, mutate and game-over managers share this one object.
        GameObject managers = Obj("UpgradeScreens");
        PassiveManager passives = managers.AddComponent<PassiveManager>();
        passives.passiveList = LevelAssets.Perks();
        // Perk descriptions write to the same text box as upgrade cards.
        passives.cardDescription = upgrades.cardDescription;
        GameObject bullet = Obj("LuckyBullet", prefabs); // what a kill with the lucky bullet perk may toss up
        Set(bullet.AddComponent<DestroyAfterTime>(), "time", 2f);
        Set(passives, "_luckyBulletPrefab", bullet.AddComponent<Rigidbody>());
        GameObject perk = CardPrefab(prefabs, "PerkCard", CardState.PassiveCard);
        perk.AddComponent<PassiveUI>().cardName = Text(perk.transform, "Name", "");
        passives.emptyPassiveCard = perk;
        managers.AddComponent<PauseMenuContoller>();
        Mutate(managers.AddComponent<MutateManager>(), canvas);
        Pause(managers.AddComponent<PauseMenu>(), canvas);
        GameOver(managers.AddComponent<GameOverUI>(), canvas);
        Wipe(canvas);
    }

    static GameObject CardPrefab(Transform prefabs, string name, CardState state)
    {
        GameObject card = Ui(name, prefabs);
        card.AddComponent<Image>();
        card.AddComponent<Button>();
        Cards cards = card.AddComponent<Cards>();
        cards.cardState = state;
        GameObject border = Ui("Border", card.transform);
        border.SetActive(false);
        Set(cards, "cardBorder", border);
        return card;
    }

    static GameObject UpgradeCardPrefab(Transform prefabs, string name, UpgradeCard.UpgradeCardTypes type)
    {
        GameObject go = CardPrefab(prefabs, name, CardState.Upgrade);
        UpgradeCard card = go.AddComponent<UpgradeCard>();
        card.upgradeCardTypes = type;
        card.iconPlaceHolder = Picture(go.transform, "Icon");
        card.cardName = Text(go.transform, "Name", "");
        card.passiveIcon = Assets.Sprite(name);
        return go;
    }

    static void Mutate(MutateManager mutate, Transform canvas)
    {
        GameObject screen = Ui("MutateScreen", canvas);
        Text(screen.transform, "Heading", "MUTATION! CHOOSE A MOVE TO MUTATE");
        screen.SetActive(false);
        Set(mutate, "_mutationScreen", screen);
        Set(mutate, "_moveIcon", Picture(screen.transform, "MoveIcon"));
        Set(mutate, "_moveName", Text(screen.transform, "MoveName", ""));
        Set(mutate, "_mutationIcon", Picture(screen.transform, "MutationIcon"));
        Set(mutate, "_mutationName", Text(screen.transform, "MutationName", ""));
        Set(mutate, "_noMove", Assets.Sprite("NoMutation"));
        GameObject description = Ui("MutationDescription", screen.transform);
        Set(mutate, "_mutateDescription", description);
        Set(mutate, "_mutateDescriptionText", Text(description.transform, "Text", ""));
    }

    static void Pause(PauseMenu pause, Transform canvas)
    {
        GameObject screen = Ui("PauseScreen", canvas);
        Text(screen.transform, "Heading", "PAUSED");
        // The main-menu button gets no target or method from Button. Instead a GameOverButton
        // loads Title. Resume passes the PauseMenu and its TogglePauseMenu.
        GameObject mainMenu = Button(screen.transform, "MainMenu", "MAIN MENU", null, null);
        GameOverButton toTitle = mainMenu.AddComponent<GameOverButton>();
        Set(toTitle, "isArchetype", true);
        Set(toTitle, "_nextScene", SceneRef("Title"));
        Button(screen.transform, "Resume", "RESUME", pause, "TogglePauseMenu");
        // Hidden only after its children are built, so the PauseMenu starts with the screen
        // closed.
        screen.SetActive(false);
        Set(pause, "_pauseMenuScreen", screen);
        Set(pause, "_mainMenuButton", mainMenu);
    }

    // Game over: retry this level, choose another archetype, see the unlocks, or quit (GameOverUI shows two of them).
    static void GameOver(GameOverUI gameOver, Transform canvas)
    {
        GameObject screen = Ui("GameOverScreen", canvas);
        Text(screen.transform, "Heading", "GAME OVER");
        gameOver.gameoverScreen = screen;
        gameOver.promotionLevel = Text(screen.transform, "Promotions", "");
        GameObject[] buttons =
        {
            GameOverCard(screen.transform, "Retry", "RETRY", false, OfficeScene, false),
            GameOverCard(screen.transform, "NewArchetype", "CHOOSE ARCHETYPE", true, "Archetype", false),
            GameOverCard(screen.transform, "Unlocks", "SEE WHAT YOU UNLOCKED", true, "Unlock", false),
            GameOverCard(screen.transform, "Quit", "QUIT", true, null, true),
        };
        Set(gameOver, "buttons", buttons);
    }

    static GameObject GameOverCard(Transform screen, string name, string label, bool archetype, string scene, bool quit)
    {
        // Unlike other cards, these are parented to the screen itself, not to prefabs, so they are
        // live scene objects.
        GameObject card = CardPrefab(screen, name, CardState.Upgrade);
        Text(card.transform, "Label", label);
        GameOverButton button = card.AddComponent<GameOverButton>();
        Set(button, "isArchetype", archetype);
        Set(button, "_nextScene", scene == null ? null : SceneRef(scene));
        Set(button, "isQuitButton", quit);
        return card;
    }

    /// <summary>
    /// The level's wipe, built like the nightmare's SceneWipe but with its next scene fixed to Boss
    /// and no object returned.
    /// </summary>
    static void Wipe(Transform canvas)
    {
        GameObject go = Obj("SceneWipe");
        SceneFadeOutWipe wipe = go.AddComponent<SceneFadeOutWipe>();
        Set(wipe, "_holeTransform", Obj("Hole", go.transform).transform);
        Set(wipe, "_camera", Obj("WipeCamera", go.transform).AddComponent<Camera>());
        Set(wipe, "_loadingText", Text(canvas, "Loading", "LOADING...").gameObject);
        Set(wipe, "_nextScene", SceneRef("Boss"));
    }
}
