/*
 * Offsets the camera from its parent with two layered shakes: a decaying vertical sine bounce and
 * a Perlin-noise rumble. The Shake methods only set strength, duration and speed. LateUpdate
 * advances both counters with unscaled time, so shakes ignore the time scale, and SetShakeOffset
 * rebuilds the offset from the parent's position each frame. Overlapping requests keep the larger
 * strength and the longer remaining time instead of adding up.
 */
using UnityEngine;

public class CameraShake : SingletonBehaviour<CameraShake>
{
    [SerializeField] float yDistance = 0.5f;
    [SerializeField] float perlinDistance = 0.36f;
    [SerializeField] float defaultYShakeSpeed = 30f;
    [SerializeField] float defaultPerlinShakeSpeed = 22f;

    float yShakeDuration = 20;
    float yShakeTime;
    float yShakeSpeed = 30;
    float yStengthM;
    float yShakeCounter;

    float rumbleShakeDuration = 20;
    float rumbleShakeTime;
    float rumbleShakeSpeed = 30;
    float rumbleShakeCurrentIntensity;
    float rumbleStengthM;
    float rumbleShakeCounter;

    public void ShakeRumble(float duration, float strengthM, float speedM, Vector3 position){
        Vector3 cameraCenter = transform.position.WithZ(0);
        var distanceM = CalculateDistanceM(position, cameraCenter);
        ShakeRumble(duration, strengthM, speedM, distanceM);
    }

    public void ShakeRumble(float duration, float strengthM, float speedM, float distanceM = 1){
        if (distanceM > 0 && duration > 0)
        {
            strengthM *= distanceM;
            duration *= distanceM;

            if(duration < 0.06f)
                duration = 0.06f;

            // Old strength is dropped only when no rumble is running, so a weaker new request
            // cannot shrink an active one.
            if (rumbleShakeTime <= 0)
                rumbleStengthM = 0;
            rumbleShakeTime = Mathf.Max(rumbleShakeTime, duration);
            // Setting the duration to the remaining time makes the fade ratio in LateUpdate start
            // again at full intensity.
            rumbleShakeDuration = rumbleShakeTime;
            rumbleStengthM = Mathf.Max(rumbleStengthM, strengthM);
            rumbleShakeSpeed = defaultPerlinShakeSpeed * speedM;

            SetShakeOffset();
        }
    }

    /// <summary>
    /// A reversed shake will shakeswhat starts with going down
    /// </summary>
    public void ShakeY(float duration, float strengthM, float speedM = 1, bool reversed = false)
    {
        if (duration > 0)
        {
            if(duration < 0.3f)
                duration = 0.3f;

            if (yShakeTime <= 0)
            {
                // Starting the phase at PI makes the sine go negative first, so the camera dips
                // before it bounces up; a shake that is already running keeps its phase.
                yShakeCounter = reversed ? Mathf.PI : 0;
                yStengthM = 0;
            }
            yShakeTime = Mathf.Max(yShakeTime, duration);
            yShakeDuration = yShakeTime;
            yStengthM = Mathf.Max(yStengthM, strengthM);
            yShakeSpeed = defaultYShakeSpeed * speedM;
        }
    }

    public void ShakeY(Vector3 position, float duration, float strengthM)
    {
        float distanceM = CalculateDistanceM(position, transform.position.WithZ(0));

        if (distanceM > 0 && duration > 0)
        {
            strengthM *= distanceM;
            duration *= distanceM;

            if(duration < 0.3f)
                duration = 0.3f;

            if (yShakeTime <= 0)
            {
                yShakeCounter = 0;
                yStengthM = 0;
            }
            yShakeTime = Mathf.Max(yShakeTime, duration);
            yShakeDuration = yShakeTime;
            yStengthM = Mathf.Max(yStengthM, strengthM);
            yShakeSpeed = defaultYShakeSpeed;
        }
    }

    public float CalculateDistanceM(Vector3 position, Vector3 cameraCenter)
    {
        const float xAllowance = 13f;
        const float distAllowance = 14f;

        var diff = cameraCenter - position;
        diff.y *= 0.3f;
        var mag = diff.magnitude;
        // Full strength within 13 units, falling linearly to zero at 27, and vertical distance
        // counts only 0.3. For example, a point 20 units away horizontally gives 1 - 7/14 = 0.5.
        var r = 1 - Mathf.Clamp01((mag - xAllowance) / distAllowance);
        return r;
    }

    void Start()
    {
        rumbleShakeCounter = Random.value * 130;
    }

    void LateUpdate()
    {
        float deltaTime = Time.unscaledDeltaTime;
        yShakeCounter += deltaTime * yShakeSpeed;
        // Speed decays over the shake: with a duration of 1 the rate is 2, so in a 1/60 s frame
        // the speed is multiplied by about 0.967.
        yShakeSpeed *= 1 - deltaTime * Mathf.Clamp(2f / yShakeDuration, 0.2f, 2f);
        yShakeTime -= deltaTime;

        rumbleShakeCounter += deltaTime * rumbleShakeSpeed;
        rumbleShakeSpeed *= 1 - deltaTime * Mathf.Clamp(6f / rumbleShakeDuration, 0.2f, 4f);
        rumbleShakeTime -= deltaTime;
        
        float targetRumbleIntensity = Mathf.Clamp01(rumbleShakeTime / rumbleShakeDuration) * rumbleStengthM;
        // Intensity eases toward the linearly falling target instead of jumping, which smooths the
        // start and end of a rumble.
        rumbleShakeCurrentIntensity = Mathf.Lerp(rumbleShakeCurrentIntensity, targetRumbleIntensity, deltaTime * 15);

        SetShakeOffset();
    }

    void SetShakeOffset()
    {
        float yIntensity = Mathf.Clamp01(yShakeTime / yShakeDuration);
        // Squaring the remaining fraction makes the bounce fade quickly near its end.
        var yOffset = Mathf.Sin(yShakeCounter) * yDistance * yStengthM * yIntensity * yIntensity;

        var x = Noise.GetPerlin(rumbleShakeCounter);
        var y = Noise.GetPerlin(rumbleShakeCounter + 500);

        transform.position = transform.parent.position + (new Vector3(0, yOffset, 0) + new Vector3(x, y, 0) * perlinDistance * rumbleShakeCurrentIntensity);
    }
}
