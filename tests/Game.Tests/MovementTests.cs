using System;
using UnityEngine;
using Xunit;
using static Play;

// The hero's movement beyond running and jumping: ladders, ledges, chairs, seated workers, and falling back to the
// highest elevator; played in the office scene (floors 4 units high, each floor's ladder at x = -4, a desk at x = 2).
public class MovementTests
{
    /// <summary>
    /// Stands the hero at x on the given floor, 0.65 above the floor's base: floor 3 puts it at y
    /// 12.65. The half-second wait lets it settle before the test acts.
    /// </summary>
    static void Put(Host host, float x, int floor)
    {
        Hero.Movement.CharacterPhysics.TeleportToPosition(Hero.Movement.Torso.rotation, new Vector3(x, floor * 4f + 0.65f, 0f), true);
        host.Do("wait 0.5");
    }

    [Fact]
    public void UpClimbsTheLadderRungByRungToTheNextFloorAndDownClimbsBack()
    {
        Host host = Level(alone: true, wait: 0.5f);
        Put(host, -4f, 0);
        Do(host, "hold Up", "wait 0.5");
        Assert.Equal("Climb Ladder", State(Hero));
        float climbing = Hero.Position.y;
        // Half a second of Up lifts the hero more than one unit up the ladder.
        Assert.True(climbing > 1f, "climbing at " + climbing);
        Do(host, "release Up", "wait 0.5");
        climbing = Hero.Position.y;
        Do(host, "wait 0.5");
        Assert.Equal("Climb Ladder", State(Hero));
        // Letting go of Up leaves the hero hanging on the ladder, moving less than 0.05 in half a
        // second.
        Assert.InRange(Hero.Position.y - climbing, -0.05f, 0.05f);
        // Up held at the top would go on up the next floor's ladder: let go on the last rung.
        host.Do("hold Up");
        // At most 300 steps of 0.016 s, about 4.8 s, until the centre of mass passes 4.4, just
        // above floor 1's base at 4.
        for (int i = 0; i < 300 && Hero.Movement.Torso.worldCenterOfMass.y < 4.4f; i++)
        {
            host.Do("wait 0.016");
        }
        Do(host, "release Up", "wait 1");
        Assert.Equal(1, Hero.Floor);
        Assert.Equal("Idle", State(Hero));
        // Floor 1 standing height: 4 plus about the 0.65 used by Put.
        Assert.InRange(Hero.Position.y, 4.3f, 4.8f);

        Do(host, "hold Down", "wait 0.3");
        Assert.Equal("Climb Ladder", State(Hero));
        // Same cap going down, until the centre of mass is below 1.
        for (int i = 0; i < 300 && Hero.Movement.Torso.worldCenterOfMass.y > 1f; i++)
        {
            host.Do("wait 0.016");
        }
        Do(host, "release Down", "wait 1");
        Assert.Equal(0, Hero.Floor);
        Assert.Equal("Idle", State(Hero));
        Assert.InRange(Hero.Position.y, 0.4f, 0.8f);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void JumpLetsGoOfTheLadder()
    {
        Host host = Level(alone: true, wait: 0.5f);
        Put(host, -4f, 0);
        Do(host, "hold Up", "wait 0.8", "release Up", "press Space", "wait 0.1");
        Assert.NotEqual("Climb Ladder", State(Hero));
        Do(host, "wait 1.5");
        Assert.Equal(0, Hero.Floor);
        Assert.InRange(Hero.Position.y, 0.4f, 0.8f);
    }

    // Floor 3's ladder is hidden (its floor info): no climbing there, and the hole above it is filled.
    [Fact]
    public void AHiddenLadderCannotBeClimbedAndItsHoleIsFilled()
    {
        Host host = Level(alone: true, wait: 0.5f);
        Put(host, -4f, 3);
        Do(host, "hold Up", "wait 1", "release Up", "wait 0.5");
        Assert.Equal(3, Hero.Floor);
        Assert.NotEqual("Climb Ladder", State(Hero));
        // Floor 4's base sits over floor 3's ladder; Down there stays on floor 4 because the hole
        // is filled.
        Put(host, -4f, 4);
        Do(host, "hold Down", "wait 1", "release Down", "wait 0.5");
        Assert.Equal(4, Hero.Floor);
    }

    [Fact]
    public void JumpingAtAnEnemyWhileHoldingTowardsItGrabsOverIt()
    {
        Host host = Level(alone: true, wait: 0.5f);
        // The enemy stands one unit right of the hero's start, close enough for the first jump to
        // grab.
        UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(1f, 0.1f, 0f), Quaternion.identity);
        Do(host, "wait 0.5", "hold Right", "press Space", "wait 0.05");
        Assert.Equal("Ledge Grapple", State(Hero));
        Assert.True(Hero.Movement.Torso.velocity.y > 5f);
    }

    [Fact]
    public void CSitsOnAFreeChairAndCAgainLeavesIt()
    {
        Host host = Level(alone: true, wait: 0.5f);
        Put(host, 2f, 0);
        float standing = Hero.Movement.Torso.position.y;
        Do(host, "press C", "wait 1.5");
        Assert.Equal("Sit On Chair", State(Hero));
        Assert.True(Hero.Movement.IsBusyWorking());
        // Sitting moves the body back to z above 1; getting up returns it to z 0 and to the
        // standing torso height, compared to one decimal.
        Assert.True(Hero.Movement.Torso.worldCenterOfMass.z > 1f, "sits at z " + Hero.Movement.Torso.worldCenterOfMass.z);
        Do(host, "press C", "wait 1.5");
        Assert.NotEqual("Sit On Chair", State(Hero));
        Assert.InRange(Hero.Movement.Torso.worldCenterOfMass.z, -0.05f, 0.05f);
        Assert.Equal(standing, Hero.Movement.Torso.position.y, 1);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // A worker starts seated at its desk's chair, so that chair cannot be taken; the hero coming near gets it up, and it
    // stands as the hero does and comes at it.
    [Fact]
    public void WorkersStartSeatedAtTheirDesksAndGetUpWhenTheHeroComes()
    {
        Host host = Level(wait: 0.5f);
        float standing = Hero.Movement.Torso.position.y;
        // The first worker on floor 0. Array.Find gives null if there is none, and the test then
        // fails on its first use.
        Unit worker = Array.Find(UnityEngine.Object.FindObjectsOfType<Unit>(), u => u.name.StartsWith("Worker") && u.Floor == 0);
        Assert.Equal("Seated At Desk", State(worker));
        Assert.True(worker.Movement.IsBusyWorking());
        Assert.False(worker.Movement.SittingOnChair.CanBeSatOn());
        Do(host, "hold Right", "wait 1", "release Right", "wait 2");
        Assert.False(worker.Movement.IsBusyWorking());
        Assert.NotEqual("Seated At Desk", State(worker));
        // The worker stands at the hero's standing torso height, compared to one decimal.
        Assert.Equal(standing, worker.Movement.Torso.position.y, 1);
        host.Do("wait 1");
        // A second later the worker has hit the hero.
        Assert.True(Hero.Health.CurrentHealth < Hero.Health.maxHealth);
    }

    // Killed in its chair, a worker lies down where it died: leaving the chair holds up only the living.
    [Fact]
    public void AWorkerKilledInItsChairLiesDownWhereItDied()
    {
        // Only 0.1 s is waited, so the kill lands while the worker still sits.
        Host host = Level(wait: 0.1f);
        Unit worker = Array.Find(UnityEngine.Object.FindObjectsOfType<Unit>(), u => u.name.StartsWith("Worker") && u.Floor == 0);
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "wait 3");
        Assert.Equal("Death", State(worker));
        // Lying on floor 0 near the desk at x = 2, not up at seat height.
        Assert.InRange(worker.Movement.Torso.position.y, 0.1f, 0.35f);
        Assert.InRange(worker.Movement.Torso.position.x, 1f, 3f);
    }

    [Fact]
    public void AFallBelowTheScreenPutsTheHeroBackAtTheHighestElevator()
    {
        Host host = Level(alone: true, wait: 0.5f);
        Do(host, "hold Right", "wait 1.5", "release Right", "wait 0.5", "hold C", "wait 0.5", "release C", "wait 2");
        Assert.Equal(1, Hero.Floor);
        // Taken before the fall, after the ride to floor 1.
        Elevator highest = Elevator.HighestElevator;
        // y -6 is below floor 0, off the bottom of the screen.
        Hero.Movement.CharacterPhysics.TeleportToPosition(Hero.Movement.Torso.rotation, new Vector3(0f, -6f, 0f), true);
        Do(host, "wait 2");
        Assert.Equal(1, Hero.Floor);
        Assert.InRange(Hero.Position.x, highest.transform.position.x - 1f, highest.transform.position.x + 1f);
        Assert.True(Hero.Movement.enabled);
    }
}
