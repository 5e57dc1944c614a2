/// <summary>
/// A prop that takes a Damage through TakeDamage.
/// </summary>
public interface IDamageableProp
{
    void TakeDamage(Damage damage);
}
