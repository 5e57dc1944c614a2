/*
 * Supplies a character's buttons either from the keyboard (for a hero without EnemyAI) or from its
 * EnemyAI each frame. Press queries read edge state, which exists only in Update. Physics may run
 * zero or several steps per frame, so presses are latched into FixedUpdate flags. These flags
 * clear on the first Update after a FixedUpdate has run, which means each press is seen by at
 * least one physics step.
 */
using UnityEngine;

public class CharacterInput : MonoBehaviour
{
    private EnemyAI _ai;

    private Unit _unit;

    private bool _up;

    private bool _down;

    private bool _left;

    private bool _right;

    private bool _primary;

    private bool _melee;

    private bool _jump;

    /// <summary>
    /// Latched presses for physics code. Because Unity runs FixedUpdate before Update, a press
    /// latched in one frame's Update is seen by the next frame's fixed steps and then cleared.
    /// </summary>
    private bool _pressPrimaryFixedUpdate;

    private bool _pressMeleeFixedUpdate;

    private bool _pressJumpFixedUpdate;

    private bool _hasRunFixedUpdate;

    /// <summary>
    /// A non-hero without EnemyAI gets no keyboard input, and its fields stay false.
    /// </summary>
    private bool IsKeyboard => _ai == null && _unit.Faction == FactionType.Hero;

    private void Awake()
    {
        _ai = GetComponent<EnemyAI>();
        _unit = GetComponent<Unit>();
    }

    private void Update()
    {
        if (_hasRunFixedUpdate)
        {
            _hasRunFixedUpdate = false;
            _pressPrimaryFixedUpdate = false;
            _pressMeleeFixedUpdate = false;
            _pressJumpFixedUpdate = false;
        }
        if (_ai != null)
        {
            // The values are cleared each frame, so a disabled AI yields no input.
            _up = _down = _left = _right = _primary = _melee = _jump = false;
            if (_ai.enabled)
            {
                // The AI also reports facing, but that is discarded here.
                bool facingUp = false;
                bool facingDown = false;
                _ai.GetInput(ref _up, ref _down, ref _left, ref _right, ref _primary, ref _melee, ref _jump, ref facingUp, ref facingDown);
            }
        }
        // OR keeps a press latched across frames in which no fixed step ran.
        _pressPrimaryFixedUpdate |= PressPrimary();
        _pressMeleeFixedUpdate |= PressMelee();
        _pressJumpFixedUpdate |= PressJump();
    }

    private void FixedUpdate()
    {
        _hasRunFixedUpdate = true;
    }

    /// <summary>
    /// For AI, held and pressed read the same value, so AI presses are true for every frame the AI
    /// holds the button.
    /// </summary>
    private bool Key(KeyCode key, bool aiValue)
    {
        return IsKeyboard ? Input.GetKey(key) : aiValue;
    }

    private bool KeyDown(KeyCode key, bool aiValue)
    {
        return IsKeyboard ? Input.GetKeyDown(key) : aiValue;
    }

    public bool HoldingUp()
    {
        return Key(KeyCode.UpArrow, _up);
    }

    public bool HoldingDown()
    {
        return Key(KeyCode.DownArrow, _down);
    }

    public bool HoldingLeft()
    {
        return Key(KeyCode.LeftArrow, _left);
    }

    public bool HoldingRight()
    {
        return Key(KeyCode.RightArrow, _right);
    }

    public bool HoldingLeftOrRight()
    {
        return HoldingLeft() || HoldingRight();
    }

    public bool HoldingJump()
    {
        return Key(KeyCode.Space, _jump);
    }

    public bool HoldingMelee()
    {
        return Key(KeyCode.C, _melee);
    }

    public bool PressJump()
    {
        return KeyDown(KeyCode.Space, _jump);
    }

    public bool PressPrimary()
    {
        return KeyDown(KeyCode.Z, _primary);
    }

    /// <summary>
    /// Has no AI value, so only the keyboard can trigger it.
    /// </summary>
    public bool PressSecondary()
    {
        return KeyDown(KeyCode.X, false);
    }

    public bool PressMelee()
    {
        return KeyDown(KeyCode.C, _melee);
    }

    public bool PressJumpFixedUpdate()
    {
        return _pressJumpFixedUpdate;
    }

    public bool PressPrimaryFixedUpdate()
    {
        return _pressPrimaryFixedUpdate;
    }

    public bool PressMeleeFixedUpdate()
    {
        return _pressMeleeFixedUpdate;
    }

    /// <summary>
    /// Lets a consumer drop a latched attack so later fixed steps in the same frame don't act on it
    /// again. Jump stays latched.
    /// </summary>
    public void ClearAttackInput()
    {
        _pressPrimaryFixedUpdate = false;
        _pressMeleeFixedUpdate = false;
    }
}
