/*
 * Assembles the boss level at runtime. Play managers, presents, effects and the hero come first,
 * then the lit roof, the boss with his health triggers, the reinforcement waves, the receptionist
 * and the helicopter, and last the canvas screens and scene links. Each health threshold is its
 * own CharacterHealthTrigger component holding one flag and one line of speech, so the boss
 * carries five of them. Boss animations are ScriptableObject states made fresh by BossState. The
 * boss's Health is handed to the wave spawner as its _untilDead target.
 */
using TMPro;
using UnityEngine;

// The boss level (where the office level's exit leads): the boss on the roof, his receptionist by the door. His health
// thresholds make him talk, rage, change his moves, drop a present, bring the storm; reinforcements jump onto the roof
// by his health; knocked off the roof, his helicopter brings him back; his death slows time and brings the victory
// screen.
public static partial class Scenes
{
    static void Boss()
    {
        GameObject managers = PlayManagers();
        // Gives the unlock manager the upgrade moves as its always-unlocked set.
        managers.GetComponent<UnlockManager>()._alwaysUnlockedMoves = LevelAssets.UpgradeMoves();
        Transform prefabs = Prefabs();
        Presents(managers.AddComponent<PresentSpawner>(), prefabs);
        Effects(Obj("Effects"), prefabs);
        // No elevator brings the hero back up here: a fall off the roof ends the run.
        Characters.Hero(new Vector3(-4f, 0.1f, 0f)).gameObject.AddComponent<KillOutOfScreen>();
        // The dusk colours go to both the sky and the building; the half-health trigger carries a
        // second profile, Storm.
        ColorsProfile dusk = LevelAssets.Colors("Dusk", new Color(0.9f, 0.5f, 0.3f), false);
        Sky(CameraRig(), dusk);
        Building(Roof(prefabs), dusk);

        // The boss stands at x 4, the hero at -4 and the receptionist at -6.5. All three are
        // inside the roof's -8..8 span and 0.1 above its top surface.
        CharacterMovement boss = BossCharacter(new Vector3(4f, 0.1f, 0f));
        Reinforcements(boss.GetComponent<Health>());
        Secretary(new Vector3(-6.5f, 0.1f, 0f));
        Helicopter();

        Transform canvas = Canvas();
        Hud(canvas, prefabs);
        Screens(canvas, prefabs);
        // A trigger that ends the level wipes to the unlocks after the run.
        Set(RootWipe(), "_nextScene", SceneRef("Unlock"));
        Victory(canvas);
        Events();
    }

    /// <summary>
    /// Returns the first scene root that carries a SceneFadeOutWipe, or null when none does.
    /// </summary>
    static SceneFadeOutWipe RootWipe()
    {
        foreach (GameObject root in _roots)
        {
            if (root.GetComponent<SceneFadeOutWipe>() != null)
            {
                return root.GetComponent<SceneFadeOutWipe>();
            }
        }
        return null;
    }

    // The roof: a slab 16 wide with open edges (a character thrown over falls off the building), present spawn points.
    static FloorHolder Roof(Transform prefabs)
    {
        GameObject floor = Obj("BossRoof", prefabs);
        FloorHolder holder = floor.AddComponent<FloorHolder>();
        // An empty dummy array, because the roof holds no workers.
        Set(holder, "_workerDummies", new Transform[0]);
        // A centre y of -0.1 and a height of 0.2 put the slab's top at y 0. At 16 wide it spans x
        // -8 to 8, and a centre z of 1 with a depth of 8 spans z -3 to 5, covering the characters'
        // z 0 plane.
        Block(floor.transform, "Slab", new Vector3(0f, -0.1f, 1f), new Vector3(16f, 0.2f, 8f), Ground);
        // The present spawn points float 2 above the roof, 3 to either side of its centre.
        Obj("PresentSpawnLeft", floor.transform).AddComponent<BonusPresentSpawnPoint>().transform.localPosition = new Vector3(-3f, 2f, 0f);
        Obj("PresentSpawnRight", floor.transform).AddComponent<BonusPresentSpawnPoint>().transform.localPosition = new Vector3(3f, 2f, 0f);
        return holder;
    }

    static CharacterMovement BossCharacter(Vector3 position)
    {
        // The boss gets 12 health and is worth 100 xp, against 3 and 10 for a plain enemy;
        // AdjustHealthBasedOnDifficulty is added on top of that.
        CharacterMovement boss = Characters.EnemyAt(position, 12f, 100);
        boss.gameObject.name = "Boss";
        // The boss flag is set on both Unit and Health.
        Set(boss.GetComponent<Unit>(), "_isBoss", true);
        Set(boss.GetComponent<Health>(), "isBoss", true);
        boss.gameObject.AddComponent<AdjustHealthBasedOnDifficulty>();
        boss.gameObject.AddComponent<HealthBarAssignment>();
        boss.gameObject.AddComponent<TeleportBossToHelicopter>();
        TalkingHead(boss);
        // The intro fires 1.5 after start and plays a 0.8-long taunt state with the laugh sound
        // bank, fetched by name through Assets.
        DelayedTalking intro = boss.gameObject.AddComponent<DelayedTalking>();
        Set(intro, "_delay", 1.5f);
        Set(intro, "message", "SO YOU'RE THE NEW HIRE? YOU'RE FIRED!");
        Set(intro, "playState", BossState("Boss Taunt", "Taunt", 0.8f));
        Set(intro, "_voiceLine", Assets.Sound("Boss Laugh"));

        // On 12 health the threshold fractions fall at 9 (three quarters), 6 (half) and 3
        // (quarter).
        Threshold(boss, "_triggerWhenHurt", "SECURITY!");
        CharacterHealthTrigger rage = Threshold(boss, "_triggerWhenThreeQuartersHealth", "NOW I'M ANGRY!");
        Set(rage, "_delay", 0.7f);
        Set(rage, "_playMovementState", BossState("Boss Rage", "Rage", 1f));
        // At three quarters the boss's close-range moves are replaced by the single kick.
        Set(rage, "_newCloseRangeMoves", new CharacterMovementState[] { BossKick() });
        CharacterHealthTrigger half = Threshold(boss, "_triggerWhenHalfHealth", "TAKE A BONUS AND GET OUT!");
        // At half health the present flag is switched on and the storm colour profile is set.
        Set(half, "_spawnPresent", true);
        Set(half, "_colorProfile", LevelAssets.Colors("Storm", new Color(0.2f, 0.2f, 0.3f), true));
        Threshold(boss, "_triggerWhenQuarterHealth", "YOU'LL NEVER WORK IN THIS TOWN AGAIN!");
        CharacterHealthTrigger death = Threshold(boss, "_triggerWhenDead", "MY... CORNER... OFFICE...");
        // Death slows time and raises the victory screen that Victory builds.
        Set(death, "_timeSlow", true);
        Set(death, "_victory", true);
        return boss;
    }

    /// <summary>
    /// Adds a fresh trigger on every call, so one character can hold several. The when string names
    /// the flag field to switch on.
    /// </summary>
    static CharacterHealthTrigger Threshold(CharacterMovement character, string when, string speech)
    {
        CharacterHealthTrigger trigger = character.gameObject.AddComponent<CharacterHealthTrigger>();
        Set(trigger, when, true);
        Set(trigger, "_playSpeech", speech);
        return trigger;
    }

    /// <summary>
    /// Every state made here plays its full-body animation for a fixed duration, always exits,
    /// cannot be interrupted and takes full control. Only the name, animation and duration differ
    /// between them.
    /// </summary>
    static TemporaryMovementState BossState(string name, string animation, float duration)
    {
        TemporaryMovementState state = ScriptableObject.CreateInstance<TemporaryMovementState>();
        state.name = name;
        state.fullBodyAnimationState = animation;
        state.duration = duration;
        state.alwaysExitState = true;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static TemporaryMovementState BossKick()
    {
        TemporaryMovementState kick = BossState("Boss Kick", "Kick", 0.45f);
        // The kick adds 2 melee damage from a leg to the shared boss-state settings, and it is
        // built anew on each call.
        kick.damageData = Moves.Damage("Enemy Boss Kick Damage", 2f, DamageType.Melee, DamageSourceType.Leg, false);
        return kick;
    }

    // A mouth on the character's head (TalkingHead) and the speech bubble above it.
    static void TalkingHead(CharacterMovement character)
    {
        // The mouth parts hang off the head so that they follow its motion; the speech bubble
        // hangs off the character root instead.
        Transform head = character.Head.transform;
        GameObject mouth = Obj("TalkingHead", head);
        TalkingHead talking = mouth.AddComponent<TalkingHead>();
        MeshRenderer sphere = Obj("Sphere", mouth.transform).AddComponent<MeshRenderer>();
        GameObject top = Obj("TopHalf", mouth.transform);
        Set(talking, "_sphereRenderer", sphere);
        Set(talking, "_topHalfHolder", top);
        Set(talking, "_topHalfPivot", Obj("TopPivot", top.transform).transform);
        Set(talking, "_bottomHalfPivot", Obj("BottomPivot", mouth.transform).transform);

        GameObject bubble = Obj("SpeechBubble", character.transform);
        SpeechBubble speech = bubble.AddComponent<SpeechBubble>();
        Transform follow = Obj("BubblePoint", bubble.transform).transform;
        // The follow point is placed once, 0.8 above where the head is at build time. As a child
        // of the bubble it then moves with the character, not with the head.
        follow.position = head.position + new Vector3(0f, 0.8f, 0f);
        Obj("Text", bubble.transform).AddComponent<TextMeshPro>();
        Set(speech, "followObject", follow);
        Set(speech, "_leftBubbleSide", Obj("Left", bubble.transform).transform);
        Set(speech, "_rightBubbleSide", Obj("Right", bubble.transform).transform);
        Set(talking, "_bubble", speech);
    }

    // Waves by the boss's health: security while he is above half, then interns; they jump in over the far edge.
    static void Reinforcements(Health boss)
    {
        GameObject go = Obj("Reinforcements");
        SpawnWavesOfEnemies waves = go.AddComponent<SpawnWavesOfEnemies>();
        // Both waves spawn copies of the one enemy prefab; only their names, counts and health
        // bands differ.
        CharacterMovement[] enemies = { Characters.Enemy.GetComponent<CharacterMovement>() };
        Set(waves, "_untilDead", boss);
        Set(waves, "_delay", 2f);
        // With 12 boss health, Security (count 2, delay 8) applies while his normalized health is
        // between 0.5 and 1, that is 6 to 12. Interns (count 3, delay 8) apply between 0 and 0.5.
        Set(waves, "_enemyWaves", new[]
        {
            new EnemyWaveData { name = "Security", delay = 8f, count = 2, enemyPrefabs = enemies, whileNormalizedHealthAbove = 0.5f, whileNormalizedHealthBelow = 1f },
            new EnemyWaveData { name = "Interns", delay = 8f, count = 3, enemyPrefabs = enemies, whileNormalizedHealthAbove = 0f, whileNormalizedHealthBelow = 0.5f },
        });
        // Two spawn heights at x 7.5, just inside the roof's right edge at 8.
        Transform low = Obj("SpawnLow", go.transform).transform;
        low.position = new Vector3(7.5f, 1.5f, 0f);
        Transform high = Obj("SpawnHigh", go.transform).transform;
        high.position = new Vector3(7.5f, 2.5f, 0f);
        Set(waves, "_spawnPositions", new[] { low, high });
        // Spawned enemies start with a velocity of 3 along x and 3 up.
        Set(waves, "_startVelocity", new Vector3(3f, 3f, 0f));
    }

    // The receptionist by the roof door: greets the hero, and turns on the hero when hit.
    static void Secretary(Vector3 position)
    {
        // The receptionist has 3 health and 10 xp and stays neutral until the hurt trigger below
        // sets _becomeEnemy.
        CharacterMovement secretary = Characters.EnemyAt(position, 3f, 10);
        secretary.gameObject.name = "Secretary";
        Set(secretary.GetComponent<Unit>(), "_factionType", FactionType.Neutral);
        TalkingHead(secretary);
        DelayedTalking greeting = secretary.gameObject.AddComponent<DelayedTalking>();
        Set(greeting, "_delay", 0.5f);
        Set(greeting, "message", "MR. BIGGS WILL SEE YOU NOW.");
        CharacterHealthTrigger angry = Threshold(secretary, "_triggerWhenHurt", "HOW DARE YOU!");
        Set(angry, "_becomeEnemy", true);
    }

    // The boss's helicopter: waits above the screen, comes down for a boss who fell, lets him drop back on the roof.
    static void Helicopter()
    {
        GameObject go = Obj("Helicopter");
        // Parked at y 6; the railing hangs 1.2 below the body, at y 4.8.
        go.transform.position = new Vector3(0f, 6f, 0f);
        BossHelicopter helicopter = go.AddComponent<BossHelicopter>();
        GameObject body = Obj("Body", go.transform);
        Obj("Hull", body.transform).AddComponent<MeshRenderer>();
        Transform railing = Obj("Railing", body.transform).transform;
        railing.localPosition = new Vector3(0f, -1.2f, 0f);
        Set(helicopter, "_helicopterHolder", body);
        Set(helicopter, "_railing", railing);
        Set(helicopter, "_railingGripLeft", Grip(railing, -0.3f));
        Set(helicopter, "_railingGripRight", Grip(railing, 0.3f));
        // The clinging state lasts 10, far longer than the other boss states.
        Set(helicopter, "_clingToState", BossState("Cling To Helicopter", "ClingToHelicopter", 10f));
    }

    /// <summary>
    /// The side is picked by sign: a negative x is left, and zero or a positive x is right. The
    /// body is kinematic, so gravity and forces leave it fixed on the railing.
    /// </summary>
    static Rigidbody Grip(Transform railing, float x)
    {
        GameObject grip = Obj(x < 0 ? "GripLeft" : "GripRight", railing);
        grip.transform.localPosition = new Vector3(x, 0f, 0f);
        Rigidbody body = grip.AddComponent<Rigidbody>();
        body.isKinematic = true;
        return body;
    }

    static void Victory(Transform canvas)
    {
        GameObject screen = Ui("VictoryScreen", canvas);
        Text(screen.transform, "Heading", "VICTORY! THE CORNER OFFICE IS YOURS");
        // Both buttons are GameOverButtons with isArchetype on; they differ only in the scene they
        // open, Unlock or Title.
        GameObject unlocks = Button(screen.transform, "SeeUnlocks", "SEE WHAT YOU UNLOCKED", null, null);
        Set(unlocks.AddComponent<GameOverButton>(), "isArchetype", true);
        Set(unlocks.GetComponent<GameOverButton>(), "_nextScene", SceneRef("Unlock"));
        GameObject title = Button(screen.transform, "MainMenu", "MAIN MENU", null, null);
        Set(title.AddComponent<GameOverButton>(), "isArchetype", true);
        Set(title.GetComponent<GameOverButton>(), "_nextScene", SceneRef("Title"));
        // The VictoryScreen component sits on its own object and holds the screen plus the unlocks
        // button as the first selection.
        VictoryScreen victory = Obj("Victory").AddComponent<VictoryScreen>();
        Set(victory, "_victoryScreen", screen);
        Set(victory, "_firstSelected", unlocks);
    }
}
