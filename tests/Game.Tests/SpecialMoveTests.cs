/*
 * The tests start through Start, which gives a seed-3 office level holding only the hero and the
 * listed moves. Before each move, Enemies places fresh enemies; Z is pressed, and the tests check
 * the hero's movement state name, the enemies' positions, stun, health and faction, ammo, and the
 * time scale. Successive Z presses play the moves in list order, which the State(Hero) asserts
 * follow, and a move with no ammo is passed over. Each Enemies call removes every other unit, so a
 * check sees only the targets just placed, and the waits before each press let the previous move
 * finish. Six of the seven tests end by checking that PlayerLoop recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The special and weapon moves and the hit stutter: each played by the hero with Z from its move
// list in the office scene, the hero alone on its floor with the enemies a test places.
public class SpecialMoveTests
{
    // No waves, no workers: the spawner only answers the moves that call it.
    static Host Start(params string[] moves) => Level(seed: 3, moves: moves, waves: false, alone: true, wait: 0.5f);

    // The enemies of the last move go; new ones stand where the next move needs them, idle for 3 s.
    static Unit[] Enemies(Host host, params float[] xs)
    {
        // Every non-hero unit is destroyed, including leftovers from the last move and any
        // neutrals a move brought in.
        RemoveOthers();
        // EnemyAt advances one frame per enemy, so three enemies cost three frames; each stands at
        // y 0.1.
        Unit[] enemies = xs.Select(x => EnemyAt(host, x)).ToArray();
        foreach (Unit enemy in enemies)
        {
            enemy.AI.PauseInput(3f);
        }
        return enemies;
    }

    /// <summary>
    /// This is used only in failure messages; it gives text such as "Enemy x=4.50 y=0.10 Idle; ".
    /// </summary>
    static string Describe(Unit unit) => unit.Faction + " x=" + unit.Position.x.ToString("0.00") + " y=" + unit.Position.y.ToString("0.00") + " " + State(unit) + "; ";

    /// <summary>
    /// The index follows the order of the moves passed to Start.
    /// </summary>
    static Ammo Ammo(int move) => UpgradeManager.Instance.moveAmmo[move];

    [Fact]
    public void ShoutForcePushAndFartPushEnemiesAwayWithoutHurtingThem()
    {
        Host host = Start("Shout", "Force Push", "Fart");
        Assert.True(UpgradeManager.Instance.HasVocalAttack());
        // One enemy is in front at 1.5 and one behind at -1.2, to show that the shout reaches only
        // forward.
        Unit[] enemies = Enemies(host, 1.5f, -1.2f);
        host.Do("press Z");
        Assert.Equal("Shout", State(Hero));
        host.Do("wait 0.4");
        // In 0.4 s the enemy is pushed from 1.5 to past 2.2, and its health stays at its maximum.
        Assert.True(enemies[0].Position.x > 2.2f, "shouted at, went to " + enemies[0].Position.x);
        Assert.True(enemies[0].Movement.IsStunned);
        Assert.Equal(enemies[0].Health.maxHealth, enemies[0].Health.CurrentHealth);
        Assert.False(enemies[1].Movement.IsStunned, "the shout reached behind the hero");

        enemies = Enemies(host, 1.2f);
        // The 0.3 s wait lets the shout end so that this press plays Force Push.
        host.Do("wait 0.3");
        host.Do("press Z");
        Assert.Equal("Force Push", State(Hero));
        host.Do("wait 0.3");
        Assert.True(enemies[0].Position.x > 1.6f, "pushed to " + enemies[0].Position.x);
        Assert.True(enemies[0].Movement.IsStunned);

        // The fart pushes behind the hero.
        enemies = Enemies(host, -1f, 2f);
        host.Do("wait 0.3");
        host.Do("press Z");
        Assert.Equal("Fart", State(Hero));
        host.Do("wait 0.3");
        Assert.True(enemies[0].Movement.IsStunned);
        Assert.Equal(enemies[0].Health.maxHealth, enemies[0].Health.CurrentHealth);
        Assert.False(enemies[1].Movement.IsStunned, "the fart reached in front of the hero");
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void GunsFireBulletsThatHitUseAmmoReloadRefillsAndEmptyMovesAreSkipped()
    {
        Host host = Start("Pistol", "Machine Gun", "Reload", "Coffee Break");
        Unit enemy = Enemies(host, 2.5f)[0];
        // Each move starts with its maxAmmo, as Play.Level sets it, so Reload starts at 0.
        Assert.Equal(new[] { 6, 9, 0, 1 }, UpgradeManager.Instance.moveAmmo.Select(a => a.currentAmmo));

        host.Do("press Z");
        Assert.Equal("Pistol", State(Hero));
        host.Do("wait 0.1");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Projectile>());
        host.Do("wait 0.2");
        // One bullet took exactly 1 health, and the pistol went from 6 to 5 rounds.
        Assert.Equal(enemy.Health.maxHealth - 1f, enemy.Health.CurrentHealth);
        Assert.Equal(5, Ammo(0).currentAmmo);

        // Three shots, one round each.
        host.Do("press Z");
        Assert.Equal("Machine Gun", State(Hero));
        host.Do("wait 0.6");
        // The three shots take the machine gun from 9 to 6 rounds, and the enemy is dead.
        Assert.Equal(6, Ammo(1).currentAmmo);
        Assert.False(enemy.Health.IsAlive);

        // A reload gives one round back to two other moves.
        host.Do("press Z");
        Assert.Equal("Reload", State(Hero));
        host.Do("wait 0.6");
        // The pistol goes from 5 to 6 and the machine gun from 6 to 7.
        Assert.Equal(new[] { 6, 7 }, new[] { Ammo(0).currentAmmo, Ammo(1).currentAmmo });

        // A coffee break doubles the XP of the next kills; its one use is gone after.
        host.Do("press Z");
        Assert.Equal("Coffee Break", State(Hero));
        host.Do("wait 0.7");
        Assert.True(Experience.Instance.HasDoubleXPModifier);
        Assert.Equal(0, Ammo(3).currentAmmo);

        // With no rounds left the pistol is passed over for the next move; so is the empty coffee break.
        Ammo(0).currentAmmo = 0;
        host.Do("press Z");
        Assert.Equal("Machine Gun", State(Hero));
        host.Do("wait 0.6");
        host.Do("press Z");
        Assert.Equal("Reload", State(Hero));
        host.Do("wait 0.6");
        host.Do("press Z");
        // Only "not Coffee Break" is checked, since what the press after Reload plays depends on
        // what Reload refilled.
        Assert.NotEqual("Coffee Break", State(Hero));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void TeleportJumpsAheadKnockingEnemiesAndDodgeRollsThroughUnhurt()
    {
        Host host = Start("Teleport", "Dodge");
        // The enemy at 3.8 stands near the landing range of 2.7 to 3.3, and the one at 1.2 lies on
        // the path the hero jumps over.
        Unit[] enemies = Enemies(host, 3.8f, 1.2f);
        host.Do("press Z");
        Assert.Equal("Teleport", State(Hero));
        host.Do("wait 0.35");
        Assert.InRange(Hero.Position.x, 2.7f, 3.3f);
        Assert.True(enemies[0].Movement.IsStunned, "the enemy where the hero lands is not knocked away");
        Assert.False(enemies[1].Movement.IsStunned, "the enemy passed over was knocked");

        enemies = Enemies(host, 4.5f);
        host.Do("wait 0.6");
        host.Do("press Z");
        Assert.Equal("Dodge", State(Hero));
        host.Do("wait 0.1");
        // The roll slows time to exactly 0.66.
        Assert.Equal(0.66f, Time.timeScale);
        host.Do("wait 0.45");
        Assert.True(Hero.Position.x > enemies[0].Position.x, "the hero rolled to " + Describe(Hero) + Describe(enemies[0]));
        float health = Hero.Health.CurrentHealth;
        // A melee hit of 2 taken mid-roll leaves the hero's health unchanged.
        Hero.Health.TakeDamage(new Damage(enemies[0], 2f, DamageType.Melee));
        Assert.Equal(health, Hero.Health.CurrentHealth);
        host.Do("wait 0.5");
        Assert.NotEqual("Dodge", State(Hero));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // A landing point in the outer wall is moved back inside, not through it.
    [Fact]
    public void TeleportingTowardTheOuterWallLandsInside()
    {
        Host host = Start("Teleport");
        // The hero is put directly at x 6.8, then walks right to face the wall before teleporting.
        // The hero must land between 6.8 and 9.8 and still be on floor 0.
        Hero.Movement.CharacterPhysics.TeleportToPosition(Hero.Movement.Torso.rotation, new Vector3(6.8f, 0.65f, 0f), true);
        Do(host, "hold Right", "wait 0.2", "release Right", "wait 0.3", "press Z", "wait 1");
        Assert.InRange(Hero.Position.x, 6.8f, 9.8f);
        Assert.Equal(0, Hero.Floor);
    }

    [Fact]
    public void MailBombExplodesAndEarthquakeLevitateAndBlackHoleThrowEnemiesAbout()
    {
        Host host = Start("Mail Bomb", "Earthquake", "Levitate", "Black Hole");
        Unit[] enemies = Enemies(host, 2f, 2.6f);
        host.Do("press Z");
        Assert.Equal("Mail Bomb", State(Hero));
        // The press itself spends one use, leaving 1.
        Assert.Equal(1, Ammo(0).currentAmmo);
        host.Do("wait 0.6");
        Assert.False(enemies[0].Health.IsAlive, "the bomb's enemy has " + enemies[0].Health.CurrentHealth);
        Assert.True(enemies[1].Movement.IsStunned, "the blast did not reach the enemy beside");
        Assert.True(enemies[1].Health.CurrentHealth < enemies[1].Health.maxHealth, "the blast did not hurt the enemy beside");

        // The slam's landing shakes the floor around the hero.
        enemies = Enemies(host, 1.5f, -2f);
        host.Do("wait 0.2");
        host.Do("press Z");
        Assert.Equal("Earthquake", State(Hero));
        host.Do("wait 0.2");
        Assert.NotEmpty(Hero.GetComponentsInChildren<EarthquakeCollisionTriggerer>());
        // This polls for up to 90 frames until the earthquake's trigger children are gone, then
        // runs one more frame before checking the stun on both sides.
        for (int i = 0; i < 90 && Hero.GetComponentsInChildren<EarthquakeCollisionTriggerer>().Length > 0; i++)
        {
            host.Do("");
        }
        host.Do("");
        Assert.True(enemies.All(e => e.Movement.IsStunned), "the earthquake missed an enemy: " + string.Join(" | ", enemies.Select(Describe)) + Describe(Hero));

        enemies = Enemies(host, 1.5f, -1.5f);
        host.Do("wait 0.2");
        host.Do("press Z");
        Assert.Equal("Levitate", State(Hero));
        host.Do("wait 0.8");
        // Both enemies must be above y 2 after 0.8 s and back below 1 after 3 s more.
        Assert.True(enemies.All(e => e.Position.y > 2f), "not lifted: " + string.Join(", ", enemies.Select(e => e.Position.y)));
        host.Do("wait 3");
        Assert.True(enemies.All(e => e.Position.y < 1f), "still up: " + string.Join(", ", enemies.Select(e => e.Position.y)));

        // The black hole pulls enemies in from either side.
        enemies = Enemies(host, 2.5f, -2.5f);
        host.Do("wait 0.2");
        host.Do("press Z");
        Assert.Equal("Black Hole", State(Hero));
        host.Do("wait 0.6");
        // Enemies placed 2.5 away on each side must be within 1.6 of x 0 after 0.6 s, and the
        // suction object must be gone 2 s later.
        Assert.True(enemies.All(e => Mathf.Abs(e.Position.x) < 1.6f), "not pulled in: " + string.Join(", ", enemies.Select(e => e.Position.x)));
        host.Do("wait 2");
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlackHoleSuction>());
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void GossipYawnMindBlastAndMobJusticeTurnAndStopEnemies()
    {
        Host host = Start("Gossip", "Yawn", "Mind Blast", "Mob Justice");
        Unit[] enemies = Enemies(host, 1.5f, 2.5f, 3.5f);
        host.Do("press Z");
        Assert.Equal("Gossip", State(Hero));
        host.Do("wait 0.3");
        // Exactly one enemy turns neutral, and every other enemy must target it.
        Unit victim = Assert.Single(enemies, e => e.Faction == FactionType.Neutral);
        Assert.All(enemies.Where(e => e != victim), e => Assert.Equal(victim, e.AI.TargetUnit));

        enemies = Enemies(host, 1.5f, -2.5f, 6f);
        host.Do("wait 0.3");
        host.Do("press Z");
        Assert.Equal("Yawn", State(Hero));
        host.Do("wait 0.4");
        // Enemies at 1.5 and -2.5 fall asleep but the one at 6 does not; 3.5 s later the first is
        // no longer stunned.
        Assert.Equal(new[] { "Sleeping", "Sleeping" }, enemies.Take(2).Select(State));
        Assert.NotEqual("Sleeping", State(enemies[2]));
        host.Do("wait 3.5");
        Assert.False(enemies[0].Movement.IsStunned, "still asleep");

        enemies = Enemies(host, 3f, -4f);
        host.Do("press Z");
        Assert.Equal("Mind Blast", State(Hero));
        host.Do("wait 0.3");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MindAttackRing>());
        host.Do("wait 0.9");
        // Both enemies, at 3 and -4, have a headache 1.2 s after the press.
        Assert.Equal(new[] { "Headache", "Headache" }, enemies.Select(State));

        // Mob justice turns one on the floor, sends it fleeing and brings a neutral wave out of the elevator.
        enemies = Enemies(host, 1.5f, 2.5f, 3.5f);
        host.Do("wait 0.3");
        // The units are counted after the placement frames, so any rise after Mob Justice comes
        // from the wave.
        int units = UnityEngine.Object.FindObjectsOfType<Unit>().Length;
        host.Do("press Z");
        Assert.Equal("Mob Justice", State(Hero));
        host.Do("wait 0.3");
        victim = Assert.Single(enemies, e => e.Faction == FactionType.Neutral);
        Assert.All(enemies.Where(e => e != victim), e => Assert.Equal(victim, e.AI.TargetUnit));
        host.Do("wait 2");
        Assert.True(UnityEngine.Object.FindObjectsOfType<Unit>().Length > units, "no wave came");
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // A hit that causes stutter stops time for a few frames, then gives back the time scale it stopped (here a slow one).
    [Fact]
    public void HitStutterStopsTimeBrieflyThenRestoresTheScaleBeforeIt()
    {
        Host host = Start("Punch");
        Unit enemy = Enemies(host, 1f)[0];
        // The scale is slowed to 0.5 first, so that the restore at 577 can be told apart from a
        // plain reset to 1.
        TimeManager.Instance.SnapTimeScaleTo(0.5f);
        host.Do("press Z");
        // This polls for up to 30 frames until the punch lands; time stands at 0 right after the
        // hit and is back at 0.5 within 0.1 s.
        for (int i = 0; i < 30 && enemy.Health.CurrentHealth == enemy.Health.maxHealth; i++)
        {
            host.Do("");
        }
        Assert.True(enemy.Health.CurrentHealth < enemy.Health.maxHealth, "the punch missed");
        Assert.Equal(0f, Time.timeScale);
        host.Do("wait 0.1");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }
}
