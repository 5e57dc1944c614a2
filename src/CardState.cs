/// <summary>
/// Which of two kinds a card state is: upgrade or passive card.
/// </summary>
public enum CardState
{
    Upgrade,
    PassiveCard
}
