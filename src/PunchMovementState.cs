/*
 * Runs one punch of a physics-driven character. EnterState picks the punching fist and the
 * animation from the parity of a facing-based index plus the character's move index. PerformAction
 * launches that fist when the swing fires and records the swing time. RunState then keeps both
 * fists and the torso moving, polls overlap spheres around the fist for ground and enemy layers,
 * allows interruption once a check has run, and ends the state when its time passes 0.35.
 */
using UnityEngine;

public class PunchMovementState : CharacterMovementState
{
    public string fullBodyAnimationState2 = "PunchRight";

    public float punchSpeed = 23f;

    public ImpactSoundBank _punchWallSound;

    public ImpactSoundBank _punchEnemySound;

    public float groundDamageRange = 0.7f;

    private float jetpackCounter;

    public EffectSoundBank jetpackSound;

    private Rigidbody _punchingFist;

    private Rigidbody _otherFist;

    private Vector3 facingDirection;

    /// <summary>
    /// Facing term (0 for positive facing, 1 otherwise) plus the move index; only its parity is
    /// read, and even selects the left fist with fullBodyAnimationState.
    /// </summary>
    private int punchIndex;

    private float swingTime;

    private bool hasSwung;

    private bool hasHitGround;

    private bool hasHitEnemies;

    /// <summary>
    /// Set whenever an overlap sphere is actually tested; from then on RunState lets other states
    /// interrupt this one.
    /// </summary>
    private bool hasTriedToDealDamage;

    /// <summary>
    /// Time of whichever hit, ground or enemy, registered first; the other flag is forced true 0.12
    /// seconds after it.
    /// </summary>
    private float firstPunchTime;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        punchIndex = 0;
        if (character.FacingDirection > 0)
        {
            punchIndex = 0;
        }
        else
        {
            punchIndex = 1;
        }
        // Example: facing -1 gives 1, and a move index of 2 makes 3, which is odd, so the right
        // fist punches with fullBodyAnimationState2.
        punchIndex += character.MoveIndex;
        if (punchIndex % 2 == 0)
        {
            if (!string.IsNullOrEmpty(fullBodyAnimationState))
            {
                physics.animator.Play(fullBodyAnimationState, 0);
            }
            _punchingFist = character.LeftHand;
            _otherFist = character.RightHand;
            facingDirection = new Vector3(character.FacingDirection * 0.8f, 0f, character.FacingDirection * 0.5f);
        }
        else
        {
            if (!string.IsNullOrEmpty(fullBodyAnimationState2))
            {
                physics.animator.Play(fullBodyAnimationState2, 0);
            }
            _punchingFist = character.RightHand;
            _otherFist = character.LeftHand;
            facingDirection = new Vector3(character.FacingDirection * 0.8f, 0f, character.FacingDirection * -0.5f);
        }
        // Sparks are emitted along the facing at speed 9 only when the player is steering left or
        // right.
        if (input.HoldingLeft() || input.HoldingRight())
        {
            SingletonBehaviour<EffectsController>.Instance.MakeSparks(character.Torso.worldCenterOfMass, Vector3.right * (9 * character.FacingDirection));
        }
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);
        // Snaps the fist straight to full punch speed along the facing; RunState afterwards only
        // eases it toward that same velocity.
        _punchingFist.velocity = Vector3.right * (character.FacingDirection * punchSpeed);
        if (punchIndex % 2 == 0)
        {
            facingDirection = new Vector3(character.FacingDirection * 0.8f, 0f, character.FacingDirection * -0.5f);
        }
        else
        {
            facingDirection = new Vector3(character.FacingDirection * 0.8f, 0f, character.FacingDirection * 0.5f);
        }
        swingTime = Time.time;
        hasSwung = true;
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        // Each frame the punching fist eases toward punchSpeed along the facing at rate 14, while
        // the other fist is drawn the opposite way at rate 9.
        _punchingFist.velocity = Vector3.Lerp(_punchingFist.velocity, Vector3.right * (character.FacingDirection * punchSpeed), Time.deltaTime * 14f);
        _otherFist.velocity = Vector3.Lerp(_otherFist.velocity, Vector3.right * (-character.FacingDirection * punchSpeed), Time.deltaTime * 9f);
        // Torso x velocity eases toward RunSpeed while steering, otherwise brakes toward zero at
        // twice that rate.
        if (input.HoldingLeft() || input.HoldingRight())
        {
            character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, character.RunSpeed * character.FacingDirection, Time.deltaTime * 12f));
        }
        else
        {
            character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, 0f, Time.deltaTime * 24f));
        }
        // Ground polling starts 0.04 seconds after the swing and stops once a ground hit is
        // recorded.
        if (hasSwung && !hasHitGround && Time.time - swingTime > 0.04f)
        {
            bool hitGround;
            // Example: swing at 1.00, the enemy sphere hits at 1.05, so firstPunchTime is 1.05;
            // ground checks keep running until one hits or, after 1.17, ground is marked hit
            // without testing, ending all polling.
            if (hasHitEnemies && Time.time - firstPunchTime > 0.12f)
            {
                hitGround = true;
            }
            else
            {
                // Sphere of radius 0.66 centred 0.3 units along the fist's local up, tested
                // against the ground layers combined with one further layer bit.
                hitGround = (Physics.OverlapSphere(_punchingFist.transform.TransformPoint(Vector3.up * 0.3f), 0.66f, LayerMasks.Ground | 262144).Length != 0);
                hasTriedToDealDamage = true;
            }
            // Only the earlier of the two hits sets firstPunchTime, so the 0.12 second limit
            // counts from first contact.
            if (hitGround && !hasHitEnemies)
            {
                firstPunchTime = Time.time;
            }
            hasHitGround = hitGround;
        }
        if (hasSwung && !hasHitEnemies && Time.time - swingTime > 0.04f)
        {
            bool hitEnemies;
            if (hasHitGround && Time.time - firstPunchTime > 0.12f)
            {
                hitEnemies = true;
            }
            else
            {
                // A smaller 0.55 radius sphere at the same point, tested against a single layer
                // mask.
                hitEnemies = (Physics.OverlapSphere(_punchingFist.transform.TransformPoint(Vector3.up * 0.3f), 0.55f, 1024).Length != 0);
                hasTriedToDealDamage = true;
            }
            if (hitEnemies && !hasHitGround)
            {
                firstPunchTime = Time.time;
            }
            hasHitEnemies = hitEnemies;
        }
        if (hasTriedToDealDamage)
        {
            canInterrupt = true;
            canInterruptWithSameState = true;
        }
        // The state ends itself here regardless of whether anything was hit.
        if (time > 0.35f)
        {
            character.ExitState();
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        // copyPrefab must be a PunchMovementState, or the cast yields null and the next line
        // throws.
        PunchMovementState punchMovementState = copyPrefab as PunchMovementState;
        fullBodyAnimationState2 = punchMovementState.fullBodyAnimationState2;
        punchSpeed = punchMovementState.punchSpeed;
        _punchWallSound = punchMovementState._punchWallSound;
        _punchEnemySound = punchMovementState._punchEnemySound;
        groundDamageRange = punchMovementState.groundDamageRange;
        jetpackSound = punchMovementState.jetpackSound;
    }
}
