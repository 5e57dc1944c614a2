/*
 * Owns the global time scale: callers set a target, FixedUpdate eases Time.timeScale toward it,
 * and the snap methods jump there at once. Stutter freezes time for a short hitstop, and
 * LateUpdate restores the earlier scale using unscaled time. When
 * _adjustFixedDeltaTimeWithTimeScale is set, the physics step shrinks with the scale. Function
 * keys F1 to F4 and F6 toggle preset scales.
 */
using UnityEngine;

public class TimeManager : SingletonBehaviour<TimeManager>
{
    [SerializeField] private float _targetScale = 1.00f;
    [SerializeField] private float _lowerTimestepInitiallyTo = 0.01f;
    [SerializeField] private bool _adjustFixedDeltaTimeWithTimeScale;

    float stutterTime;

    private float _stutterTimeLeft;
    private float _preStutterTimescale;
    private bool _stuttering;

    public bool IsPaused
    {
        get
        {
            // A scale of 0.10 or below, including F1's preset, counts as paused.
            return _targetScale <= 0.10f;
        }
    }

    public bool IsSlowMo
    {
        get
        {
            return _targetScale <= 0.90f && _targetScale > 0.30f;
        }
    }
    
    void Start()
    {
        if (!_adjustFixedDeltaTimeWithTimeScale)
        {
            Time.fixedDeltaTime = _lowerTimestepInitiallyTo;
        }
        else
        {
            Time.fixedDeltaTime = _lowerTimestepInitiallyTo * Time.timeScale;
        }
    }

    public void FreezeTime()
    {
        _targetScale = 0;
        Time.timeScale = 0;
    }

    public void UnfreezeTime()
    {
        _targetScale = 1;
        Time.timeScale = 1;
    }

    public void SnapTimeScaleTo(float scale)
    {
        Time.timeScale = scale;
        _targetScale = scale;
        
        if (_adjustFixedDeltaTimeWithTimeScale)
        {
            Time.fixedDeltaTime = 0.01f * Time.timeScale;
        }
    }

    public void TrySnapTimeScaleTo(float scale)
    {
        // Does nothing while SpecialAbilities reports slow motion or while paused, so an active
        // slow motion or pause is not overridden.
        if (!SpecialAbilities.Instance.IsInSlowMo && !IsPaused)
        {
            Time.timeScale = scale;
            _targetScale = scale;
            
            if (_adjustFixedDeltaTimeWithTimeScale)
            {
                Time.fixedDeltaTime = 0.01f * Time.timeScale;
            }
        }
    }

    public void LerpTimeScaleTo(float scale)
    {
        _targetScale = scale;
    }
    
    public void Stutter()
    {
        if (enabled)
        {
            stutterTime = Time.time;
            // Only the first of overlapping stutters records the scale, so a chained stutter
            // restores the scale from before the first one rather than zero.
            if (!_stuttering)
            {
                _preStutterTimescale = Time.timeScale;
            }

            Time.timeScale = 0;
            _stuttering = true;
            _stutterTimeLeft = 0.06f;
        }
    }
    
    public void Stutter(float duration)
    {
        if (enabled)
        {
            stutterTime = Time.time;
            if (!_stuttering)
            {
                _preStutterTimescale = Time.timeScale;
            }

            Time.timeScale = 0;
            _stuttering = true;
            _stutterTimeLeft = duration;
        }
    }

    void LateUpdate()
    {
        if (_stuttering)
        {
            // Unscaled time is needed because the time scale is zero here; scaled time would never
            // count the stutter down.
            _stutterTimeLeft -= Time.unscaledDeltaTime;
            if (_stutterTimeLeft <= 0)
            {
                Time.timeScale = _preStutterTimescale;
                _stuttering = false;
            }
        }
    }

	void FixedUpdate()
    {
        // No easing while stuttering, so the restore in LateUpdate returns to the pre-stutter
        // scale.
        if (_stuttering)
        {
			return;
        }

        if (_targetScale > Time.timeScale)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, _targetScale, Time.fixedDeltaTime * 3.33f);
            // Exponential catch-up plus a linear step. From 0.5 toward 1 with a 0.01 step, Lerp
            // gives 0.5167, then MoveTowards adds 0.0033 to reach 0.52. Within 0.15 scaled seconds
            // of the latest Stutter call, the linear step grows to about 0.203, giving 0.72.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, _targetScale, Time.fixedDeltaTime * (0.333f + (Time.time - stutterTime < 0.15f ? 20 : 0)));

            if (_adjustFixedDeltaTimeWithTimeScale)
            {
                Time.fixedDeltaTime = 0.01f * Time.timeScale;
            }
        }
        else if (_targetScale < Time.timeScale)
        {
            // Slowing eases harder per step (t of 5 times the step) but has a slower linear part
            // of 0.5 per second.
            Time.timeScale = Mathf.Lerp(Time.timeScale, _targetScale, Time.fixedDeltaTime * 5);
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, _targetScale, Time.fixedDeltaTime * 0.5f);
            
            if (_adjustFixedDeltaTimeWithTimeScale)
            {
                Time.fixedDeltaTime = 0.01f * Time.timeScale;
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Each key toggles: below full speed it snaps back to 1, otherwise it applies its
            // preset.
            if (Time.timeScale < 1f)
                SnapTimeScaleTo(1f);
            else
                SnapTimeScaleTo(0.10f);
        }
        
        if (Input.GetKeyDown(KeyCode.F2))
        {
            if (Time.timeScale < 1f)
                SnapTimeScaleTo(1f);
            else
                SnapTimeScaleTo(0.50f);
        }
        
        if (Input.GetKeyDown(KeyCode.F3))
        {
            if (Time.timeScale < 1f)
                SnapTimeScaleTo(1f);
            else
                SnapTimeScaleTo(0.80f);
        }
        
        if (Input.GetKeyDown(KeyCode.F4))
        {
            if (Time.timeScale < 1f)
                SnapTimeScaleTo(1f);
            else
                SnapTimeScaleTo(0.90f);
        }
        
        if (Input.GetKeyDown(KeyCode.F6))
        {
            if (Time.timeScale < 1f)
                SnapTimeScaleTo(1f);
            else
                LerpTimeScaleTo(0.02f);
        }
    }
}
