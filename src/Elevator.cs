/*
 * Drives a two-door elevator. Update slides the doors open and shut from flags that the open and
 * close methods set, and it can turn the elevator into a level exit once the enemy count reaches
 * zero. Opening as a glowing exit or floor-up elevator enables the enter trigger, and collecting
 * that trigger starts ElevatorTransitionRoutine. That routine either loads the next scene or
 * teleports the character to the paired elevator and walks it out. A static field records the
 * highest elevator a hero has reached, and TeleportToHighestElevator uses it to send a character
 * back there.
 */
using System.Collections;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Elevator : MonoBehaviour
{
    public FloorHolder FloorHolder { get { return _floorHolder; } }
    public bool IsLevelExit { get { return _isLevelExit; } }
    public DelayedSpawnEnemies DelayedEnemies { get { return _delayedEnemies; } }

    /// <summary>
    /// Closing counts only once the post-open delay has run out; while that delay counts down the
    /// doors are still open.
    /// </summary>
    public bool IsClosing { get { return _closingDoors && !_openingDoors && _doorCloseDelay <= 0; } }
    /// <summary>
    /// True only after Update has finished the close animation, not as soon as a close is
    /// requested.
    /// </summary>
    public bool IsClosed { get { return _doorsAreActuallyClosed && !_closingDoors && !_openingDoors && _doorCloseDelay <= 0; } }

    public float VisibleCheckOffset { get { return _floorCheckOffset * 4; } }

    /// <summary>
    /// The static field is shared by all instances. This class sets it in Start for flagged
    /// elevators and after a hero rides to a higher elevator, and nothing here clears it.
    /// </summary>
    public static bool HasUsedAnElevator { get { return _highestElevatorReached != null; } }
    public static Elevator HighestElevator { get { return _highestElevatorReached; } }

    FloorHolder _floorHolder;

    bool _isLevelExit;
    DelayedSpawnEnemies _delayedEnemies;

    /// <summary>
    /// Starts true. Any open call clears it, and only a finished close in Update sets it again.
    /// </summary>
    bool _doorsAreActuallyClosed = true;
    public GameObject[] doors;
    /// <summary>
    /// Needs at least as many entries as doors. Start overwrites them with the doors' local
    /// positions, and only x is read afterwards.
    /// </summary>
    [SerializeField]
    Vector2[] doorOriginalPos;
    [SerializeField]
    bool _becomeExitWhenAllEnemiesDead;
    bool _becomeFloorUpWhenAllEnemiesDead;

    [SerializeField]
    int _floorCheckOffset;
    public float _delayBeforeCheckingEnemies = 0f;

    Coroutine _currentRoutine;

    public GameObject _enterElevatorTrigger;

    SceneReference _nextScene;
    Elevator _otherElevator;
    CharacterMovement _transportingCharacter;
    bool _closingDoors;
    bool _openingDoors;
    float _doorCounter;
    float _doorCloseDelay;

    /// <summary>
    /// Taken from the first strong-glow renderer in Start, so that array needs at least one entry.
    /// ResetMaterials puts it back on both renderer groups.
    /// </summary>
    Material normalMaterial;
    [SerializeField]
    Material _materialStrongGlow;
    [SerializeField]
    Renderer[] _rendererStrongGlow;
    [SerializeField]
    Material _materialMildGlow;
    [SerializeField]
    Renderer[] _rendererMildGlow;


    [SerializeField]
    GameObject[] _activateAfterUse;
    [SerializeField]
    GameObject[] _setTagToIgnoreAfterUse;

    static Elevator _highestElevatorReached;

    [SerializeField]
    Light _openGlow;

    [SerializeField]
    EffectSoundBank _openDoorSound;
    [SerializeField]
    EffectSoundBank _closeDoorSound;
    
    [SerializeField]
    bool _becomeHighestElevator;
    [SerializeField]
    bool _isSlowElevatorForIntro;

    [SerializeField]
    MeshRenderer[] _interiorWalls;
    [SerializeField]
    Material _glowMaterial;
    [SerializeField]
    Material _noGlowMaterial;

    void Start()
    {
        for (int i = 0; i < doors.Length; i++)
        {
            doorOriginalPos[i] = doors[i].transform.localPosition;
        }

        _enterElevatorTrigger.gameObject.SetActive(false);
        SingletonBehaviour<Experience>.Instance.RegisterElevator(this);

        normalMaterial = _rendererStrongGlow[0].sharedMaterial;
        _openGlow.enabled = false;

        if (_becomeHighestElevator)
        {
            _highestElevatorReached = this;
        }

        _delayedEnemies = GetComponentInParent<DelayedSpawnEnemies>();
        _floorHolder = GetComponentInParent<FloorHolder>();
    }

    void Update()
    {
        // DelayElevator sets this to postpone the all-enemies-dead check; the door animation below
        // still runs meanwhile.
        if (_delayBeforeCheckingEnemies > 0)
        {
            _delayBeforeCheckingEnemies -= Time.deltaTime;
        }
        else if (_becomeExitWhenAllEnemiesDead && !_isLevelExit && Time.timeSinceLevelLoad > 0.5f && SingletonBehaviour<UnitManager>.Instance.noOfEnemies <= 0)
        {
            // The cached count is recomputed before the exit opens. The 0.5 s guard keeps this
            // check off for the first half second after the level loads.
            SingletonBehaviour<UnitManager>.Instance.CalculateNumberOfEnemies();
            if (SingletonBehaviour<UnitManager>.Instance.noOfEnemies <= 0)
            {
                OpenLevelEndElevator(SingletonBehaviour<Experience>.Instance.NextScene);
            }
        }

        // _doorCounter rises by 2 per second, so each animation takes 0.5 s; door 0 slides left
        // and door 1 slides right by up to 1.4 units from its recorded x. Closing is an else
        // branch, so a request that sets both flags finishes opening first, then waits out
        // _doorCloseDelay, then closes.
        if (_openingDoors)
        {
            _doorCounter = Mathf.Clamp01(_doorCounter + Time.deltaTime * 2);
            doors[0].transform.localPosition = new Vector3(doorOriginalPos[0].x - 1.4f * _doorCounter, doors[0].transform.localPosition.y, doors[0].transform.localPosition.z);
            doors[1].transform.localPosition = new Vector3(doorOriginalPos[1].x + 1.4f * _doorCounter, doors[1].transform.localPosition.y, doors[1].transform.localPosition.z);

            if (_doorCounter >= 1)
            {
                _openingDoors = false;
                _doorCounter = 0;
            }
        }
        else if (_closingDoors)
        {
            if (_doorCloseDelay > 0)
            {
                _doorCloseDelay -= Time.deltaTime;
                // The close sound plays on the frame the delay expires, just as the doors start to
                // move.
                if (_doorCloseDelay <= 0)
                {
                    _closeDoorSound.Play(transform.position);
                }
            }
            else
            {
                _doorCounter = Mathf.Clamp01(_doorCounter + Time.deltaTime * 2);
                doors[0].transform.localPosition = new Vector3(doorOriginalPos[0].x - 1.4f * (1 - _doorCounter), doors[0].transform.localPosition.y, doors[0].transform.localPosition.z);
                doors[1].transform.localPosition = new Vector3(doorOriginalPos[1].x + 1.4f * (1 - _doorCounter), doors[1].transform.localPosition.y, doors[1].transform.localPosition.z);

                if (_doorCounter >= 1)
                {
                    // A finished close also turns off the glow light and restores the normal
                    // materials, so an exit elevator stops looking open.
                    _openGlow.enabled = false;
                    ResetMaterials();
                    _closingDoors = false;
                    _doorsAreActuallyClosed = true;
                    _doorCounter = 0;
                }
            }
        }
    }

    public void DelayElevator()
    {
        _delayBeforeCheckingEnemies = 1.2f;
    }

    public void SetFloorUpElevator(Elevator otherElevator)
    {
        _otherElevator = otherElevator;
        _becomeFloorUpWhenAllEnemiesDead = true;
    }
    
    public void SetInteriorGlow(bool glow)
    {
        foreach (MeshRenderer wall in _interiorWalls)
        {
            wall.material = glow ? _glowMaterial : _noGlowMaterial;
        }
    }

    /// <summary>
    /// Opens, stays open for duration seconds, then closes without another call. For example,
    /// duration 1.5 gives 0.5 s opening, 1.5 s open and 0.5 s closing. playerOpen is not read.
    /// </summary>
    public void OpenDoorsForDuration(float duration, bool playerOpen)
    {
        SetInteriorGlow(false);

        _openDoorSound.Play(transform.position);

        _doorsAreActuallyClosed = false;

        _openingDoors = true;
        _closingDoors = true;
        _doorCounter = 0;
        _doorCloseDelay = duration;

    }

    /// <summary>
    /// Opens the doors and keeps them open with no timed close. The open sound plays only if the
    /// doors were fully closed, and the interior walls glow only for the player.
    /// </summary>
    public void HoldDoorsOpen(bool isPlayer)
    {
        if (IsClosed)
        {
            _openDoorSound.Play(transform.position);
        }

        if (isPlayer)
        {
            SetInteriorGlow(true);
        }
        else
        {
            SetInteriorGlow(false);
        }

        _doorsAreActuallyClosed = false;
        _openingDoors = true;
        _closingDoors = false;
        _doorCounter = 0;
        _doorCloseDelay = 0;
    }

    public void CloseDoorsImmediate()
    {
        // Doors that are already closed are left as they are. Otherwise the enter trigger is
        // hidden and the close starts with no delay; the sound is skipped if a close was already
        // under way.
        if (IsClosed) return;

        _enterElevatorTrigger.gameObject.SetActive(false);

        if (!_closingDoors)
        {
            _closeDoorSound.Play(transform.position);
        }

        _closingDoors = true;
        _openingDoors = false;
        _doorCounter = 0;
        _doorCloseDelay = 0;
    }

    /// <summary>
    /// Leaves the enter trigger alone. The close sound comes from Update, which plays it when a
    /// positive delay runs out.
    /// </summary>
    public void CloseDoors(float delay)
    {
        _doorCloseDelay = delay;
        _closingDoors = true;
        _openingDoors = false;
        _doorCounter = 0;
    }

    public void OpenElevatorUp()
    {
        OpenElevatorUp(_otherElevator);
    }

    public void OpenElevatorUp(Elevator otherElevator)
    {
        _otherElevator = otherElevator;
        OpenGlowingElevator();
    }

    public void OpenLevelEndElevator(SceneReference nextScene)
    {
        _nextScene = nextScene;
        _isLevelExit = true;
        OpenGlowingElevator();
    }

    /// <summary>
    /// Shared by the exit and floor-up openings. It holds the doors open as for the player, enables
    /// the enter trigger and puts the glow materials on both renderer groups until ResetMaterials
    /// runs.
    /// </summary>
    void OpenGlowingElevator()
    {
        HoldDoorsOpen(true);
        _enterElevatorTrigger.gameObject.SetActive(true);

        _openGlow.enabled = true;


        foreach (Renderer renderer in _rendererStrongGlow)
        {
            renderer.sharedMaterial = _materialStrongGlow;
        }

        foreach (Renderer renderer in _rendererMildGlow)
        {
            renderer.sharedMaterial = _materialMildGlow;
        }
    }

    public void ResetMaterials()
    {
        foreach (Renderer renderer in _rendererStrongGlow)
        {
            renderer.sharedMaterial = normalMaterial;
        }

        foreach (Renderer renderer in _rendererMildGlow)
        {
            renderer.sharedMaterial = normalMaterial;
        }
    }

    /// <summary>
    /// A second call while a routine is recorded logs an error but still starts another routine.
    /// </summary>
    public void TriggerElevatorTranstion(CharacterMovement character, float delay)
    {
        if (_currentRoutine != null)
        {
            Debug.LogError("Why has this been called twice?");
        }

        _currentRoutine = StartCoroutine(ElevatorTransitionRoutine(character, delay));
    }

    /// <summary>
    /// Progress is saved before the wait, and the two halves add up to delay seconds. With a next
    /// scene set, the current scene is replaced. Otherwise the character is placed in the paired
    /// elevator at z 3, turned 180 degrees and its floor is recomputed.
    /// </summary>
    public IEnumerator ElevatorTransitionRoutine(CharacterMovement character, float delay)
    {
        SingletonBehaviour<GameProgressManager>.Instance.SaveProgress();
        _transportingCharacter = character;

        yield return new WaitForSeconds(delay / 2f);

        yield return new WaitForSeconds(delay / 2);

        if (_nextScene != null)
        {
            _nextScene.Load(LoadSceneMode.Single);
        }
        else
        {
            _transportingCharacter.CharacterPhysics.TeleportToPosition(Quaternion.Euler(0, 180, 0), _otherElevator.transform.position.WithZ(3), true);

            _transportingCharacter.CalculateFloor();
            SingletonBehaviour<LevelGenerator>.Instance.ConsiderAlteringLevel();

            // Only heroes raise the highest-elevator record, and only to an elevator higher in y.
            // The intro elevator sets the record outright and adds a 1.5 s pause before its doors
            // open.
            if (_transportingCharacter.Unit.Faction == FactionType.Hero)
            {
                if (_highestElevatorReached == null || _otherElevator.transform.position.y > _highestElevatorReached.transform.position.y)
                {
                    _highestElevatorReached = _otherElevator;
                }
            }

            if (_isSlowElevatorForIntro)
            {
                _highestElevatorReached = _otherElevator;
                _transportingCharacter.ForceCalculateFloor();
                yield return new WaitForSeconds(1.5f);
                _openDoorSound.Play(_otherElevator.transform.position);
            }

            // The 0.5 s wait matches the door opening time. Once the doors are fully open, the
            // character is stepped 3 units along -z, undoing the inward step taken on entry, and
            // gets control back.
            _otherElevator.OpenDoorsForDuration(1.5f, true);
            yield return new WaitForSeconds(0.5f);
            _transportingCharacter.CharacterPhysics.TeleportPosition(-Vector3.forward * 3, true);
            character.PlayIdleState();
            character.enabled = true;

            foreach (var gameObject in _activateAfterUse)
            {
                gameObject.SetActive(true);
            }

            foreach (var gameObject in _setTagToIgnoreAfterUse)
            {
                gameObject.tag = "Ignore";
            }
        }
    }

    /// <summary>
    /// Needs a recorded highest elevator, which HasUsedAnElevator reports. It disables movement,
    /// clears embedded objects, places the character inside that elevator and opens it for 2.5 s.
    /// The exit step runs through CoroutineUtils because a static method has no MonoBehaviour to
    /// start a coroutine on.
    /// </summary>
    public static void TeleportToHighestElevator(CharacterMovement _transportingCharacter)
    {
        _transportingCharacter.enabled = false;
        _transportingCharacter.Health.RemoveEmbeddedObjects();
        _transportingCharacter.CharacterPhysics.TeleportToPosition(Quaternion.Euler(0, 180, 0), _highestElevatorReached.transform.position.WithZ(3), true);

        _transportingCharacter.PlayIdleState();

        _highestElevatorReached.OpenDoorsForDuration(2.5f, true);
        CoroutineUtils.StartCoroutine(HelpCharacterExitElevator(_transportingCharacter));
    }

    /// <summary>
    /// Waits for the 0.5 s door opening, then steps the character 3 units along -z and re-enables
    /// it.
    /// </summary>
    public static IEnumerator HelpCharacterExitElevator(CharacterMovement _transportingCharacter)
    {
        yield return new WaitForSeconds(0.5f);
        _transportingCharacter.CharacterPhysics.TeleportPosition(-Vector3.forward * 3, true);
        _transportingCharacter.PlayIdleState();
        _transportingCharacter.enabled = true;
    }

    public void AssignFloorHolder(FloorHolder holder)
    {
        _floorHolder = holder;
    }
}
