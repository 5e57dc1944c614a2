/// <summary>
/// The body part a damage comes from: arm or leg.
/// </summary>
public enum DamageSourceType
{
    Arm,
    Leg
}
