/// <summary>
/// Kinds of damage, with None as the first, zero value.
/// </summary>
public enum DamageType
{
    None,
    Melee,
    Force,
    Bullet,
    Electric,
    Slap,
    Panic,
    OutOfBounds
}
