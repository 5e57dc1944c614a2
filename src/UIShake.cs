/*
 * Shakes a UI RectTransform by offsetting its anchoredPosition from the position stored in Start.
 * There are two separate effects: a decaying sine bounce on y (ShakeY) and a Perlin rumble on x
 * and y (ShakeRumble). Each call extends the running effect by taking the maximum of time and
 * strength, and never shortens it. LateUpdate counts both timers down, slows their phase speeds
 * and reapplies the offset every frame. The overloads that take a position scale strength and
 * duration by CalculateDistanceM measured from this object.
 */
using UnityEngine;

public class UIShake : SingletonBehaviour<UIShake>
{
    [SerializeField]
    float yDistance = 0.5f;
    [SerializeField]
    float perlinDistance = 0.36f;
    [SerializeField]
    float defaultYShakeSpeed = 30f;
    [SerializeField]
    float defaultPerlinShakeSpeed = 22f;

    /// <summary>
    /// Durations are the denominators of the remaining-time ratios. yShakeTime and rumbleShakeTime
    /// start at 0, so both effects begin at zero force.
    /// </summary>
    float yShakeDuration = 20;
    float yShakeSpeed = 30f;

    float rumbleShakeDuration = 20;
    float rumbleShakeSpeed = 30f;

    /// <summary>
    /// Time left, which keeps falling below zero. The Clamp01 ratios turn any negative value into
    /// zero force.
    /// </summary>
    float yShakeTime;
    float yStengthM;
    float yShakeCounter;

    float rumbleShakeTime;
    float rumbleShakeCurrentIntensity;
    float rumbleStengthM;
    float rumbleShakeCounter;

    RectTransform _rect;
    Vector2 _startOffset;

    public void ShakeRumble(float duration, float strengthM, float speedM, Vector3 position) 
    {
        var cameraCenter = transform.position.WithZ(0);

        var normDist = CalculateDistanceM(position, cameraCenter);

        ShakeRumble (duration, strengthM, speedM, normDist);
    }

    public void ShakeRumble (float duration, float strengthM, float speedM, float distanceM = 1) {
        // A distance factor or duration of zero or less is ignored entirely.
        if (distanceM > 0 && duration > 0) {
            strengthM = strengthM * distanceM;
            duration = duration * distanceM;

            if (duration < 0.06f) duration = 0.06f;

            // Duration is set to the new remaining time, so the intensity ratio starts again at 1.
            // Strength is only raised, never lowered, while speed is replaced outright.
            rumbleShakeTime = Mathf.Max (rumbleShakeTime, duration);
            rumbleShakeDuration = rumbleShakeTime;
            rumbleStengthM = Mathf.Max (rumbleStengthM, strengthM);
            rumbleShakeSpeed = defaultPerlinShakeSpeed * speedM;

            // Reads _rect, which Start assigns.
            SetShakeOffset();
        }
    }

    public void ShakeY (float duration, float strengthM) {
        if (duration > 0) {
            if (duration < 0.3f) duration = 0.3f;

            // The phase resets only when no bounce is running, so a fresh bounce starts at sin(0)
            // = 0 with no jump.
            if (yShakeTime <= 0)
                yShakeCounter = 0;

            yShakeTime = Mathf.Max (yShakeTime, duration);
            yShakeDuration = yShakeTime;
            yStengthM = Mathf.Max (yStengthM, strengthM);
            yShakeSpeed = defaultYShakeSpeed;
        }
    }

    public void ShakeY (Vector3 position, float duration, float strengthM) {
        var cameraCenter = transform.position.WithZ(0);
        var normDist = CalculateDistanceM(position, cameraCenter);
        // Same as the other ShakeY overload, but both values are first scaled by the distance
        // factor.
        if (normDist > 0 && duration > 0) {
            strengthM = strengthM * normDist;
            duration = duration * normDist;

            if (duration < 0.3f) duration = 0.3f;

            if (yShakeTime <= 0)
                yShakeCounter = 0;

            yShakeTime = Mathf.Max (yShakeTime, duration);
            yShakeDuration = yShakeTime;
            yStengthM = Mathf.Max (yStengthM, strengthM);
            yShakeSpeed = defaultYShakeSpeed;
        }
    }

    /// <summary>
    /// Returns value between 1 and 0, smaller value if further away from camera center.
    /// </summary>
    public float CalculateDistanceM (Vector3 position, Vector3 cameraCenter) {
        var diff = cameraCenter - position;
        diff.y *= 0.3f; //y values has less impact than x on distance calculation.
        var distance = diff.magnitude;

        // Result is 1 − clamp01((d − 13)/14): d ≤ 13 gives 1, d = 20 gives 0.5, d ≥ 27 gives 0.
        // Since y counts at 0.3, a point 10 units above counts as 3.
        var maxDist = 14f;
            var minDist = 13f;
        return 1 - Mathf.Clamp01((distance - minDist) / maxDist);
    }

    void Start() {
        // A random start gives each instance its own rumble pattern.
        rumbleShakeCounter = Random.value * 130;
        _rect = GetComponent<RectTransform>();
        _startOffset = _rect.anchoredPosition;
    }

    void LateUpdate() {
        yShakeCounter += Time.deltaTime * yShakeSpeed;
        // The phase speed decays at a per-second rate of clamp(2 / duration, 0.2, 2); for example,
        // duration 0.5 gives 4, which is clamped to 2.
        yShakeSpeed *= (1 - Time.deltaTime * Mathf.Clamp (2 / yShakeDuration, 0.2f, 2f));

        yShakeTime -= Time.deltaTime;

        rumbleShakeCounter += Time.deltaTime * rumbleShakeSpeed;
        rumbleShakeSpeed *= (1 - Time.deltaTime * Mathf.Clamp (6 / rumbleShakeDuration, 0.2f, 4f));

        rumbleShakeTime -= Time.deltaTime;

        // The target intensity falls linearly from strength to 0 over the duration. The Lerp at
        // 15·dt smooths both the start and the fade.
        var newShakeIntensity = Mathf.Clamp01 (rumbleShakeTime / rumbleShakeDuration) * rumbleStengthM;
        rumbleShakeCurrentIntensity = Mathf.Lerp (rumbleShakeCurrentIntensity, newShakeIntensity, Time.deltaTime * 15);

        SetShakeOffset ();
    }

    void SetShakeOffset() {
        float yForce = Mathf.Clamp01 (yShakeTime / yShakeDuration);
        // yForce is squared, so the bounce fades quadratically: at half the time left it is at a
        // quarter of its amplitude.
        float yOffset = Mathf.Sin (yShakeCounter) * yDistance * yStengthM * yForce * yForce;

        float xOffset = Noise.GetPerlin (rumbleShakeCounter) * perlinDistance * rumbleShakeCurrentIntensity;
        // Shifting the sample by 500 gives a y rumble that differs from the x rumble.
        float rumbleYOffset = Noise.GetPerlin (rumbleShakeCounter + 500f) * perlinDistance * rumbleShakeCurrentIntensity;
        _rect.anchoredPosition = _startOffset + new Vector2 (0, yOffset) + new Vector2(xOffset, rumbleYOffset);
    }
}
