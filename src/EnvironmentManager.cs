/// <summary>
/// Two layer-index constants; groundLayer matches the bit LayerMasks.Ground shifts by.
/// </summary>
public static class EnvironmentManager
{
    public const int groundLayer = 8;
    public const int platformLayer = 15;
}
