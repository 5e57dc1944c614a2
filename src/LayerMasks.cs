/// <summary>
/// Masks with the bits for layers 0 and 8, tested as (1 &lt;&lt; layer) &amp; mask.
/// </summary>
public static class LayerMasks
{
    public const int Default = 1 << 0;
    public const int Ground = 1 << 8;
}
