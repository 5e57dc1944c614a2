/*
 * Plays the office level with the hero alone and checks its characters through the host's key and
 * wait commands. Each test reads back states, positions, velocities and health from the hero and
 * from enemies placed with EnemyAt, so the asserted ranges leave room for physics settling and
 * speed-up from rest. Every test ends by checking that PlayerLoop.exceptionCount is still zero, so
 * a script exception during play fails it even when the other asserts pass. Combo reads the
 * counter's private field by reflection, so it is correct on the same frame as the hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The characters (movement, attacks, health and death, enemy AI), played in the office scene with the example's
// own character prefabs and commands.
public class CharacterTests
{
    // The hits the combo counter has counted (its private count, shown as CurrentCombo from the next frame).
    static int Combo => (int)typeof(ComboCounter).GetField("_comboCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ComboCounter.Instance);

    /// <summary>
    /// After 2 s the hero must stand with its torso y in 0.55–0.7 and upright: up.y above 0.98
    /// allows a tilt of about 11.5°. It must then stay within 0.03 of that height and 0.1 of x = 0
    /// for another 2 s, so any drift while idle fails here.
    /// </summary>
    [Fact]
    public void HeroStandsRunsJumpsFallsAndLands()
    {
        Host host = Level(alone: true, wait: 0.1f);
        host.Do("wait 2");
        float standing = Hero.Position.y;
        Assert.InRange(standing, 0.55f, 0.7f);
        Assert.True(Hero.Movement.Torso.transform.up.y > 0.98f);
        Assert.Equal("Idle", State(Hero));
        host.Do("wait 2");
        Assert.InRange(Hero.Position.y - standing, -0.03f, 0.03f);
        Assert.InRange(Hero.Position.x, -0.1f, 0.1f);

        host.Do("hold Right");
        host.Do("wait 1");
        Assert.Equal("Run", State(Hero));
        // A speed of 4.5–5.5 once the run is under way, but only more than 3.5 of distance after
        // the full second, which leaves room for speeding up from rest.
        Assert.InRange(Hero.Movement.Torso.velocity.x, 4.5f, 5.5f);
        float ran = Hero.Position.x;
        Assert.True(ran > 3.5f, "ran to " + ran);
        host.Do("release Right");
        host.Do("wait 1");
        Assert.Equal("Idle", State(Hero));

        // The jump is timed from the press: rising and over 1 above standing at 0.3 s, falling at
        // 0.7 s, and idle back in the standing band at 2.2 s.
        host.Do("press Space");
        host.Do("wait 0.3");
        Assert.Equal("Jump Up", State(Hero));
        Assert.True(Hero.Position.y > standing + 1f, "jumped to " + Hero.Position.y);
        host.Do("wait 0.4");
        Assert.Equal("Fall", State(Hero));
        host.Do("wait 1.5");
        Assert.Equal("Idle", State(Hero));
        Assert.InRange(Hero.Position.y, 0.55f, 0.7f);

        // Below half health the hero runs at its injured speed.
        Hero.Health.SetCurrentHealth(4f);
        // With health set to 4, a second of running left must give a speed of -2.2 to -2.8, about
        // half the normal run, and 1.5–2.7 of distance. The values are negative because the hero
        // runs left.
        float from = Hero.Position.x;
        host.Do("hold Left");
        host.Do("wait 1");
        Assert.Equal("Run Injured", State(Hero));
        Assert.InRange(Hero.Movement.Torso.velocity.x, -2.8f, -2.2f);
        Assert.InRange(from - Hero.Position.x, 1.5f, 2.7f);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void ZPlaysTheNextMoveAndItsHitBoxesDealItsDamage()
    {
        Host host = Level(alone: true, wait: 0.1f);
        // The enemy is placed close enough for the first move's hit box to reach it.
        Unit enemy = EnemyAt(host, 1f);
        host.Do("wait 0.3");
        // The order of movesList decides which move each Z plays: the first press must be Punch
        // and the second Kick.
        Assert.Equal(new[] { "Punch", "Kick" }, UpgradeManager.Instance.movesList.Select(m => m.name));

        host.Do("press Z");
        // The state is checked in the same command as the press, so the move must start on that
        // frame.
        Assert.Equal("Punch", State(Hero));
        host.Do("wait 0.1");
        float punch = UpgradeManager.Instance.movesList[0].damageData.baseDamage;
        // Exact equality: the punch deals exactly its base damage, with no combo or perk
        // multiplier at this point.
        Assert.Equal(enemy.Health.maxHealth - punch, enemy.Health.CurrentHealth);
        Assert.Equal(1, Combo);
        Assert.Equal("Staggered", State(enemy));

        // The 0.5 s pause lets the punch end so that the next press starts the Kick. The kick must
        // kill the enemy, and MoveIndex has advanced once per move, to 2.
        host.Do("wait 0.5");
        host.Do("press Z");
        Assert.Equal("Kick", State(Hero));
        host.Do("wait 0.3");
        Assert.False(enemy.Health.IsAlive);
        Assert.Equal(2, Combo);
        Assert.Equal(2, Hero.Movement.MoveIndex);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void DamageHurtsAndDeathRemovesTheEnemyAndGivesXp()
    {
        Host host = Level(alone: true, wait: 0.1f);
        Unit enemy = EnemyAt(host, 1f);
        host.Do("wait 0.3");
        int xp = Experience.Instance.XPPoints;

        // A hard hit (more than half the health left) stuns.
        enemy.Health.TakeDamage(new Damage(Hero, 2f, DamageType.Melee));
        Assert.Equal(1f, enemy.Health.CurrentHealth);
        Assert.Equal("Stunned", State(enemy));
        Assert.True(enemy.Movement.IsStunned);

        host.Do("wait 1");
        // The last point of health goes, so the enemy dies. It leaves the floor's enemy list at
        // once, and its XPPoints are added to Experience on the same call.
        enemy.Health.TakeDamage(new Damage(Hero, 1f, DamageType.Melee));
        Assert.Equal("Death", State(enemy));
        Assert.DoesNotContain(enemy, UnitManager.Instance.GetAllEnemiesOnFloor(Hero, true));
        Assert.Equal(xp + enemy.Health.XPPoints, Experience.Instance.XPPoints);
        host.Do("wait 15");
        // Unity's == on a destroyed object is true even though the test still holds the reference,
        // so this checks that the corpse was destroyed within 15 s.
        Assert.True(enemy == null, "the corpse is still there");
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void EnemyNoticesTheHeroOnItsFloorComesAndHitsBack()
    {
        Host host = Level(alone: true, wait: 0.1f);
        // One enemy at 4 is on the hero's floor. The second is placed 4.1 higher, on the floor
        // above, and must not take the hero as its target.
        Unit enemy = EnemyAt(host, 4f);
        Unit upstairs = EnemyAt(host, 3f, 4.1f);
        host.Do("wait 1.5");
        Assert.Equal(Hero, enemy.AI.TargetUnit);
        Assert.Null(upstairs.AI.TargetUnit);
        // After 1.5 s the enemy must have moved at least 1 toward the hero.
        Assert.True(enemy.Position.x < 3f, "came to " + enemy.Position.x);

        float health = Hero.Health.CurrentHealth;
        host.Do("wait 2");
        Assert.True(Hero.Health.CurrentHealth < health, "the hero was not hit");
        // The enemy upstairs started at 3, so it may have moved less than 0.5 toward the hero's
        // side.
        Assert.True(upstairs.Position.x > 2.5f, "the enemy upstairs moved to " + upstairs.Position.x);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }
}
