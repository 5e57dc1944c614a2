/// <summary>
/// Something a character can collect, with its immediacy and pickup range.
/// </summary>
public interface ICollectible
{
    void Collect(CharacterMovement character);
    bool ImmediatelyCollect();
    float CollectRange();
}
