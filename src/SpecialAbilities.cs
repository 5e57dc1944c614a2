/*
 * Runs a time-slowing special ability fed by a meter from 0 to 1. Other code adds to the meter
 * through UpdateAbilityBar, which clamps it at 1 and, via CheckBar, swaps the percentage label for
 * a ready prompt. Update watches the secondary input and, when the meter is full, starts
 * UseAbility. That coroutine eases Time.timeScale down to 0.4, holds it for a real-time duration,
 * eases it back, then calls EndTimeSlowCoroutine, with mixer filter and pitch values following the
 * time scale. The stored coroutine handle is the one flag for an active slow-down, tested by
 * IsInSlowMo, Update, CocaineTimeSlow and CancelAbilities.
 */
using DG.Tweening;
using InControl;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

public class SpecialAbilities : SingletonBehaviour<SpecialAbilities>
{
    /// <summary>
    /// Taken from the hero in Start; Update reads its secondary press every frame.
    /// </summary>
    CharacterInput _input;
    [SerializeField] AudioMixer audioMixer;

    /// <summary>
    /// Meter fill, where 1 means full; CheckBar clamps larger values back to 1.
    /// </summary>
    public float specialAbilityAmount;
    /// <summary>
    /// Last seen meter value, compared each frame so that only increases start the flash.
    /// </summary>
    private float _currentAmt;
    private bool canUse;
    public TMP_Text specialPercentage;
    public TMP_Text readyToUseText;
    public TMP_Text readyToUseInputText;
    public TMP_Text slowDownText;

    /// <summary>
    /// Seconds left of the gain flash, set to 0.2 on an increase and counted down in Update.
    /// </summary>
    float _flashTime = 0f;
    /// <summary>
    /// Resting colour and position of the percentage label, captured in Start as the base for the
    /// flash and shake.
    /// </summary>
    Color _color;
    Vector3 _textPosition;

    public bool IsInSlowMo => _timeSlowCoroutine != null;
    public CharacterInput Input => _input;

    // Start is called before the first frame update
    void Start()
    {
        // Requires the hero to be registered with UnitManager before this runs, since GetHero
        // returns null when no hero is listed.
        _input = SingletonBehaviour<UnitManager>.Instance.GetHero().GetComponent<CharacterInput>();
        UpdateAbilityBar(0f);
        readyToUseText.gameObject.SetActive(false);
        specialPercentage.enabled = true;
        slowDownText.enabled = false;
        _color = specialPercentage.color;
        _textPosition = specialPercentage.transform.localPosition;
    }

    Coroutine _timeSlowCoroutine = null;

    // Update is called once per frame
    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            // Keypad plus adds half a meter, so two presses fill it.
            UpdateAbilityBar(0.5f);
        }

        if (_input.PressSecondary())
        {
            // Needs a full meter, no slow-down already running, the game unpaused and a time scale
            // of at least 0.1.
            if (Time.timeScale >= 0.1f && canUse && specialAbilityAmount >= 1f && _timeSlowCoroutine == null && !SingletonBehaviour<TimeManager>.Instance.IsPaused)
            {
                _timeSlowCoroutine = StartCoroutine(UseAbility(5f));
                // canUse stays true until EndTimeSlowCoroutine, so UpdateAbilityBar ignores gains
                // and the meter stays at 0 during the slow-down.
                specialAbilityAmount = 0f;
                UpdateAbilityBar(0f);
            }
        }

        if (_currentAmt != specialAbilityAmount)
        {
            if (_currentAmt < specialAbilityAmount)
            {
                _flashTime = 0.2f;
            }
            _currentAmt = specialAbilityAmount;
        }

        if (_flashTime > 0f)
        {
            _flashTime -= Time.deltaTime;
            if (_flashTime < 0f)
            {
                _flashTime = 0f;
            }
            // Adds up to 0.4 white at the start of the flash, fading to the base colour as the
            // timer runs out.
            specialPercentage.color = _color + (Color.white * _flashTime * 2f);
            if (specialAbilityAmount > 0f)
            {
                // Amplitude is 8 * (flash * 2) * (1 + meter / 2): at meter 0.5 and a fresh flash,
                // 8 * 0.4 * 1.25 = 4 units, with both frequencies also scaled by 1.25. On the
                // frame the timer reaches 0 the offset is 0, returning the label to rest.
                float multiplier = Mathf.Clamp01(_flashTime * 2f);
                float ongoingMultiplier = 1f + specialAbilityAmount * 0.5f;
                specialPercentage.transform.localPosition = _textPosition + new Vector3(
                    Mathf.Sin(Time.time * 22f * ongoingMultiplier) * multiplier * 8f * ongoingMultiplier,
                    Mathf.Sin(Time.time * 24f * ongoingMultiplier) * multiplier * 8f * ongoingMultiplier,
                    0f);
            }
        }
    }

    void CheckBar()
    {
        if (specialAbilityAmount >= 1f)
        {
            specialAbilityAmount = 1f;
            canUse = true;
            readyToUseText.gameObject.SetActive(true);
            specialPercentage.enabled = false;
            // Any connected InControl device selects the Y prompt; otherwise X is shown.
            if (InputManager.Devices.Count >= 1)
            {
                readyToUseInputText.text = "Press Y";
            }
            else
            {
                readyToUseInputText.text = "Press X";
            }
        }
    }

    /// <summary>
    /// Starts a slow-down of the given length without needing or emptying the meter; does nothing
    /// if one is already running.
    /// </summary>
    public void CocaineTimeSlow(float duration)
    {
        if (_timeSlowCoroutine == null)
        {
            _timeSlowCoroutine = StartCoroutine(UseAbility(duration));
        }
    }

    public void UpdateAbilityBar(float increaseAmt)
    {
        if (!canUse)
        {
            specialAbilityAmount += increaseAmt;
        }
        // Shows the meter as a rounded percentage, e.g. 0.456 becomes 46%.
        specialPercentage.text = Mathf.RoundToInt(specialAbilityAmount * 100f).ToString() + "%";
        CheckBar();
    }

    IEnumerator UseAbility(float duration)
    {
        readyToUseText.gameObject.SetActive(false);
        specialPercentage.enabled = false;
        slowDownText.enabled = true;
        // Eases toward 0.4 at 1.5 per real second, so from 1 the ramp takes 0.4 s; TimeManager is
        // kept disabled and given the same target each frame.
        while (Time.timeScale > 0.4f)
        {
            SingletonBehaviour<TimeManager>.Instance.enabled = false;
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.4f);
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0.4f, Time.unscaledDeltaTime * 1.5f);
            // Physics step scales with time, 0.01 at normal speed.
            Time.fixedDeltaTime = 0.01f * Time.timeScale;

            // Maps time scale 0.4..1 onto 0..1. At scale 0.7 the ratio is 0.5, giving
            // LowPassFrequency 400 + 0.25 * 5000 = 1650 and pitch 0.875.
            float ratioToNormal = (Time.timeScale - 0.4f) * 1.6667f;
            audioMixer.SetFloat("LowPassFrequency", 400f + ratioToNormal * ratioToNormal * 5000f);
            audioMixer.SetFloat("SFXLowPassFrequency", 2000f + ratioToNormal * ratioToNormal * 5000f);
            audioMixer.SetFloat("SFXPitchShift", 0.75f + ratioToNormal * 0.25f);

            yield return new WaitForEndOfFrame();
        }
        // Also covers starting below 0.4, e.g. at 0.2, where the loop is skipped and the scale is
        // raised here.
        Time.timeScale = 0.4f;
        Time.fixedDeltaTime = 0.01f * Time.timeScale;
        // Realtime wait, so the hold lasts duration real seconds whatever the time scale.
        yield return new WaitForSecondsRealtime(duration);
        // If paused at this point, the ease back is skipped and only cleanup runs.
        if (!SingletonBehaviour<TimeManager>.Instance.IsPaused)
        {
            while (Time.timeScale < 1f)
            {
                Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1f, Time.unscaledDeltaTime * 1.5f);
                Time.fixedDeltaTime = 0.01f * Time.timeScale;

                float ratioToNormal = (Time.timeScale - 0.4f) * 1.6667f;
                audioMixer.SetFloat("LowPassFrequency", 400f + ratioToNormal * ratioToNormal * 5000f);
                audioMixer.SetFloat("SFXLowPassFrequency", 2000f + ratioToNormal * ratioToNormal * 5000f);
                audioMixer.SetFloat("SFXPitchShift", 0.75f + ratioToNormal * 0.25f);
                yield return new WaitForEndOfFrame();
            }
            SingletonBehaviour<TimeManager>.Instance.SnapTimeScaleTo(1f);
        }
        EndTimeSlowCoroutine();
    }

    /// <summary>
    /// Shared by the end of UseAbility and CancelAbilities; clearing the handle last makes
    /// IsInSlowMo false and lets a new slow-down start.
    /// </summary>
    void EndTimeSlowCoroutine()
    {
        audioMixer.SetFloat("LowPassFrequency", 50000f);
        audioMixer.SetFloat("SFXLowPassFrequency", 50000f);
        audioMixer.SetFloat("SFXPitchShift", 1f);
        SingletonBehaviour<TimeManager>.Instance.enabled = true;

        // Clearing canUse lets UpdateAbilityBar add to the meter again.
        canUse = false;
        readyToUseText.gameObject.SetActive(false);
        specialPercentage.enabled = true;
        slowDownText.enabled = false;

        _timeSlowCoroutine = null;
    }

    /// <summary>
    /// Stops mid-way without easing Time.timeScale back; the mixer, UI and TimeManager are still
    /// restored.
    /// </summary>
    public void CancelAbilities()
    {
        if (_timeSlowCoroutine != null)
        {
            StopCoroutine(_timeSlowCoroutine);
            EndTimeSlowCoroutine();
        }
    }
}
