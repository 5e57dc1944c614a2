/*
 * Tracks the hero's experience points toward a promotion, picks and opens a promotion door when
 * the bar fills, opens the level-exit elevator, and applies double-XP modifiers. Kills feed points
 * in through AddExperience, which can call RevealPromotionDoor and then CalculateNextPromotionDoor
 * to pick one door from those registered by RegisterPromotionDoor. EnterPromotionDoor leads to
 * ReceivePromotion, which opens the pause menu. UnPauseUpgrade later closes it and raises the XP
 * cap if the promotion came from a revealed door. Update recolours the bar each frame while a
 * double-XP modifier is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder(-1)]
public class Experience : SingletonBehaviour<Experience>
{
    /// <summary>
    /// When false, a full bar never reveals a promotion door.
    /// </summary>
    [SerializeField]
    bool _canActivatePromotionDoor = true;
    [SerializeField] SceneReference _nextScene;
    /// <summary>
    /// Loaded together with the cap from the saved game state in Start, so the 20 below is replaced
    /// there.
    /// </summary>
    int xpPoints;
    int maxXPPoints = 20;

    List<PromotionDoor> _promotionDoors = new List<PromotionDoor>();
    List<Elevator> _elevators = new List<Elevator>();

    float _lastPromotionTime;
    float _lastPromotionDoorOpenedTime;
    bool _wasLastPromotionFromExperience;
    public Transform xpBar;
    public Image xpBarBack;
    public Image xpBarFill;
    public Material glowMaterial;
    public Material glowBrightMaterial;
    Color _originalXPBarBackColor;
    Color _originalXPBarFillColor;
    public GameObject upgradeScreen;

    Elevator _levelExitElevator;

    /// <summary>
    /// The last two chosen doors are remembered so that consecutive reveals avoid repeating the
    /// same door.
    /// </summary>
    PromotionDoor _lastPromotionDoor;
    PromotionDoor _previousToLastPromotionDoor;

    PromotionDoor _currentlyActivePromotionDoor;
    /// <summary>
    /// Count of positive XP gains still to be doubled; each positive AddExperience call uses up
    /// one.
    /// </summary>
    int numberOfDoubleXPDeaths = 0;
    float doubleXPUntilTime;

    public float LastPromotionTime => _lastPromotionTime;
    public float LastPromotionDoorOpenedTime => _lastPromotionDoorOpenedTime;

    public bool WasLastPromotionFromExperience => _wasLastPromotionFromExperience;

    public bool CanActivatePromotionDoor => _canActivatePromotionDoor;

    public SceneReference NextScene => _nextScene;

    public int XPPoints => xpPoints;

    public int MaxXPPoints => maxXPPoints;

    public bool IsPromotionDoorActive => _currentlyActivePromotionDoor != null && _currentlyActivePromotionDoor.gameObject.activeSelf;

    /// <summary>
    /// Throws if no door is active, so check IsPromotionDoorActive first.
    /// </summary>
    public int PromotionDoorFloor => _currentlyActivePromotionDoor.FloorHolder.FloorNumber;

    public bool IsLevelExitActive => _levelExitElevator != null;

    /// <summary>
    /// True while the timed window runs or while doubled gains remain, and Update uses it to switch
    /// the bar's look.
    /// </summary>
    public bool HasDoubleXPModifier => Time.time < doubleXPUntilTime || numberOfDoubleXPDeaths > 0;

    /// <summary>
    /// Captures the bar's starting colours so Update can restore them once the double-XP look ends.
    /// </summary>
    void Start()
    {
        upgradeScreen.SetActive(false);
        xpPoints = GameProgressManager.CurrentGameState.xpPoints;
        maxXPPoints =GameProgressManager.CurrentGameState.maxXPPoints;
        _originalXPBarBackColor = xpBarBack.color;
        _originalXPBarFillColor = xpBarFill.color;
    }

    /// <summary>
    /// Both multipliers can stack, for example 10 points with a doubled gain left and an active
    /// window gives 10*2*2 = 40. Only positive gains are doubled or consume a doubled gain.
    /// </summary>
    public void AddExperience(int points)
    {
        if (numberOfDoubleXPDeaths > 0 && points > 0)
        {
            numberOfDoubleXPDeaths--;
            points *= 2;
        }

        if (doubleXPUntilTime > Time.time && points > 0)
        {
            points *= 2;
        }
        
        xpPoints += points;
        // Gains clamp to the cap, but negative points are not clamped at zero. The bar scale below
        // is clamped to 0..1 either way.
        if (xpPoints > maxXPPoints)
        {
            xpPoints = maxXPPoints;
        }

        xpBar.DOScale(new Vector3(Mathf.Clamp01((float)xpPoints / maxXPPoints), 1), .5f);

        FloorHolder floor = LevelGenerator.Instance.GetFloor(UnitManager.Instance.GetHero().Floor);
        
        // Reveals a door only when the bar is full, the hero's floor allows it, doors are enabled,
        // and neither a door nor the level exit is already open.
        if (floor != null && floor.CanRevealPromotionDoor && xpPoints >= maxXPPoints && _canActivatePromotionDoor && _currentlyActivePromotionDoor == null && _levelExitElevator == null)
        {
            PlayerPromotion.Instance.promotionDoorLevel++;
            RevealPromotionDoor();
        }
    }

    /// <summary>
    /// The flag is set only if a revealed door was open, so UnPauseUpgrade raises the cap only for
    /// promotions earned through experience.
    /// </summary>
    public void EnterPromotionDoor()
    {
        if (_currentlyActivePromotionDoor != null)
            _wasLastPromotionFromExperience = true;
        _currentlyActivePromotionDoor = null;
        CameraFloorMovement.Instance.GoUpOneFloor();
        ReceivePromotion();
    }

    public void ClosePromotionDoor()
    {
        if (_currentlyActivePromotionDoor != null)
        {
            _currentlyActivePromotionDoor.CloseDoor();
            _currentlyActivePromotionDoor = null;
        }
    }

    /// <summary>
    /// Returns early while the menu is open, so a second call then adds no extra promotion levels.
    /// Passing false keeps the current XP.
    /// </summary>
    public void ReceivePromotion(bool reduceXP = true)
    {
        if (PauseMenuContoller.Instance.isMenuOpen) return;

        if(reduceXP)
            xpPoints = 0;
        PauseMenuContoller.Instance.ToggleMenu(true);
        _lastPromotionTime = Time.time;
        PlayerPromotion.Instance.promotionLevel++;
        PlayerPromotion.overallPromotionLevel++;
    }

    public void RevealPromotionDoor()
    {
        _currentlyActivePromotionDoor = CalculateNextPromotionDoor(UnitManager.Instance.GetHeroCenter());

        if (_currentlyActivePromotionDoor != null)
        {
            _currentlyActivePromotionDoor.Activate();
            _lastPromotionDoorOpenedTime = Time.time;
        }
    }
    
    /// <summary>
    /// Must run after the promotion menu, because it clears the experience flag that decides
    /// whether the cap grows. The wait uses real time, so it still finishes while the game is
    /// paused.
    /// </summary>
    public IEnumerator UnPauseUpgrade()
    {
        if (_wasLastPromotionFromExperience)
            IncreaseMaxXP();
        
        yield return new WaitForSecondsRealtime(0.25f);
        PauseMenuContoller.Instance.ToggleMenu(false);
        xpBar.DOScale(new Vector3((float)xpPoints / maxXPPoints, 1), .5f);
        PlayerPromotion.Instance.SavePlayerPromotion();
        _wasLastPromotionFromExperience = false;
    }

    public void RegisterPromotionDoor(PromotionDoor door)
    {
        _promotionDoors.Add(door);
    }

    public void RegisterElevator(Elevator elevator)
    {
        _elevators.Add(elevator);
    }

    /// <summary>
    /// Floors are 4 units tall, so a hero centre at y = 9.5 is floor 2. A door counts if it lies
    /// below maxTop and (y + 0.2) / 4 reaches the hero's floor, so a door at y = 7.9 gives 2.025
    /// and qualifies.
    /// </summary>
    public PromotionDoor CalculateNextPromotionDoor(Vector3 playerPos)
    {
        PromotionDoor selectedDoor = null;
        int preferred = 40;
        int playerFloor = Mathf.FloorToInt(UnitManager.Instance.GetHeroCenter().y / 4f);

        int minFloor = playerFloor;

        FloorHolder highestFloorBeforeElevator = LevelGenerator.Instance.GetHighestFloorBeforeElevator(playerFloor);

        // maxTop is the lower of the top of the highest floor before an elevator and the camera
        // limit plus one.
        float maxTop = highestFloorBeforeElevator != null ? Mathf.Min(highestFloorBeforeElevator.transform.position.y + highestFloorBeforeElevator.height, CameraManager.Instance.MaxY + 1) : CameraManager.Instance.MaxY + 1;
        
        List<PromotionDoor> possibleDoors = new List<PromotionDoor>();
        for (int i =0; i < _promotionDoors.Count; i++)
        {
            if (_promotionDoors[i] != null && _promotionDoors[i].transform.position.y < maxTop && ((_promotionDoors[i].transform.position.y + 0.2f)/4f >= minFloor))
            {
                possibleDoors.Add(_promotionDoors[i]);
            }
        }

        // First fallback: use any door inside that highest floor.
        if (possibleDoors.Count < 1 && highestFloorBeforeElevator != null)
        {
            for (int i =0; i < _promotionDoors.Count; i++)
            {
                if (_promotionDoors[i] != null && _promotionDoors[i].IsInFloor(highestFloorBeforeElevator))
                {
                    possibleDoors.Add(_promotionDoors[i]);
                }
            }
        }

        // Second fallback: raise the ceiling one floor (4 units) at a time, up to 10 times, until
        // a door fits.
        if (possibleDoors.Count == 0)
        {
            int limit = 10;
            while (possibleDoors.Count <= 0 && limit > 0)
            {
                limit--;
                maxTop += 4f;
                for (int i = 0; i < _promotionDoors.Count; i++)
                {
                    if (_promotionDoors[i] != null && _promotionDoors[i].transform.position.y < maxTop && ((_promotionDoors[i].transform.position.y + 0.2f)/4f >= minFloor))
                    {
                        possibleDoors.Add(_promotionDoors[i]);
                    }
                }
            }

            Debug.Log("possibleDoors " + possibleDoors.Count + " morePossible left " + limit);
        }
        
        // Up to 40 random draws, with each requirement dropped as preferred counts down. The last
        // door stays excluded until below 6, and the one before it until below 10. A vertical gap
        // under 11 is required until below 33, and a gap over 6 until below 28, when over 3 is
        // enough. Both gap rules end below 20. A horizontal gap over 5 or a vertical gap over 3 is
        // required until below 15.
        while (possibleDoors.Count > 0 && selectedDoor == null && preferred > 0)
        {
            int index = UnityEngine.Random.Range(0, possibleDoors.Count);
            if (possibleDoors[index] != _lastPromotionDoor || preferred < 6)
            {
                if (preferred < 10 || possibleDoors[index] != _previousToLastPromotionDoor)
                {
                    Vector3 dirFromPlayer = possibleDoors[index].transform.position + Vector3.up*0.7f - playerPos;

                    if (Mathf.Abs(dirFromPlayer.y) < 11 || preferred < 33)
                    {
                        if (Mathf.Abs(dirFromPlayer.y) > 6 || (preferred < 28 && Mathf.Abs(dirFromPlayer.y) > 3) || preferred < 20)
                        {
                            if (preferred < 15 || Mathf.Abs(dirFromPlayer.x) > 5 || Mathf.Abs(dirFromPlayer.y) > 3)
                            {
                                selectedDoor = possibleDoors[index];
                            }
                        }
                    }
                }
            }

            preferred--;
        }

        if (selectedDoor != null)
        {
            _previousToLastPromotionDoor = _lastPromotionDoor;
            _lastPromotionDoor = selectedDoor;
            return selectedDoor;
        }

        // These fallbacks do not update the last-door history.
        if (possibleDoors.Count > 0)
            return possibleDoors[0];

        if (_promotionDoors.Count > 0)
            return _promotionDoors[0];

        return null;
    }

    public void RevealLevelExit()
    {
        _levelExitElevator = CalculateExitElevator(Camera.main.transform.position.WithZ(0));
        if (_levelExitElevator != null)
        {
            
            _levelExitElevator.OpenLevelEndElevator(_nextScene);
        }
        else
        {
            Debug.LogError("FUCK! NO ELEVATOR!");
        }
    }

    /// <summary>
    /// Picks the registered elevator closest to the camera centre on the XY plane, measured from a
    /// point 1.5 units below each elevator. Only elevators within 1000 units count, otherwise the
    /// result is null.
    /// </summary>
    public Elevator CalculateExitElevator(Vector3 cameraPos)
    {
        Vector3 centerCamera = Camera.main.transform.position.WithZ(0);

        Elevator closestElevator = null;
        float closestDist = 1000;
        foreach (var elevator in _elevators)
        {
            float dist = (elevator.transform.position - Vector3.up * 1.5f - centerCamera).magnitude;
            if (dist < closestDist)
            {
                closestElevator = elevator;
                closestDist = dist;
            }
        }
        return closestElevator;
    }

    /// <summary>
    /// Resets the bar and adds 10 to the cap, so a cap of 20 becomes 30 for the next promotion.
    /// </summary>
    void IncreaseMaxXP()
    {
        xpPoints = 0;
        maxXPPoints += 10;
    }

    public void DoubleExperienceFor(int numberOfDeaths)
    {
        numberOfDoubleXPDeaths += numberOfDeaths;
    }

    /// <summary>
    /// Taking the maximum means a shorter request never cuts an existing window short.
    /// </summary>
    public void DoubleXPUntil(float time)
    {
        doubleXPUntilTime = Mathf.Max(doubleXPUntilTime, time);
        Debug.Log("Get double experience until " + time + " from " + Time.time);
    }

    void Update()
    {
        if (HasDoubleXPModifier)
        {
            xpBarBack.color = new Color(.3f, .1f, .04f, 1f);
            xpBarFill.color = new Color(1f, .8f, .3f, 1f);
            
            xpBarBack.material = glowMaterial;
            xpBarFill.material = glowBrightMaterial;
        }
        else
        {
            xpBarBack.color = _originalXPBarBackColor;
            xpBarFill.color = _originalXPBarFillColor;
            
            xpBarBack.material = null;
            xpBarFill.material = null;
        }
    }
}
