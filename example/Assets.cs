/*
 * Builds the game's data objects in code: the four office archetypes, their perks, sound banks and
 * blank sprites. Perks and sound banks go through Get, which keeps one instance per type and name
 * and rebuilds it after Unity has destroyed it, so every scene loaded later gets the same
 * instance. The archetype array is rebuilt the same way when its first entry turns out to be
 * destroyed. Archetype looks up each move and perk by name while it assembles an archetype.
 */
using System.Collections.Generic;
using UnityEngine;

// The data assets of the scenes (ScriptableObjects in the project folder), with plain values; placeholder art.
public static class Assets
{
    static OfficeArchitype[] _archetypes;
    static readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();

    public static OfficeArchitype[] Archetypes
    {
        get
        {
            // Unity's bool conversion of an Object is false for a destroyed instance. A destroyed
            // first entry therefore rebuilds the whole array, and only the first entry is checked.
            if (_archetypes == null || !_archetypes[0])
            {
                _archetypes = new[]
                {
                    Archetype("The Temp", "Does whatever it takes to get the job.", 0, 0, "", new[] { "Punch", "Kick" }, null, null),
                    Archetype("Jogger", "Fast on the feet, faster with the fists.", 5, 0, "", new[] { "Punch", "Dropkick", "Dodge" }, "Ninja Run", p => p.ninjaRun = true),
                    Archetype("Slob", "Not much for work, great at breaks.", 10, 0, "", new[] { "Slap", "Fart" }, "Body Odour", p => p.bodyOdour = true),
                    Archetype("Caffeine Addict", "Ten cups before nine.", 0, 1, "Defeat The Boss", new[] { "Punch", "Coffee Throw" }, "Caffeine High", p => p.caffeineHigh = true),
                };
                // Only The Temp starts unlocked; the others record promotion and boss levels
                // instead.
                _archetypes[0].unlocked = true;
            }
            return _archetypes;
        }
    }

    /// <summary>
    /// Promotions above zero mark the archetype a promotion unlock (Jogger: 5 → isPromotionUnlock
    /// true, promotionLevel 5). A non-null perk is fetched as the shared PassiveCards of that name,
    /// and effect sets its flag on that shared instance before it is added.
    /// </summary>
    static OfficeArchitype Archetype(string name, string description, int promotions, int bosses, string lockedDescription, string[] moves, string perk, System.Action<PassiveCards> effect)
    {
        OfficeArchitype archetype = ScriptableObject.CreateInstance<OfficeArchitype>();
        archetype.name = name;
        // Sprite(null) gives the icon an empty name, which look's image report skips.
        archetype.icon = Sprite(null);
        archetype.description = description;
        archetype.isPromotionUnlock = promotions > 0;
        archetype.promotionLevel = promotions;
        archetype.bossLevel = bosses;
        archetype.lockedDescription = lockedDescription;
        archetype.startingMoves = new List<CharacterMovementState>();
        foreach (string move in moves)
        {
            archetype.startingMoves.Add(Move(move));
        }
        // Common moves and passives start as empty lists rather than null.
        archetype.commonMoves = new List<CharacterMovementState>();
        archetype.startingPassives = new List<PassiveCards>();
        if (perk != null)
        {
            PassiveCards passive = Perk(perk);
            effect(passive);
            archetype.startingPassives.Add(passive);
        }
        return archetype;
    }

    public static CharacterMovementState Move(string name)
    {
        return Moves.Move(name);
    }

    public static PassiveCards Perk(string name)
    {
        // The perk's text is its own name, and its icon sprite carries the same name so that look
        // can report it.
        return Get(name, () =>
        {
            PassiveCards perk = ScriptableObject.CreateInstance<PassiveCards>();
            perk.passiveIcon = Sprite(name);
            perk.description = name;
            return perk;
        });
    }

    public static EffectSoundBank Sound(string name)
    {
        return Get(name, () => ScriptableObject.CreateInstance<EffectSoundBank>());
    }

    // Blank art; a named sprite is an icon that `look` reports.
    public static Sprite Sprite(string name)
    {
        Sprite sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        // An empty name rather than null is what look's image filter skips.
        sprite.name = name ?? "";
        return sprite;
    }

    // The one of each kind and name the scenes share, made again after a scene load destroyed it.
    internal static T Get<T>(string name, System.Func<T> make) where T : Object
    {
        // The key joins type and name, e.g. Perk("Ninja Run") → "PassiveCards/Ninja Run", so a
        // perk and a sound bank with the same name stay apart.
        string key = typeof(T).Name + "/" + name;
        if (!_made.TryGetValue(key, out Object made) || !made)
        {
            made = make();
            // The object is renamed to the requested name, overriding whatever make set.
            made.name = name;
            _made[key] = made;
        }
        return (T)made;
    }
}
