/*
 * Builds characters at runtime. Build turns an empty GameObject into a full fighter: ten rigidbody
 * parts with colliders and joints, end points and damagers, an animator, faction, health, input,
 * AI for non-heroes, colours and nineteen hidden weapons. CharacterMovement is added last and
 * wired to all of them. Hero and EnemyAt build straight into the scene, while the enemy and worker
 * prefabs and the coffee cup are built once under an inactive holder. They are reused until Unity
 * destroys them. Materials come from a cache keyed by field name and are shared across characters.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

// The character prefabs: a ragdoll of rigidbodies (torso, spine, head, arms with fists, thighs, legs) held together by
// joints, driven by CharacterMovement and its states, CharacterPhysics and the torso's HoldUpright / MaintainHeight /
// FaceTarget; the hero reads the keyboard, an enemy its EnemyAI. Built inactive and woken once every field is set.
public static class Characters
{
    /// <summary>
    /// Hero parts go on layer 9 and every other faction's parts on 10; Build picks the layer by
    /// faction alone.
    /// </summary>
    public const int HeroLayer = 9;
    public const int EnemyLayer = 10;
    /// <summary>
    /// One material per field name, shared by every character.
    /// </summary>
    static readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();
    static Transform _prefabs;
    static GameObject _enemyPrefab;
    static GameObject _workerPrefab;
    static Projectile _coffeeCup;

    // The hero, as a scene object (woken with the scene's other roots).
    public static CharacterMovement Hero(Vector3 position)
    {
        CharacterMovement hero = Build("Hero", Scenes.Obj("Hero"), position, FactionType.Hero, 10f, 0);
        hero.gameObject.AddComponent<TeleportPlayerToHighestElevator>(); // a fall puts it back at the highest elevator
        return hero;
    }

    // An enemy, as a scene object.
    public static CharacterMovement EnemyAt(Vector3 position, float health = 3f, int xp = 10)
    {
        // The defaults of 3 health and 10 xp match what the prefabs get.
        return Build("Enemy", Scenes.Obj("Enemy"), position, FactionType.Enemy, health, xp);
    }

    // The enemy prefab (an asset under a holder that never wakes): Instantiate makes live enemies.
    public static GameObject Enemy => Prefab(ref _enemyPrefab, "Enemy", false);

    // A worker: an enemy that starts off working at its desk (FloorInfo.workingEnemyPrefabs).
    public static GameObject Worker => Prefab(ref _workerPrefab, "Worker", true);

    // Enemies leaving an elevator walk out of it towards the floor's plane (EnemySpawner).
    public static MoveInZMovementState ExitElevatorState => Moves.ExitElevator;

    // The thrown coffee cup (Coffee Throw): flies from the mug, hurts the first enemy it meets.
    static Projectile CoffeeCup
    {
        get
        {
            // Built on first use and cached, and rebuilt when Unity's null test reports it
            // destroyed. It sits under the inactive holder, so the cup itself stays inert.
            if (!_coffeeCup)
            {
                GameObject cup = new GameObject("CoffeeCup");
                cup.transform.SetParent(Holder, false);
                cup.AddComponent<SphereCollider>().radius = 0.1f;
                cup.AddComponent<Rigidbody>().mass = 0.3f;
                _coffeeCup = cup.AddComponent<Projectile>();
                Scenes.Set(_coffeeCup, "_speed", 12f);
                Scenes.Set(_coffeeCup, "_life", 2f);
                Scenes.Set(_coffeeCup, "_additionYStartingVelocity", 2f);
                // The damage comes from the Coffee Throw move, so the cup and the move share one
                // damage setting.
                Scenes.Set(_coffeeCup, "_damage", Moves.Move("Coffee Throw").damageData);
            }
            return _coffeeCup;
        }
    }

    static Transform Holder
    {
        get
        {
            // The holder is deactivated before any prefab is parented to it, so components added
            // under it don't wake there. A copy made with Instantiate at the scene root is active,
            // because each prefab's own active flag is still on.
            if (!_prefabs)
            {
                GameObject holder = new GameObject("Character Prefabs");
                holder.SetActive(false);
                _prefabs = holder.transform;
            }
            return _prefabs;
        }
    }

    static GameObject Prefab(ref GameObject prefab, string name, bool working)
    {
        // Built once per ref slot, and rebuilt when the object was destroyed.
        if (!prefab)
        {
            prefab = new GameObject(name);
            prefab.transform.SetParent(Holder, false);
            // Every prefab uses 3 health and 10 xp; working decides whether it starts seated.
            Build(name, prefab, Vector3.zero, FactionType.Enemy, 3f, 10, working);
            prefab.AddComponent<KillOutOfScreen>(); // thrown or fallen out of the screen, an enemy dies
            prefab.AddComponent<AdjustHealthBasedOnDifficulty>(); // tougher at the difficulty of the salary asked
        }
        return prefab;
    }

    static CharacterMovement Build(string name, GameObject root, Vector3 position, FactionType faction, float health, int xp, bool working = false)
    {
        // The faction alone decides the layer, whether AI is added, and the speed values further
        // down.
        bool hero = faction == FactionType.Hero;
        int layer = hero ? HeroLayer : EnemyLayer;
        root.transform.position = position;

        // The torso's centre at 0.65 equals the height MaintainHeight is given, so it starts at
        // that target.
        Rigidbody torso = Body(root, "Torso", layer, new Vector3(0f, 0.65f, 0f), Box(0.3f, 0.36f, 0.28f), 8f);
        // Freezing z keeps the torso on the z plane it starts on.
        torso.constraints = RigidbodyConstraints.FreezePositionZ;
        torso.angularDrag = 5f;
        Scenes.Set(torso.gameObject.AddComponent<HoldUpright>(), "_strength", 12f);
        MaintainHeight height = torso.gameObject.AddComponent<MaintainHeight>();
        Scenes.Set(height, "_height", 0.65f);
        Scenes.Set(height, "_strength", 10f);
        torso.gameObject.AddComponent<FaceTarget>();
        torso.gameObject.AddComponent<LockTorsoHeight>();

        Rigidbody spine1 = Body(root, "Spine1", layer, new Vector3(0f, 0.9f, 0f), Sphere(0.09f), 2f);
        Joint(spine1, torso, 0.09f, 0f);
        Rigidbody spine2 = Body(root, "Spine2", layer, new Vector3(0f, 1.02f, 0f), Sphere(0.09f), 2f);
        Joint(spine2, spine1, 0.06f, 0f);
        Rigidbody head = Body(root, "Head", layer, new Vector3(0f, 1.2f, 0f), Sphere(0.13f), 2f);
        Joint(head, spine2, 0.13f, 0f);
        BodyPartSound headSound = head.gameObject.AddComponent<BodyPartSound>();
        ImpactFloorSounds headImpact = head.gameObject.AddComponent<ImpactFloorSounds>();

        // Limbs hang from their joint at the top (local +y); the fist / foot is their lower end.
        Rigidbody leftArm = Body(root, "LeftArm", layer, new Vector3(0f, 0.645f, 0.14f), Box(0.08f, 0.35f, 0.08f), 1.5f);
        // An arm is centred at 0.645 with a half-length of 0.175, so the shoulder joint sits at
        // 0.82 and the fist end at 0.47. A slack of 0.15 lets the shoulder stretch that far, while
        // every other joint is given zero slack.
        Joint(leftArm, torso, 0.175f, 0.15f);
        Rigidbody rightArm = Body(root, "RightArm", layer, new Vector3(0f, 0.645f, -0.14f), Box(0.08f, 0.35f, 0.08f), 1.5f);
        Joint(rightArm, torso, 0.175f, 0.15f);
        // A thigh spans 0.47 to 0.27 around its centre of 0.37, with its joint at the top. The
        // leg, centred at 0.18, joins at 0.26 and its foot end lies at 0.10.
        Rigidbody leftThigh = Body(root, "LeftThigh", layer, new Vector3(0f, 0.37f, 0.08f), Box(0.1f, 0.2f, 0.1f), 2f);
        Joint(leftThigh, torso, 0.1f, 0f);
        Rigidbody rightThigh = Body(root, "RightThigh", layer, new Vector3(0f, 0.37f, -0.08f), Box(0.1f, 0.2f, 0.1f), 2f);
        Joint(rightThigh, torso, 0.1f, 0f);
        Rigidbody leftLeg = Body(root, "LeftLeg", layer, new Vector3(0f, 0.18f, 0.08f), Box(0.16f, 0.16f, 0.09f), 1.5f);
        Joint(leftLeg, leftThigh, 0.08f, 0f);
        Rigidbody rightLeg = Body(root, "RightLeg", layer, new Vector3(0f, 0.18f, -0.08f), Box(0.16f, 0.16f, 0.09f), 1.5f);
        Joint(rightLeg, rightThigh, 0.08f, 0f);
        // The groin sound lives on the left thigh only.
        BodyPartSound groinSound = leftThigh.gameObject.AddComponent<BodyPartSound>();

        Transform leftFist = End(leftArm, "LeftFistEnd", -0.175f);
        Transform rightFist = End(rightArm, "RightFistEnd", -0.175f);
        Transform leftFoot = End(leftLeg, "LeftFootEnd", -0.08f);
        Transform rightFoot = End(rightLeg, "RightFootEnd", -0.08f);

        // Each damager's offset equals the matching end point, so a hit is measured from the fist
        // or foot; the head's damager sits at its centre.
        CollisionDamager leftFistDamager = Damager(leftArm, -0.175f);
        CollisionDamager rightFistDamager = Damager(rightArm, -0.175f);
        CollisionDamager leftFootDamager = Damager(leftLeg, -0.08f);
        CollisionDamager rightFootDamager = Damager(rightLeg, -0.08f);
        CollisionDamager headDamager = Damager(head, 0f);
        // The grabbers sit on the arm bodies, not on the fist end points.
        HandGrabber leftGrabber = leftArm.gameObject.AddComponent<HandGrabber>();
        HandGrabber rightGrabber = rightArm.gameObject.AddComponent<HandGrabber>();

        GameObject animatorObject = Scenes.Obj("Animator", root.transform);
        Animator animator = animatorObject.AddComponent<Animator>();
        // Every character shares the one animator controller from Moves.
        animator.runtimeAnimatorController = Moves.Controller;
        animatorObject.AddComponent<SendAnimationMessages>();

        Unit unit = root.AddComponent<Unit>();
        Scenes.Set(unit, "_factionType", faction);
        Health life = root.AddComponent<Health>();
        life.maxHealth = health;
        Scenes.Set(life, "_xpPoints", xp);
        root.AddComponent<CharacterInput>();
        // Only non-heroes get the pathfinding Seeker and an EnemyAI; both factions get
        // CharacterInput.
        if (!hero)
        {
            root.AddComponent<Seeker>();
            EnemyAI ai = root.AddComponent<EnemyAI>();
            // Attack range is 0.8 and attack delay 1.2, and a waypoint counts as reached within
            // 0.6.
            ai._enemyAttackRange = 0.8f;
            ai._enemyAttackDelay = 1.2f;
            ai.nextWayPointDistance = 0.6f;
            Scenes.Set(ai, "_canOnlySeeOnSameFloor", true);
            Scenes.Set(ai, "_startOffWorkingAtComputer", working);
            // Workers also get StartSeated, holding the desk seating state.
            if (working)
            {
                Scenes.Set(root.AddComponent<StartSeated>(), "_seatedState", Moves.SeatedAtDesk);
            }
            // Empty override arrays rather than null.
            Scenes.Set(ai, "_overrideRangedAttackStates", new CharacterMovementState[0]);
            Scenes.Set(ai, "_overrideCloseAttackStates", new CharacterMovementState[0]);
        }
        CharacterColors colors = root.AddComponent<CharacterColors>();
        // Nine material fields, each filled from the shared cache, so all characters use the same
        // nine instances.
        foreach (string field in new[] { "_enemyMaterial", "_neutralMaterial", "_heroMaterial", "_heroTieMaterial", "_neutralTieMaterial", "_enemyTieMaterial", "_heroWeaponMaterial", "_neutralWeaponMaterial", "_enemyWeaponMaterial" })
        {
            Scenes.Set(colors, field, Material(field));
        }
        CharacterWeaponVisibility weapons = root.AddComponent<CharacterWeaponVisibility>();
        // Nineteen weapon slots. Each name is at once the child object's name, the
        // CharacterWeaponVisibility field that is set, and the key passed to
        // SpecialMoves.Projectile.
        foreach (string field in new[] { "pistol", "machineGun", "stapler", "coffeeMug", "coffeeMugDrink", "redBullDrink", "throwingKnife", "taserGun", "ninjaStar", "hammer", "axe", "deliveryBox", "miniGun", "chainSaw", "hadoken", "banana", "glueGun", "mailBomb", "pistolSuicide" })
        {
            // Each weapon is an inactive child of the right arm, 0.2 along its local y, and serves
            // as its own muzzle.
            GameObject weapon = Scenes.Obj(field, rightArm.transform);
            weapon.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            weapon.SetActive(false);
            Scenes.Set(weapon.AddComponent<Weapon>(), "_muzzle", weapon.transform);
            // Only the coffee mug uses the cup built in this class.
            if (field == "coffeeMug")
            {
                Scenes.Set(weapon.GetComponent<Weapon>(), "_projectile", CoffeeCup);
            }
            else
            {
                Scenes.Set(weapon.GetComponent<Weapon>(), "_projectile", SpecialMoves.Projectile(field));
            }
            Scenes.Set(weapons, field, weapon.GetComponent<Weapon>());
        }
        root.AddComponent<AssignCharacterLayers>();
        CharacterPhysics physics = root.AddComponent<CharacterPhysics>();
        physics.animator = animator;

        // CharacterMovement is added after every part it refers to exists, so each field below can
        // be filled.
        CharacterMovement movement = root.AddComponent<CharacterMovement>();
        Scenes.Set(movement, "_rigidbody", torso);
        Scenes.Set(movement, "_head", head);
        Scenes.Set(movement, "_spine1", spine1);
        Scenes.Set(movement, "_spine2", spine2);
        Scenes.Set(movement, "_leftArm", leftArm);
        Scenes.Set(movement, "_rightArm", rightArm);
        Scenes.Set(movement, "_leftThigh", leftThigh);
        Scenes.Set(movement, "_rightThigh", rightThigh);
        Scenes.Set(movement, "_leftLeg", leftLeg);
        Scenes.Set(movement, "_rightLeg", rightLeg);
        Scenes.Set(movement, "_leftFootEnd", leftFoot);
        Scenes.Set(movement, "_rightFootEnd", rightFoot);
        Scenes.Set(movement, "_leftFistEnd", leftFist);
        Scenes.Set(movement, "_rightFistEnd", rightFist);
        Scenes.Set(movement, "_headSound", headSound);
        Scenes.Set(movement, "_headFragile", headImpact);
        Scenes.Set(movement, "_ballsSound", groinSound);
        Scenes.Set(movement, "_leftFistDamager", leftFistDamager);
        Scenes.Set(movement, "_rightFistDamager", rightFistDamager);
        Scenes.Set(movement, "_leftFootDamager", leftFootDamager);
        Scenes.Set(movement, "_rightFootDamager", rightFootDamager);
        Scenes.Set(movement, "_headDamager", headDamager);
        Scenes.Set(movement, "_leftHandGrabber", leftGrabber);
        Scenes.Set(movement, "_rightHandGrabber", rightGrabber);
        // The hero runs at 5, or 2.5 when injured, and everyone else at 3 and 1.8; jump speed and
        // stun time are the same for all.
        Scenes.Set(movement, "_movementSpeed", hero ? 5f : 3f);
        Scenes.Set(movement, "_movementInjuredSpeed", hero ? 2.5f : 1.8f);
        Scenes.Set(movement, "_jumpSpeed", 18f);
        Scenes.Set(movement, "_stunOnDamageTaken", 0.3f);

        // Several slots share one state. Tumble fills every tumble, fall-over and slip slot, and
        // IdleStunned fills both the stunned idle and standing panic. Stunned also covers
        // electrocution, SlapSpin both slap slots, Death both deaths, and EnemyPunch all three
        // attack slots.
        Scenes.Set(movement, "idleState", Moves.Idle);
        Scenes.Set(movement, "idleStateStunned", Moves.IdleStunned);
        Scenes.Set(movement, "runState", Moves.Run);
        Scenes.Set(movement, "runInjuredState", Moves.RunInjured);
        Scenes.Set(movement, "runNinjaState", Moves.RunNinja);
        Scenes.Set(movement, "turnAroundState", Moves.TurnAround);
        Scenes.Set(movement, "jumpUpState", Moves.JumpUp);
        Scenes.Set(movement, "jumpDownState", Moves.Fall);
        Scenes.Set(movement, "landState", Moves.Land);
        Scenes.Set(movement, "tumblingState", Moves.Tumble);
        Scenes.Set(movement, "tumblePanic", Moves.Tumble);
        Scenes.Set(movement, "fallOverState", Moves.Tumble);
        Scenes.Set(movement, "fallOverHeadacheState", Moves.Tumble);
        Scenes.Set(movement, "standingPanic", Moves.IdleStunned);
        Scenes.Set(movement, "groinPainState", Moves.GroinPain);
        Scenes.Set(movement, "revulsedState", Moves.Revulsed);
        Scenes.Set(movement, "headHurtState", Moves.HeadHurt);
        Scenes.Set(movement, "staggeredHeadHurt", Moves.StaggeredHeadHurt);
        Scenes.Set(movement, "slapSpin", Moves.SlapSpin);
        Scenes.Set(movement, "slapParade", Moves.SlapSpin);
        Scenes.Set(movement, "stunnedState", Moves.Stunned);
        Scenes.Set(movement, "staggeredState", Moves.Staggered);
        Scenes.Set(movement, "electrocuteState", Moves.Stunned);
        Scenes.Set(movement, "headacheState", SpecialMoves.Headache);
        Scenes.Set(movement, "getUpState", Moves.GetUp);
        Scenes.Set(movement, "climbLedgeState", Moves.LedgeGrapple);
        Scenes.Set(movement, "climbWallState", Moves.WallClimb);
        Scenes.Set(movement, "climbLadderState", Moves.ClimbLadder);
        Scenes.Set(movement, "sitOnChairState", Moves.SitOnChair);
        Scenes.Set(movement, "deathState", Moves.Death);
        Scenes.Set(movement, "deathFartState", Moves.DeathFart);
        Scenes.Set(movement, "slipForwardsState", Moves.Tumble);
        Scenes.Set(movement, "slipBackwardsState", Moves.Tumble);
        Scenes.Set(movement, "deathStateFear", Moves.Death);
        Scenes.Set(movement, "attackState", Moves.EnemyPunch);
        Scenes.Set(movement, "attackPunchLeftState", Moves.EnemyPunch);
        Scenes.Set(movement, "attackPunchRightState", Moves.EnemyPunch);
        return movement;
    }

    /// <summary>
    /// Creates a child part on the given layer at a local position and adds its collider through
    /// the delegate. It then adds a renderer and a rigidbody with the given mass and an angular
    /// drag of 5.
    /// </summary>
    static Rigidbody Body(GameObject root, string name, int layer, Vector3 position, System.Action<GameObject> collider, float mass)
    {
        GameObject go = Scenes.Obj(name, root.transform);
        go.layer = layer;
        go.transform.localPosition = position;
        collider(go);
        go.AddComponent<MeshRenderer>();
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        body.angularDrag = 5f;
        return body;
    }

    /// <summary>
    /// Returns a collider-adding delegate so that Body can add the collider after it creates the
    /// object.
    /// </summary>
    static System.Action<GameObject> Box(float x, float y, float z)
    {
        return go => go.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
    }

    static System.Action<GameObject> Sphere(float radius)
    {
        return go => go.AddComponent<SphereCollider>().radius = radius;
    }

    // A joint at the body's end (local y), holding it to the connected body; slack lets a limb swing out that far.
    static void Joint(Rigidbody body, Rigidbody connected, float anchorY, float slack)
    {
        // All three rotation axes are limited and pulled back by drives with a spring of 300, a
        // damper of 10 and unbounded force.
        ConfigurableJoint joint = body.gameObject.AddComponent<ConfigurableJoint>();
        joint.connectedBody = connected;
        joint.anchor = new Vector3(0f, anchorY, 0f);
        joint.angularXMotion = ConfigurableJointMotion.Limited;
        joint.angularYMotion = ConfigurableJointMotion.Limited;
        joint.angularZMotion = ConfigurableJointMotion.Limited;
        joint.angularXDrive = new JointDrive { positionSpring = 300f, positionDamper = 10f, maximumForce = float.MaxValue };
        joint.angularYZDrive = new JointDrive { positionSpring = 300f, positionDamper = 10f, maximumForce = float.MaxValue };
        // Only a slack above zero frees linear motion, up to that distance; zero locks the part to
        // its joint point.
        if (slack > 0f)
        {
            joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Limited;
            joint.linearLimit = new SoftJointLimit { limit = slack };
        }
        else
        {
            joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
        }
    }

    /// <summary>
    /// An empty marker at local y on the part; for example, -0.175 is an arm's lower end.
    /// </summary>
    static Transform End(Rigidbody body, string name, float y)
    {
        Transform end = Scenes.Obj(name, body.transform).transform;
        end.localPosition = new Vector3(0f, y, 0f);
        return end;
    }

    static CollisionDamager Damager(Rigidbody body, float y)
    {
        // The damager takes its renderer from the same part it is added to.
        CollisionDamager damager = body.gameObject.AddComponent<CollisionDamager>();
        Scenes.Set(damager, "_localOffset", new Vector3(0f, y, 0f));
        Scenes.Set(damager, "_renderer", body.GetComponent<MeshRenderer>());
        return damager;
    }

    static Material Material(string name)
    {
        // Cached by name, and rebuilt when Unity's null test reports the material destroyed.
        if (!_materials.TryGetValue(name, out Material material) || !material)
        {
            material = new Material((Shader)null);
            material.name = name;
            _materials[name] = material;
        }
        return material;
    }
}
