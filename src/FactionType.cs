/// <summary>
/// The side a character belongs to, with None as the zero default.
/// </summary>
public enum FactionType
{
    None,
    Hero,
    Enemy,
    Neutral,
    Unspecified,
    Enmu
}
