/*
 * Pickup present that grants one bonus, chosen by inspector flags, when collected, and expires on
 * a countdown. Awake shows the star sprite with the timer text hidden, and Start finds the floor
 * from LevelGenerator unless SetFloor already supplied one. Each Update ticks the lifetime,
 * switches to the blank sprite with a seconds countdown near the end, can pull the present toward
 * the hero, and runs down a short pickup delay. CollectRange reports -1 until that delay ends.
 * Collect runs Use, which applies the reward and destroys the object, then plays sparks and sound.
 */
using TMPro;
using UnityEngine;

public class BonusPresent : MonoBehaviour, ICollectible
{
    [SerializeField]
    private bool _receivePromotion = true;
    [SerializeField]
    private bool _receiveMovePurge;
    [SerializeField]
    private bool _receiveMoveSwap;
    [SerializeField]
    private bool _receiveHealth;
    [SerializeField]
    private bool _receiveAmmo;
    [SerializeField]
    private bool _receiveOneAmmo;
    [SerializeField]
    private bool _receiveEnemies;
    [SerializeField]
    private bool _receiveBonusXP;
    [SerializeField]
    private float _timeRemaining = 25f;
    [SerializeField]
    private float _collectRange = 1f;
    [SerializeField]
    private Sprite _blankPresentSprite;
    [SerializeField]
    private Sprite _starPresentSprite;
    private bool _hasShownTimer;
    private TextMeshPro _text;
    private SpriteRenderer _renderer;
    private Rigidbody _rigidbody;
    private float delay = 0.3f;
    private FloorHolder _floorHolder;

    [SerializeField]
    private bool _isAttractedToPlayer;

    [SerializeField]
    private EffectSoundBank _sound;

    private void Awake()
    {
        _text = GetComponentInChildren<TextMeshPro>();
        _text.gameObject.SetActive(false);
        _renderer = GetComponentInChildren<SpriteRenderer>();
        _renderer.sprite = _starPresentSprite;
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        Debug.Log("Start " + (_floorHolder == null).ToString() + "  " + SingletonBehaviour<LevelGenerator>.HasInstance.ToString()) ;
        // SetFloor may run before Start, so a floor that is already assigned is kept.
        if(_floorHolder == null && SingletonBehaviour<LevelGenerator>.HasInstance)
        {
            _floorHolder = SingletonBehaviour<LevelGenerator>.Instance.GetFloor(transform.position.y);
        }
    }
    public void Use()
    {
		// Else-if chain: only the first true flag takes effect, so with promotion on by default
		// the other rewards apply only once it is cleared.
		if (_receivePromotion)
		{

			SingletonBehaviour<Experience>.Instance.ReceivePromotion(false);
        }
        else if(_receiveMovePurge)
        {
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
            SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Purge;
            SingletonBehaviour<UpgradeManager>.Instance.MoveUp(0);
        }
        else if (_receiveMoveSwap)
        {
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
            SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Swap;
            SingletonBehaviour<UpgradeManager>.Instance.MoveUp(0);
        }
        else if(_receiveHealth)
        {
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(5f);
        }
        else if(_receiveAmmo)
        {
            for(int i = 0; i < SingletonBehaviour<UpgradeManager>.Instance.moveUIList.Count; i++)
            {
                SingletonBehaviour<UpgradeManager>.Instance.moveUIList[i].ReloadAmmo();
            }
        }
        else if(_receiveOneAmmo)
        {
            // Walks the move list from the current move index, wrapping with modulo, and gives one
            // ammo to the first move that uses ammo and is not full; e.g. with 3 moves and start
            // index 2 it checks 2, 0, 1.
            int startIndex = SingletonBehaviour<UnitManager>.Instance.GetMoveIndex();
            for(int i = 0; i < SingletonBehaviour<UpgradeManager>.Instance.moveUIList.Count; i++)
            {
                MoveUI moveUI = SingletonBehaviour<UpgradeManager>.Instance.moveUIList[startIndex  % SingletonBehaviour<UpgradeManager>.Instance.moveUIList.Count];
                if(moveUI.maxAmmo > 0f && moveUI.currentAmmo < moveUI.maxAmmo)
                {
                    moveUI.AddOneAmmo();
                    break;
                }
                startIndex++;
            }
        }
        else if(_receiveEnemies)
        {
            Debug.Log("Spawn bonus wav e " + (_floorHolder != null).ToString());
            SingletonBehaviour<EnemySpawner>.Instance.SpawnBonusWave(_floorHolder, 5);
        }
        else if(_receiveBonusXP)
        {
            // Doubled XP lasts 46 seconds from now.
            SingletonBehaviour<Experience>.Instance.DoubleXPUntil(Time.time + 30f + 16f);
        }
        Destroy(gameObject);
    }

    private void Update()
    {
        _timeRemaining -= Time.deltaTime;
        // Countdown shows once under 11 seconds; e.g. 10.7 remaining displays 10, and the present
        // is removed when it reaches 0.
        if(_timeRemaining < 10f + 1f)
        {
            if(!_hasShownTimer)
            {
                _renderer.sprite = _blankPresentSprite;
                _text.gameObject.SetActive(true);
            }
            _text.text = Mathf.Floor(_timeRemaining).ToString();
            if(_timeRemaining <= 0f)
            {
                Destroy(gameObject);
            }
        }

        if(_isAttractedToPlayer)
        {
            Unit hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
            // Pulls only when the present's floor, taken as y divided by 4, matches the hero's
            // floor and the hero is within 4 units horizontally.
            if(Mathf.FloorToInt(transform.position.y / 4f) == hero.Floor)
            {
                Vector3 difference_vector = hero.Position - transform.position;
                if(Mathf.Abs(difference_vector.x) < 4f)
                {
                    // Velocity change of 8 toward the hero plus an upward 13. When the hero is
                    // above, it adds 16 times the vertical share of the direction. The whole push
                    // is scaled by frame time.
                    _rigidbody.AddForceAtPosition((difference_vector.normalized * 8f + Vector3.up * (13f + (difference_vector.y > 0 ? difference_vector.y * 16f / difference_vector.magnitude : 0f))) * Time.deltaTime, transform.position + Vector3.up * 0.1f, ForceMode.VelocityChange);
                }
            }
        }

        if(delay > 0f)
        {
            delay -= Time.deltaTime;
        }
    }
    public void Collect(CharacterMovement character)
    {
        // Destroy inside Use is deferred to the end of the frame, so the position is still valid
        // for the sparks and sound below.
        Use();
        SingletonBehaviour<EffectsController>.Instance.MakeYellowSparks(transform.position, Vector3.zero, 15f, 15, 1f);
        _sound.Play(transform.position);
    }

    public bool ImmediatelyCollect()
    {
        return true;
    }

    public float CollectRange()
    {
        if(delay <= 0f)
        {
            return _collectRange;
        }
        else
        {
            return -1f;
        }
    }

    public void SetFloor(FloorHolder floor)
    {
        _floorHolder = floor;
    }
}
