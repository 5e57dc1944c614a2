/*
 * Builds the movement states, animation clips and prefabs behind the special and weapon moves, for
 * Moves and the scene builders to use. Make turns a move's display name into a new state whose
 * full-body animation names one of the clips that AddClips appends to the characters' controller.
 * Those clips' events carry AnimationMessageData and effect values built through Assets.Get.
 * Projectile and Effects hand the shot and effect prefabs to the weapon visibility and
 * EffectsController. All prefabs hang under an inactive holder that is remade once a scene change
 * has destroyed it.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// The special and weapon moves (Moves.Move asks here first): their states, the clips whose events call
// SendAnimationMessages with plain AnimationMessageData, and the prefabs they fire or spawn (bullet, mail bomb,
// explosion, black hole, mind ring, poo). Force moves push enemies with 0 damage; weapons hurt with their DamageData.
public static class SpecialMoves
{
    /// <summary>
    /// Holder of the prefab templates; read only through Prefabs, which recreates it when Unity
    /// reports it destroyed.
    /// </summary>
    static Transform _prefabs;
    /// <summary>
    /// Kept as a field so that Effects can set this event's object parameter to the current scene's
    /// black hole prefab after the clip holding it was built.
    /// </summary>
    static readonly AnimationEvent _spawnBlackHole = Moves.Event(0.2f, "SpawnObjectAtHands");

    // The move of that name, or null when it is none of these.
    public static CharacterMovementState Make(string name)
    {
        // Each case builds a new ScriptableObject state. The Timed durations equal their clip
        // lengths in AddClips, such as Earthquake 1 s for the 1 s GroundSlam clip, so the state
        // ends when its animation does.
        switch (name)
        {
            case "Shout":
                return Timed("Shout", 0.6f);
            case "Force Push":
                return Timed("ForcePush", 0.5f);
            case "Egg Mayo Fart":
                return Timed("FartEggMayo", 0.8f);
            case "Gossip":
                return Timed("Gossip", 0.6f);
            case "Yawn":
                return Timed("Yawn", 0.8f);
            case "Mob Justice":
                return Timed("MobJustice", 0.6f);
            case "Mind Blast":
                return Timed("MindBlast", 0.6f);
            case "Levitate":
                return Timed("Levitate", 0.6f);
            case "Earthquake":
                return Timed("GroundSlam", 1f);
            case "Thunder Clap":
                return Timed("ThunderClap", 0.5f);
            case "Black Hole":
                return Timed("BlackHole", 0.6f);
            case "Teleport":
                // Teleport has its own state and a 0.3 s clip with no events.
                TeleportMovementState teleport = State<TeleportMovementState>("Teleport");
                teleport.teleportTime = 0.3f;
                teleport.teleportDistance = 3f;
                teleport.slowAmount = 10f;
                teleport.teleportSound = Assets.Sound("Teleport");
                return teleport;
            case "Pistol":
                FireGunMovementState pistol = State<FireGunMovementState>("FireGun");
                // The pistol gets 6 shots. Its 0.25 s FireGun clip fires through PerformAction and
                // spends ammo through UseAmmo, both at 0.08 s.
                pistol.isGun = true;
                pistol.maxAmmo = 6;
                return pistol;
            case "Machine Gun":
                // The machine gun's clip fires three times, at 0.1, 0.2 and 0.3 s, within its 0.5
                // s duration, with 9 as its maximum ammo.
                TemporaryMovementState machineGun = Timed("MachineGun", 0.5f);
                machineGun.isGun = true;
                machineGun.maxAmmo = 9;
                return machineGun;
            case "Mail Bomb":
                TemporaryMovementState bomb = Timed("MailBomb", 0.5f);
                bomb.maxAmmo = 2;
                return bomb;
            case "Reload":
                ReloadMovementState reload = State<ReloadMovementState>("Reload");
                // The value 2 is stored in reloadForMovesCount; how ReloadMovementState uses it is
                // not shown here.
                reload.reloadForMovesCount = 2;
                return reload;
            case "Coffee Break":
                ExperienceIncreaseMovementState coffee = State<ExperienceIncreaseMovementState>("CoffeeDrink");
                coffee.numberOfDeaths = 3;
                coffee.maxAmmo = 1;
                return coffee;
        }
        // Names that are not listed here fall through to null, so Moves.Move can try its own moves
        // next.
        return null;
    }

    // The clips of these moves, added to the characters' animator controller.
    public static void AddClips(RuntimeAnimatorController controller)
    {
        // Starts from the controller's existing clips so that the basic moves stay; the new clips
        // are appended after them.
        List<AnimationClip> clips = new List<AnimationClip>(controller.animationClips)
        {
            Moves.Clip("Shout", 0.6f, Moves.Event(0.1f, "Shout", ShoutData), Moves.Event(0.12f, "ForcePush", ShoutData)),
            Moves.Clip("ForcePush", 0.5f, Moves.Event(0.05f, "PushHandsForward"), Moves.Event(0.1f, "ForcePush", PushData)),
            Moves.Clip("FartEggMayo", 0.8f, Moves.Event(0.1f, "MakeFart", EggMayoData)),
            Moves.Clip("Gossip", 0.6f, Moves.Event(0.05f, "Talk", 0.8f), Moves.Event(0.2f, "CauseGossip", GossipData)),
            Moves.Clip("Yawn", 0.8f, Moves.Event(0.05f, "Talk", 1f), Moves.Event(0.1f, "CreateSleepZ"), Moves.Event(0.3f, "CauseSleepiness", SleepData)),
            Moves.Clip("MobJustice", 0.6f, Moves.Event(0.05f, "Talk", 1f), Moves.Event(0.2f, "CauseMobJustice", MobData)),
            Moves.Clip("MindBlast", 0.6f, Moves.Event(0.2f, "CauseFloorWideHeadaches")),
            Moves.Clip("Headache", 2f),
            Moves.Clip("Levitate", 0.6f, Moves.Event(0.2f, "LevitateEverything", LevitateData)),
            Moves.Clip("GroundSlam", 1f, Moves.Event(0.02f, "JumpUp", 5.5f), Moves.Event(0.15f, "SetupEarthquakeSlam")),
            Moves.Clip("ThunderClap", 0.5f, Moves.Event(0.2f, "CauseThunderClap", 8f)),
            Moves.Clip("BlackHole", 0.6f, _spawnBlackHole),
            Moves.Clip("Teleport", 0.3f),
            Moves.Clip("FireGun", 0.25f, Moves.Event(0.02f, "StartWeaponTargetting"), Moves.Event(0.08f, "PerformAction"), Moves.Event(0.08f, "UseAmmo")),
            Moves.Clip("MachineGun", 0.5f, Moves.Event(0.02f, "ShowWeapon", (int)WeaponType.MachineGun), Moves.Event(0.03f, "StartWeaponTargetting"), Moves.Event(0.1f, "FireWeapon"), Moves.Event(0.2f, "FireWeapon"), Moves.Event(0.3f, "FireWeapon")),
            Moves.Clip("MailBomb", 0.5f, Moves.Event(0.05f, "ShowWeapon", (int)WeaponType.MailBomb), Moves.Event(0.2f, "FireWeapon")),
            Moves.Clip("Reload", 0.5f, Moves.Event(0.3f, "PerformAction"), Moves.Event(0.45f, "ExitState")),
            Moves.Clip("CoffeeDrink", 0.6f, Moves.Event(0.05f, "ShowWeapon", (int)WeaponType.CoffeeMugDrink), Moves.Event(0.3f, "PerformAction"), Moves.Event(0.55f, "ExitState")),
        };
        // The whole array is assigned back, because adding items to the list does not change the
        // controller.
        controller.animationClips = clips.ToArray();
    }

    // What a weapon of CharacterWeaponVisibility fires (its field name), or null.
    public static Projectile Projectile(string weapon)
    {
        // The keys are CharacterWeaponVisibility field names. The pistol and the machine gun share
        // one bullet prefab.
        switch (weapon)
        {
            case "pistol":
            case "machineGun":
                return Bullet;
            case "mailBomb":
                return MailBomb;
        }
        // Any other weapon fires nothing from here.
        return null;
    }

    // The effect prefabs EffectsController spawns for these moves; and the black hole, a prefab of this scene, for
    // the clip that spawns it (prefabs go with the scene that loaded them).
    public static void Effects(EffectsController effects)
    {
        // This has to run before the BlackHole clip plays, or its SpawnObjectAtHands event carries
        // no object.
        _spawnBlackHole.objectReferenceParameter = BlackHole;
        Scenes.Set(effects, "_mindAttackRing", MindRing);
        Scenes.Set(effects, "_pooProjectile", Poo);
        Scenes.Set(effects, "_earthquakeSound", Assets.Sound("Earthquake"));
    }

    /// <summary>
    /// Each data property goes through Data, which builds the asset under its quoted name with
    /// Assets.Get.
    /// </summary>
    static AnimationMessageData ShoutData => Data("Shout Data", d =>
    {
        d.time = 0.5f;
        d.range = 3f;
        // Shout pushes with less force than Force Push (10,3 against 14,4) but reaches 3 units
        // instead of 2.5, with the extra time field and the vocal flag.
        d.force = new Vector3(10f, 3f, 0f);
        d.speed = 3f;
        d.isVocalEffect = true;
    });

    static AnimationMessageData PushData => Data("Force Push Data", d =>
    {
        d.range = 2.5f;
        d.force = new Vector3(14f, 4f, 0f);
        d.speed = 4f;
    });

    static AnimationMessageData EggMayoData => Data("Egg Mayo Fart Data", d =>
    {
        d.time = 0.3f;
        d.speed = 10f;
        // The negative x force and direction set the push opposite in sign on x to Shout and Push,
        // with a positive y lift.
        d.force = new Vector3(-20f, 10f, 0f);
        d.direction = new Vector3(-1f, 0.5f, 0f);
        d.specialEffect = true;
    });

    static AnimationMessageData GossipData => Data("Gossip Data", d =>
    {
        d.range = 5f;
        d.time = 4f;
        // Gossip's targets within 5 units are put in the stunned idle state; 4 is its time value.
        d.playMovementState = Moves.IdleStunned;
    });

    static AnimationMessageData SleepData => Data("Sleep Data", d =>
    {
        d.range = 5f;
        d.speed = 2f;
        d.time = 3f;
        // A yawn reaches 5 units and sends its targets to Sleeping, defined below, with a time
        // value of 3.
        d.playMovementState = Sleeping;
    });

    static AnimationMessageData MobData => Data("Mob Justice Data", d => d.time = 5f);

    static AnimationMessageData LevitateData => Data("Levitate Data", d =>
    {
        d.time = 2f;
        // Levitate sets both an instant upward push of 4 and an upward force of 12, with a time of
        // 2.
        d.instantForce = new Vector3(0f, 4f, 0f);
        d.force = new Vector3(0f, 12f, 0f);
        d.sound = Assets.Sound("Levitate");
    });

    // What a mind blast gives every enemy on the floor (CharacterMovement.headacheState): holding its head, 2 s.
    public static TemporaryMovementState Headache => Assets.Get("Headache", () => Timed("Headache", 2f));

    // Where a yawn puts the enemies it reaches: standing asleep while their stun lasts.
    static StunnedMovementState Sleeping => Assets.Get("Sleeping", () =>
    {
        // State already sets canInterrupt and takeFullControl to these values; getUpState sets
        // which state follows the sleep.
        StunnedMovementState state = State<StunnedMovementState>("Sleeping");
        state.getUpState = Moves.GetUp;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    static Projectile Bullet => Assets.Get("Bullet", () =>
    {
        // Bullets fly straight with gravity off. Their 1.5 s life replaces Shot's default of 2 s,
        // so at 15 units/s a bullet covers about 22.5 units if its speed holds.
        Projectile bullet = Shot("Bullet", 0.05f, Moves.Damage("Bullet Damage", 1f, DamageType.Bullet, DamageSourceType.Arm, true));
        bullet.GetComponent<Rigidbody>().useGravity = false;
        Scenes.Set(bullet, "_speed", 15f);
        Scenes.Set(bullet, "_life", 1.5f);
        return bullet;
    });

    // Thrown in an arc; blows up where it lands or hits.
    static Projectile MailBomb => Assets.Get("MailBomb", () =>
    {
        // Gravity stays on and speed is not maintained, so the bomb starts at 6 forward plus 3
        // upward and falls in an arc. One explosion prefab serves both ground and air impacts.
        Projectile bomb = Shot("MailBomb", 0.12f, Moves.Damage("Mail Bomb Damage", 1f, DamageType.Bullet, DamageSourceType.Arm, true));
        Scenes.Set(bomb, "_speed", 6f);
        Scenes.Set(bomb, "_maintainSpeed", false);
        Scenes.Set(bomb, "_additionYStartingVelocity", 3f);
        Scenes.Set(bomb, "_spawnExplosionGroundOnDestroy", Explosion);
        Scenes.Set(bomb, "_spawnExplosionAirOnDestroy", Explosion);
        return bomb;
    });

    static Projectile Poo => Assets.Get("Poo", () =>
    {
        // The poo is the only shot that uses DamageSourceType.Leg. It keeps gravity and the 2 s
        // default life.
        Projectile poo = Shot("Poo", 0.08f, Moves.Damage("Poo Damage", 1f, DamageType.Bullet, DamageSourceType.Leg, true));
        Scenes.Set(poo, "_speed", 12f);
        Scenes.Set(poo, "_maintainSpeed", false);
        return poo;
    });

    /// <summary>
    /// Shared base for the shots: a sphere collider of the given radius, a 0.3 kg body, and a
    /// Projectile with a 2 s life and the damage given.
    /// </summary>
    static Projectile Shot(string name, float radius, DamageData damage)
    {
        GameObject go = Scenes.Obj(name, Prefabs);
        go.AddComponent<SphereCollider>().radius = radius;
        go.AddComponent<Rigidbody>().mass = 0.3f;
        Projectile projectile = go.AddComponent<Projectile>();
        Scenes.Set(projectile, "_life", 2f);
        Scenes.Set(projectile, "_damage", damage);
        return projectile;
    }

    static Explosion Explosion => Assets.Get("Explosion", () =>
    {
        GameObject go = Scenes.Obj("Explosion", Prefabs);
        // The kinematic body keeps the explosion still while its 2.5 range applies 3 Force damage.
        go.AddComponent<Rigidbody>().isKinematic = true;
        Explosion explosion = go.AddComponent<Explosion>();
        DamageData damage = Moves.Damage("Explosion Damage", 3f, DamageType.Force, DamageSourceType.Arm, true);
        Scenes.Set(explosion, "_range", 2.5f);
        Scenes.Set(explosion, "_damage", damage);
        Scenes.Set(explosion, "_explosionSound", Assets.Sound("Explosion"));
        Scenes.Set(explosion, "_explosionLight", Scenes.Obj("Light", go.transform).AddComponent<Light>());
        Scenes.Set(explosion, "_particles", Scenes.Obj("Particles", go.transform).transform);
        return explosion;
    });

    // Pulls the enemies within 4 units of it off their feet for its 2 seconds.
    static GameObject BlackHole => Assets.Get("BlackHole", () =>
    {
        GameObject go = Scenes.Obj("BlackHole", Prefabs);
        go.AddComponent<BlackHoleSuction>();
        // DestroyAfterTime removes each spawned black hole after 2 seconds.
        Scenes.Set(go.AddComponent<DestroyAfterTime>(), "time", 2f);
        return go;
    });

    static MindAttackRing MindRing => Assets.Get("MindAttackRing", () =>
    {
        GameObject go = Scenes.Obj("MindAttackRing", Prefabs);
        MindAttackRing ring = go.AddComponent<MindAttackRing>();
        GameObject sprite = Scenes.Obj("Ring", go.transform);
        Scenes.Set(ring, "_maskTransform", Scenes.Obj("Mask", go.transform).transform);
        Scenes.Set(ring, "_ringTransform", sprite.transform);
        Scenes.Set(ring, "_ring", sprite.AddComponent<SpriteRenderer>());
        return ring;
    });

    static Transform Prefabs
    {
        get
        {
            // Unity's bool test is false once the holder was destroyed, as happens to scene
            // objects on a scene change, so a fresh holder replaces it.
            if (!_prefabs)
            {
                GameObject holder = new GameObject("Special Move Prefabs");
                // An inactive holder keeps the templates under it inactive, so their scripts do
                // not run until copies are instantiated.
                holder.SetActive(false);
                _prefabs = holder.transform;
            }
            return _prefabs;
        }
    }

    static TemporaryMovementState Timed(string animation, float duration)
    {
        TemporaryMovementState state = State<TemporaryMovementState>(animation);
        state.duration = duration;
        // With alwaysExitState set, the state is meant to end after its duration even if no
        // ExitState event fires.
        state.alwaysExitState = true;
        return state;
    }

    static T State<T>(string animation) where T : CharacterMovementState
    {
        // CreateInstance makes a new instance on every call, so each state returned by Make can be
        // changed without touching the others.
        T state = ScriptableObject.CreateInstance<T>();
        state.fullBodyAnimationState = animation;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static AnimationMessageData Data(string name, System.Action<AnimationMessageData> set)
    {
        // The setter runs only inside the factory passed to Assets.Get, on the new instance.
        return Assets.Get(name, () =>
        {
            AnimationMessageData data = ScriptableObject.CreateInstance<AnimationMessageData>();
            set(data);
            return data;
        });
    }
}
