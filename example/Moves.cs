/*
 * Builds every character's movement states, damage data and shared animator controller in code.
 * Each state comes from Assets.Get with a name and a factory. The factories use a base helper
 * (Mobile, Stagger, Dying, Punch or Timed) built on State<T>, which sets the clip the state plays.
 * States refer to one another, Tumble and GetUp most of all. Every clip name in the controller
 * matches a state's animation or exit name, and the clips' events carry AnimationMessageData
 * objects built further down. Durations passed to Stagger and Timed equal the lengths of their
 * clips.
 */
using UnityEngine;
using Object = UnityEngine.Object;

// The characters' data assets: movement states (the moves among them), damage data, and the animation clips whose
// events the states rely on (one clip per state name the states play).
public static class Moves
{

    // Movement states of every character (CharacterMovement's serialized state fields).

    public static MobileMovementState Idle => Assets.Get("Idle", () => Mobile("Idle", 0f));

    /// <summary>
    /// The seven mobile states all pass a height offset of 0 and can think during (see Mobile).
    /// </summary>
    public static MobileMovementState Run => Assets.Get("Run", () => Mobile("Run", 0f));

    /// <summary>
    /// The asset key "Run Ninja" and the clip name "RunNinja" differ. The clip name is the one the
    /// controller's clips match.
    /// </summary>
    public static MobileMovementState RunNinja => Assets.Get("Run Ninja", () => Mobile("RunNinja", 0f));

    public static MobileMovementState RunInjured => Assets.Get("Run Injured", () => Mobile("RunInjured", 0f));

    public static MobileMovementState JumpUp => Assets.Get("Jump Up", () => Mobile("JumpUp", 0f));

    public static MobileMovementState Fall => Assets.Get("Fall", () => Mobile("Fall", 0f));

    public static MobileMovementState Land => Assets.Get("Land", () => Mobile("Land", 0f));

    public static TurnAroundMovementState TurnAround => Assets.Get("Turn Around", () =>
    {
        // TurnAround sets only canThinkDuring; its interrupt and control flags stay at their
        // defaults.
        TurnAroundMovementState state = State<TurnAroundMovementState>("TurnAround");
        state.canThinkDuring = true;
        return state;
    });

    public static GetUpMovementState GetUp => Assets.Get("Get Up", () =>
    {
        // Null clip: this state plays GetUpFront or GetUpBack. Each of those clips is 0.7 s long,
        // with PerformAction at 0.35 s and ExitState at 0.6 s.
        GetUpMovementState state = State<GetUpMovementState>(null);
        state.getUpFrontAnimationState = "GetUpFront";
        state.getUpBackAnimationState = "GetUpBack";
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    public static FallingMovementState Tumble => Assets.Get("Tumble", () =>
    {
        // Tumble lasts at least 0.3 s and links to GetUp. Evaluating that GetUp property here
        // builds GetUp within Tumble's factory; staggers and Stunned link to Tumble in turn.
        FallingMovementState state = State<FallingMovementState>("Tumble");
        state.minTime = 0.3f;
        state.getUpState = GetUp;
        state.holdUprightForceM = 0.2f;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    public static StunnedMovementState Stunned => Assets.Get("Stunned", () =>
    {
        StunnedMovementState state = State<StunnedMovementState>("Stunned");
        state.getUpState = GetUp;
        // Stunned links both recovery paths, GetUp and Tumble, and sets decreaseUprightness.
        state.tumbleState = Tumble;
        state.decreaseUprightness = true;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    public static StunnedMovementState IdleStunned => Assets.Get("Idle Stunned", () =>
    {
        // IdleStunned gets only a GetUp link and leaves canInterrupt and takeFullControl at their
        // defaults, unlike Stunned.
        StunnedMovementState state = State<StunnedMovementState>("IdleStunned");
        state.getUpState = GetUp;
        return state;
    });

    /// <summary>
    /// Each stagger's duration equals its clip's length in the controller: 0.5, 0.6, 0.8 and 0.8 s.
    /// The two are kept in step.
    /// </summary>
    public static StaggeredMovementState Staggered => Assets.Get("Staggered", () => Stagger("Staggered", 0.5f));

    public static StaggeredMovementState HeadHurt => Assets.Get("Head Hurt", () => Stagger("HeadHurt", 0.6f));

    public static StaggeredMovementState StaggeredHeadHurt => Assets.Get("Staggered Head Hurt", () => Stagger("StaggeredHeadHurt", 0.8f));

    public static StaggeredMovementState Revulsed => Assets.Get("Revulsed", () => Stagger("Revulsed", 0.8f));

    public static StunnedMovementState GroinPain => Assets.Get("Groin Pain", () =>
    {
        StunnedMovementState state = State<StunnedMovementState>("GroinPain");
        state.getUpState = GetUp;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    public static StunnedMovementState SlapSpin => Assets.Get("Slap Spin", () =>
    {
        StunnedMovementState state = State<StunnedMovementState>("SlapSpin");
        state.getUpState = GetUp;
        // SlapSpin is the only stun state that zeroes facingDirectionM, as the dying states also
        // do.
        state.facingDirectionM = 0f;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    /// <summary>
    /// Death and DeathFart differ only in their clip. DeathFart's clip adds a MakeFart event at 0.3
    /// s after the same SpinBackwards topple.
    /// </summary>
    public static CharacterMovementState Death => Assets.Get("Death", () => Dying("Death"));

    public static CharacterMovementState DeathFart => Assets.Get("Death Fart", () => Dying("DeathFart"));

    public static WallClimbMovementState WallClimb => Assets.Get("Wall Climb", () =>
    {
        WallClimbMovementState state = State<WallClimbMovementState>("WallClimb");
        state.takeFullControl = true;
        return state;
    });

    public static ClimbLadderMovementState ClimbLadder => Assets.Get("Climb Ladder", () =>
    {
        ClimbLadderMovementState state = State<ClimbLadderMovementState>("ClimbLadder");
        state.takeFullControl = true;
        return state;
    });

    public static LedgeGrappleMovementState LedgeGrapple => Assets.Get("Ledge Grapple", () =>
    {
        LedgeGrappleMovementState state = State<LedgeGrappleMovementState>("LedgeGrapple");
        state.takeFullControl = true;
        state.canInterrupt = false;
        return state;
    });

    public static SitOnChairMovementState SitOnChair => Assets.Get("Sit On Chair", () =>
    {
        SitOnChairMovementState state = State<SitOnChairMovementState>("SitOnChair");
        // Leaving the chair plays StandUpFromChair, whose clip fires ExitState at 0.4 s.
        state.exitStateName = "StandUpFromChair";
        state.takeFullControl = true;
        state.canInterrupt = false;
        state.canThinkDuring = true;
        return state;
    });

    // A worker starts the level already at its desk (StartSeated): put straight onto the chair.
    public static SitOnChairMovementState SeatedAtDesk => Assets.Get("Seated At Desk", () =>
    {
        // Built from the SitOnChair state through CreateInstanceFromPrefab instead of State, then
        // switched to teleportToSitting. Evaluating SitOnChair here builds that state first.
        SitOnChairMovementState state = (SitOnChairMovementState)SitOnChair.CreateInstanceFromPrefab(null);
        state.teleportToSitting = true;
        return state;
    });

    public static MoveInZMovementState ExitElevator => Assets.Get("Exit Elevator", () =>
    {
        // Leaving the elevator reuses the Run clip while heading for z = 0.
        MoveInZMovementState state = State<MoveInZMovementState>("Run");
        state.targetZ = 0f;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    });

    // The enemies' own punch (CharacterMovement.attackState).
    public static PunchMovementState EnemyPunch => Assets.Get("Enemy Punch", () =>
    {
        // Enemy punches use non-hero damage data, so causeStutter is off (see Damage). They deal 1
        // damage at a punch speed of 16.
        PunchMovementState state = Punch("Enemy Punch", Damage("Enemy Punch Damage", 1f, DamageType.Melee, DamageSourceType.Arm, false));
        state.punchSpeed = 16f;
        return state;
    });

    // The hero's moves by name (OfficeArchitype.startingMoves, UpgradeManager.movesList).
    public static CharacterMovementState Move(string name)
    {
        return Assets.Get(name, () =>
        {
            CharacterMovementState move;
            // The switch tunes six moves by name; any other name goes to SpecialMoves.Make.
            switch (name)
            {
                case "Punch":
                    move = Punch(name, Damage("Punch Damage", 1f, DamageType.Melee, DamageSourceType.Arm, true));
                    break;
                case "Slap":
                    move = Punch(name, Damage("Slap Damage", 1f, DamageType.Slap, DamageSourceType.Arm, true));
                    // Slap reuses the punch setup, then swaps both clips for SlapLeft and
                    // SlapRight. The cast is needed because move is typed as the base state.
                    move.fullBodyAnimationState = "SlapLeft";
                    ((PunchMovementState)move).fullBodyAnimationState2 = "SlapRight";
                    break;
                case "Kick":
                    move = Timed(name, "Kick", 0.4f, Damage("Kick Damage", 2f, DamageType.Melee, DamageSourceType.Leg, true));
                    // Replaces the (1, 0.5, 0) extra force that Damage gives the Kick Damage data.
                    move.damageData.extraForce = new Vector3(1f, 3f, 0f); // kicks up: a groin kick
                    break;
                case "Dropkick":
                    move = Timed(name, "Dropkick", 0.7f, Damage("Dropkick Damage", 2f, DamageType.Melee, DamageSourceType.Leg, true));
                    break;
                case "Fart":
                    // The fart deals 0 damage with Force type. The MakeFart event at 0.1 s in its
                    // clip carries FartData.
                    move = Timed(name, "Fart", 0.6f, Damage("Fart Damage", 0f, DamageType.Force, DamageSourceType.Leg, true));
                    break;
                case "Dodge":
                    DodgingMovementState dodge = State<DodgingMovementState>("Dodge");
                    // forceDodgeTime of 0.5 s matches the 0.5 s Dodge clip.
                    dodge.forceDodgeTime = 0.5f;
                    dodge.canInterrupt = false;
                    dodge.takeFullControl = true;
                    move = dodge;
                    break;
                case "Coffee Throw":
                    move = Timed(name, "CoffeeThrow", 0.5f, Damage("Bullet Coffee Cup Damage", 2f, DamageType.Bullet, DamageSourceType.Arm, true));
                    // Coffee Throw is the only move in this switch given ammo, and its damage type
                    // is Bullet.
                    move.maxAmmo = 5;
                    break;
                default:
                    // A name that SpecialMoves.Make returns null for falls back to a plain punch
                    // with its own damage asset. For example, "Example" gives a PunchMovementState
                    // using "Example Damage" at 1 melee arm damage.
                    move = SpecialMoves.Make(name) ?? Punch(name, Damage(name + " Damage", 1f, DamageType.Melee, DamageSourceType.Arm, true));
                    break;
            }
            // Set after the switch, so every branch, the fallback included, gets its name and an
            // icon sprite looked up by that same name.
            move.moveName = name;
            move.icon = Assets.Sprite(name);
            return move;
        });
    }

    public static DamageData Damage(string name, float damage, DamageType type, DamageSourceType source, bool hero)
    {
        // Shared defaults for all damage: range 0.5, velocity factor 0.05 and extra force (1, 0.5,
        // 0). causeStutter follows hero, so hero hits stutter and enemy hits don't. The name is
        // the Assets key, and the other arguments reach the data only through this factory.
        return Assets.Get(name, () =>
        {
            DamageData data = ScriptableObject.CreateInstance<DamageData>();
            data.isHeroDamage = hero;
            data.damageType = type;
            data.sourceType = source;
            data.baseDamage = damage;
            data.range = 0.5f;
            data.velocitySpeedM = 0.05f;
            data.extraForce = new Vector3(1f, 0.5f, 0f);
            data.causeStutter = hero;
            return data;
        });
    }

    static MobileMovementState Mobile(string animation, float heightOffset)
    {
        // Every mobile state can think during, and takes its height offset from the caller.
        MobileMovementState state = State<MobileMovementState>(animation);
        state.maintainHeightOffset = heightOffset;
        state.canThinkDuring = true;
        return state;
    }

    static CharacterMovementState Dying(string animation)
    {
        // Removes upright and facing hold, lets arms and legs follow their joints at 0.2, takes
        // full control and can't be interrupted.
        CharacterMovementState state = State<CharacterMovementState>(animation);
        state.holdUprightForceM = 0f;
        state.facingDirectionM = 0f;
        state.legJointFollowForceM = 0.2f;
        state.armsJointFollowForceM = 0.2f;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static StaggeredMovementState Stagger(string animation, float duration)
    {
        StaggeredMovementState state = State<StaggeredMovementState>(animation);
        state.staggeredDuration = duration;
        state.fallState = Tumble;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static PunchMovementState Punch(string name, DamageData damage)
    {
        // Every punch has PunchLeft as its main clip and PunchRight as its second, so Slap has to
        // override both.
        PunchMovementState state = State<PunchMovementState>("PunchLeft");
        state.fullBodyAnimationState2 = "PunchRight";
        state.damageData = damage;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static TemporaryMovementState Timed(string name, string animation, float duration, DamageData damage)
    {
        // Sets alwaysExitState on every timed move. Each caller passes the clip's own length as
        // duration; Kick, for example, is 0.4 s.
        TemporaryMovementState state = State<TemporaryMovementState>(animation);
        state.duration = duration;
        state.alwaysExitState = true;
        state.damageData = damage;
        state.canInterrupt = false;
        state.takeFullControl = true;
        return state;
    }

    static T State<T>(string animation) where T : CharacterMovementState
    {
        // Every state here starts from this: a fresh ScriptableObject of type T with the clip it
        // plays. A null clip means no single clip, as for GetUp.
        T state = ScriptableObject.CreateInstance<T>();
        state.fullBodyAnimationState = animation;
        return state;
    }

    // The animator controller every character shares: clips named after the states, with their events.
    public static RuntimeAnimatorController Controller => Assets.Get("Character Animations", () =>
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        // Event times are seconds into the clip, and every one falls inside its clip's length. The
        // kick lunges (6 forward, 1 up) at 0.03 s and brakes (-5 forward) at 0.18 s of its 0.4 s
        // clip. CoffeeThrow passes the mug as an int.
        controller.animationClips = new[]
        {
            Clip("Idle", 1f),
            Clip("IdleStunned", 1f),
            Clip("Run", 0.5f),
            Clip("RunInjured", 0.6f),
            Clip("RunNinja", 0.4f),
            Clip("TurnAround", 0.3f),
            Clip("JumpUp", 0.5f),
            Clip("Fall", 0.5f),
            Clip("Land", 0.4f),
            Clip("Stunned", 1f),
            Clip("Staggered", 0.5f),
            Clip("HeadHurt", 0.6f),
            Clip("StaggeredHeadHurt", 0.8f),
            Clip("GroinPain", 1f),
            Clip("Revulsed", 0.8f),
            Clip("SlapSpin", 0.6f),
            Clip("Tumble", 1f),
            Clip("Death", 1f, Event(0f, "SpinBackwards", Topple)),
            Clip("DeathFart", 1f, Event(0f, "SpinBackwards", Topple), Event(0.3f, "MakeFart", FartData)),
            Clip("GetUpFront", 0.7f, Event(0.35f, "PerformAction"), Event(0.6f, "ExitState")),
            Clip("GetUpBack", 0.7f, Event(0.35f, "PerformAction"), Event(0.6f, "ExitState")),
            Clip("WallClimb", 1f),
            Clip("ClimbLadder", 1f),
            Clip("LedgeGrapple", 0.6f, Event(0.1f, "PerformAction")),
            Clip("SitOnChair", 1f, Event(0.3f, "PerformAction")),
            Clip("StandUpFromChair", 0.5f, Event(0.4f, "ExitState")),
            Clip("PunchLeft", 0.35f, Event(0.02f, "EnableLeftFist"), Event(0.03f, "PerformAction"), Event(0.04f, "PlaySwishSound")),
            Clip("PunchRight", 0.35f, Event(0.02f, "EnableRightFist"), Event(0.03f, "PerformAction"), Event(0.04f, "PlaySwishSound")),
            Clip("SlapLeft", 0.35f, Event(0.02f, "EnableLeftFist"), Event(0.03f, "PerformAction")),
            Clip("SlapRight", 0.35f, Event(0.02f, "EnableRightFist"), Event(0.03f, "PerformAction")),
            Clip("Kick", 0.4f, Event(0.02f, "EnableLeftFoot"), Event(0.02f, "EnableRightFoot"), Event(0.03f, "LiftUp", Lunge("Kick Lunge", 6f, 1f)), Event(0.03f, "KickLeftLegForward"), Event(0.05f, "PlaySwishSound"), Event(0.18f, "LiftUp", Lunge("Kick Brake", -5f, 0f))),
            Clip("Dropkick", 0.7f, Event(0.02f, "JumpForward"), Event(0.1f, "EnableLeftFoot"), Event(0.1f, "EnableRightFoot"), Event(0.1f, "KickLeftLegForward"), Event(0.1f, "KickRightLegForward")),
            Clip("Fart", 0.6f, Event(0.1f, "MakeFart", FartData)),
            Clip("Dodge", 0.5f),
            Clip("CoffeeThrow", 0.5f, Event(0.05f, "ShowWeapon", (int)WeaponType.CoffeeMug), Event(0.2f, "FireWeapon")),
        };
        // Special moves add their clips after the base array is assigned, so this array doesn't
        // replace what AddClips puts on the controller.
        SpecialMoves.AddClips(controller);
        return controller;
    });

    // A dead body keeps no pose: it topples over (SendAnimationMessages.SpinBackwards).
    static AnimationMessageData Topple => Assets.Get("Topple", () =>
    {
        AnimationMessageData data = ScriptableObject.CreateInstance<AnimationMessageData>();
        // A topple speed of -14 for 0.2 s. Both death clips use this one asset.
        data.speed = -14f;
        data.time = 0.2f;
        return data;
    });

    static AnimationMessageData FartData => Assets.Get("Fart Data", () =>
    {
        AnimationMessageData data = ScriptableObject.CreateInstance<AnimationMessageData>();
        // Used by both Fart and DeathFart. The force (-20, 10, 0) and direction (-1, 0.5, 0) point
        // toward negative x and upward.
        data.time = 0.3f;
        data.speed = 10f;
        data.force = new Vector3(-20f, 10f, 0f);
        data.direction = new Vector3(-1f, 0.5f, 0f);
        return data;
    });

    // A jump of the whole body (SendAnimationMessages.LiftUp): the kicking foot moves with it, fast enough to hurt.
    static AnimationMessageData Lunge(string name, float forward, float up)
    {
        // Keyed by name, so "Kick Lunge" and "Kick Brake" are separate assets. Each applies an
        // instant force of (forward, up, 0) with a time of 0.05.
        return Assets.Get(name, () =>
        {
            AnimationMessageData data = ScriptableObject.CreateInstance<AnimationMessageData>();
            data.instantForce = new Vector3(forward, up, 0f);
            data.time = 0.05f;
            return data;
        });
    }

    internal static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
    {
        // A bare clip with only a name, a length and events. The name is what the states'
        // animation fields refer to.
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        clip.events = events;
        return clip;
    }

    internal static AnimationEvent Event(float time, string function, Object argument = null)
    {
        // Calls with only a time and a function land here, since this is the only overload with a
        // default. The argument goes into objectReferenceParameter.
        return new AnimationEvent { time = time, functionName = function, objectReferenceParameter = argument };
    }

    internal static AnimationEvent Event(float time, string function, float argument)
    {
        // A float argument goes into floatParameter.
        return new AnimationEvent { time = time, functionName = function, floatParameter = argument };
    }

    internal static AnimationEvent Event(float time, string function, int argument)
    {
        // An explicit int, as in the (int)WeaponType.CoffeeMug cast, picks this overload over the
        // float one and sets intParameter.
        return new AnimationEvent { time = time, functionName = function, intParameter = argument };
    }
}
