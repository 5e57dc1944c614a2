/// <summary>
/// Modes of the upgrade screen, with None as the zero default.
/// </summary>
public enum UpgradeScreenStates
{
    None,
    Normal,
    Purge,
    Swap
}
