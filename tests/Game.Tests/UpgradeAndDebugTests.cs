using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The upgrade screen's cards, the debug keys kept in builds and the enemies' panic and faction switch, in the
// example's Office scene.
public class UpgradeAndDebugTests
{
    // A new run with these moves, no waves, promoted `level` times (the level starts each run at promotion 0).
    static Host Start(int level, params string[] moves)
    {
        // Max XP is set before the scene loads so the scene reads 100.
        Host host = Level(change: state => state.maxXPPoints = 100, moves: moves, waves: false);
        Skip(host, level);
        return host;
    }

    // Ctrl+L: the debug promotion (closes an open screen first, so it also skips one).
    static string Promote(Host host)
    {
        // Control is released before the wait, and the 0.6 s wait lets the screen open before the
        // look.
        Do(host, "hold LeftControl", "press L", "release LeftControl", "wait 0.6");
        return host.Do("look");
    }

    static void Skip(Host host, int promotions)
    {
        for (int i = 0; i < promotions; i++)
        {
            Promote(host);
        }
    }

    static string[] MoveNames() => UpgradeManager.Instance.movesList.Select(m => m.moveName).ToArray();

    static string[] Bar() => UpgradeManager.Instance.moveUIList.Select(m => m.moveImage.sprite.name).ToArray();

    static string[] Dealt() => UpgradeManager.Instance.currentUpgradesList.Select(c => c.cardName.text).ToArray();

    static string[] DealtPerks() => PassiveManager.Instance.activePassiveList.Select(c => c.GetComponent<PassiveUI>().passiveCardstats.name).ToArray();

    // From the fifth promotion, each odd one (not a perk one) deals the next special card first: full health when the
    // hero is below half health, then fast track, then remove a move with swap and extra rerolls.
    [Fact]
    public void EachOddPromotionDealsTheNextSpecialCardAndEachDoesWhatItSays()
    {
        // Six presses take health from 10 to 4, below half, so full health is the card dealt
        // first.
        Host host = Start(5, "Punch", "Kick", "Slap");
        for (int i = 0; i < 6; i++)
        {
            host.Do("press KeypadMinus");
        }
        Assert.Equal(4f, Hero.Health.CurrentHealth);

        string look = Promote(host);
        Assert.Contains("selected: Canvas/UpgradeScreen/Cards/FullHealthCard(Clone)", look);
        Assert.Contains("text Canvas/UpgradeScreen/DescriptionBox/Description: 100% HEALTH", look);
        Do(host, "submit", "wait 1");
        Assert.Equal(10f, Hero.Health.CurrentHealth);
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);
        // 5 skipped promotions plus this one make 6.
        Assert.Equal(6, PlayerPrefs.GetInt("promoLevel"));

        // Three skips bring the count to 9, so the next promotion is the 10th.
        Skip(host, 3);
        Assert.Contains("selected: Canvas/UpgradeScreen/Cards/FastTrackCard(Clone)", Promote(host));
        Do(host, "submit", "wait 1", "press K");
        Assert.Equal(40, Experience.Instance.XPPoints);

        Skip(host, 3);
        Promote(host);
        Assert.Equal(new[] { "REMOVE MOVE", "SWAP MOVE", "EXTRA REROLLS" }, Dealt());
        // MoveCard indexes start at 1: #1 and #3 swap the first and last moves.
        Do(host, "select SwapMovesCard(Clone)", "submit", "wait 0.6");
        Assert.Contains("CHOOSE TWO MOVES TO SWAP", host.Do("look"));
        Do(host, "select MoveCard(Clone)#1", "submit", "select MoveCard(Clone)#3", "submit", "wait 1");
        Assert.Equal(new[] { "Slap", "Kick", "Punch" }, MoveNames());
        Assert.Equal(new[] { "Slap", "Kick", "Punch" }, Bar());
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);
        // 5 + 1 + 3 + 1 + 3 + 1 = 14 promotions.
        Assert.Equal(14, PlayerPrefs.GetInt("promoLevel"));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // Extra rerolls add three; a reroll deals three other cards and spends one; remove a move shrinks the move bar.
    [Fact]
    public void ExtraRerollsARerollAndRemovingAMove()
    {
        Host host = Start(9, "Punch", "Kick", "Slap"); // the fifth dealt fast track
        Assert.Contains("Cards/ReRollCard(Clone)/Count: 3", Promote(host));
        Do(host, "select ExtraRerollsCard(Clone)", "submit", "wait 1");
        // Extra rerolls add three to the three the run has: 3 + 3 = 6.
        Assert.Equal(6, UpgradeManager.Instance.numberOfReRolls);
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);

        Skip(host, 3);
        Assert.Contains("Cards/ReRollCard(Clone)/Count: 6", Promote(host));
        string[] dealt = Dealt();
        Assert.Equal("FAST TRACK", dealt[0]);
        Do(host, "select ReRollCard(Clone)", "submit", "wait 0.6");
        // One reroll is spent: 6 - 1 = 5.
        Assert.Equal(5, UpgradeManager.Instance.numberOfReRolls);
        Assert.Contains("Cards/ReRollCard(Clone)/Count: 5", host.Do("look"));
        Assert.Equal(3, Dealt().Length);
        // None of the new cards may repeat the three dealt before.
        Assert.Empty(Dealt().Intersect(dealt));

        Skip(host, 3);
        Assert.Contains("selected: Canvas/UpgradeScreen/Cards/RemoveMoveCard(Clone)", Promote(host));
        Do(host, "submit", "wait 0.6");
        Assert.Contains("CHOOSE A MOVE TO REMOVE", host.Do("look"));
        // Card #2 is Kick, the middle move.
        Do(host, "select MoveCard(Clone)#2", "submit", "wait 1");
        Assert.Equal(new[] { "Punch", "Slap" }, MoveNames());
        Assert.Equal(new[] { "Punch", "Slap" }, Bar());
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // A max-health perk raises the health by the rise of the max, once: Thick Skin at 6/10 gives 11/15.
    [Fact]
    public void AMaxHealthPerkHealsByItsRiseOnly()
    {
        Host host = Start(3);
        // With only Thick Skin left in the pool, the perk screen must deal it.
        PassiveManager.Instance.passiveList.RemoveAll(p => p.name != "Thick Skin");
        // Four presses take health from 10 to 6.
        Do(host, "press KeypadMinus", "press KeypadMinus", "press KeypadMinus", "press KeypadMinus");
        Assert.Contains("+5 MAX HEALTH", Promote(host));
        Do(host, "submit", "wait 1");
        Assert.Equal((11f, 15f), (Hero.Health.CurrentHealth, Hero.Health.maxHealth));
    }

    // F2-F4 and F6 slow time and toggle back, F12 unlocks every archetype, Ctrl+L with the screen open skips to the next
    // promotion; in the boss level Tab makes the enemies (the boss) say "YOU'RE FIRED!".
    [Fact]
    public void DebugKeysSlowTimeUnlockAllPromoteAndMakeEnemiesTalk()
    {
        Host host = Level();
        foreach ((string key, float scale) in new[] { ("F2", 0.5f), ("F3", 0.8f), ("F4", 0.9f) })
        {
            host.Do("press " + key);
            // Precision 3 compares the two scales to three decimals.
            Assert.Equal(scale, Time.timeScale, 3);
            host.Do("press " + key);
            Assert.Equal(1f, Time.timeScale);
        }
        Do(host, "press F6", "wait 1");
        Assert.True(Time.timeScale < 0.5f, "F6 left time at " + Time.timeScale);
        host.Do("press F6");
        Assert.Equal(1f, Time.timeScale);

        // Fresh prefs leave every unlock at 0. F12 sets indexes 1 up to the last one; archetype 0
        // has no key.
        Assert.Equal(0, PlayerPrefs.GetInt("Unlock 1"));
        host.Do("press F12");
        Assert.All(Enumerable.Range(1, Assets.Archetypes.Length - 1), i => Assert.Equal(1, PlayerPrefs.GetInt("Unlock " + i)));
        Assert.All(UnlockManager.Instance.unlocked, u => Assert.Equal(1, u));

        // The first Ctrl+L opens the screen. The second skips it and opens the next, reaching
        // level 2 with the screen open again.
        Promote(host);
        Assert.True(PauseMenuContoller.Instance.isMenuOpen);
        Promote(host);
        Assert.Equal(2, PlayerPromotion.Instance.promotionLevel);
        Assert.True(PauseMenuContoller.Instance.isMenuOpen);

        host = new Host("Boss");
        host.Do("wait 0.5");
        Assert.DoesNotContain("YOU'RE FIRED!", host.Do("look"));
        host.Do("press Tab");
        string look = host.Do("look");
        Assert.Contains("text Boss/SpeechBubble/Text: YOU'RE FIRED!", look);
        Assert.DoesNotContain("text Secretary/SpeechBubble/Text: YOU'RE FIRED!", look);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // The enemies on the floor go, these stand at xs.
    static Unit[] Enemies(Host host, params float[] xs)
    {
        RemoveOthers();
        // Unlike SpecialMoveTests, these enemies are not paused.
        Unit[] enemies = xs.Select(x => UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(x, 0.1f, 0f),
            Quaternion.identity).GetComponent<Unit>()).ToArray();
        host.Do("");
        return enemies;
    }

    // The dealt move card of that name is picked, rerolling until it is dealt.
    static void Pick(Host host, string card)
    {
        // At most three rerolls are spent; the card must be dealt by then. The index passed is
        // 1-based.
        for (int i = 0; i < 3 && !Dealt().Contains(card); i++)
        {
            Do(host, "select ReRollCard(Clone)", "submit", "wait 0.6");
        }
        Assert.Contains(card, Dealt());
        Do(host, "select UpgradeCard(Clone)#" + (System.Array.IndexOf(Dealt(), card) + 1), "submit", "wait 1");
    }

    // Each dealt move card shows what its move does in the description box.
    [Fact]
    public void EveryDealtMoveCardShowsADescription()
    {
        Host host = Start(0, "Punch");
        Promote(host);
        for (int reroll = 0; reroll < 3; reroll++)
        {
            for (int card = 1; card <= 3; card++)
            {
                string look = host.Do("select UpgradeCard(Clone)#" + card) + host.Do("look");
                // "." needs at least one character after the label, so an empty description fails.
                Assert.Matches("DescriptionBox/Description: .", look);
            }
            Do(host, "select ReRollCard(Clone)", "submit", "wait 0.6");
        }
    }

    // The archetype's common moves join the options once each: with the Punch always unlocked and the Temp's own Punch
    // and Kick, a common Headbutt (and the Punch again) make three options, all dealt.
    [Fact]
    public void TheArchetypesCommonMovesAreDealtOnce()
    {
        Host host = Level(change: state =>
        {
            // The change goes on a copy, so the archetype asset the other tests load keeps its own
            // commonMoves.
            state.architype = Object.Instantiate(state.architype, null);
            state.architype.commonMoves = new System.Collections.Generic.List<CharacterMovementState> { Moves.Move("Headbutt"), Moves.Move("Punch") };
        }, moves: new[] { "Punch" }, waves: false);
        UnlockManager.Instance._alwaysUnlockedMoves = new[] { Moves.Move("Punch") };
        Promote(host);
        // The Punch listed twice is dealt once. Sorting ignores the order of the deal.
        Assert.Equal(new[] { "HEADBUTT", "KICK", "PUNCH" }, Dealt().OrderBy(c => c));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // Thunder clap and black hole are dealt on the upgrade screen, the pistol mutates into the machine gun, and each does
    // its work on the enemies: the gun fires 3 shots, the clap knocks down those around, the black hole pulls them in.
    [Fact]
    public void SpecialMovesArePickedOrMutatedIntoAndWorkOnEnemies()
    {
        Host host = Start(0, "Punch", "Pistol");
        Promote(host);
        Pick(host, "THUNDER CLAP");
        Promote(host);
        Pick(host, "BLACK HOLE");
        // The pistol is MoveCard #2 on the mutation screen.
        Assert.Contains("MUTATION!", Promote(host));
        Do(host, "select MoveCard(Clone)#2", "wait 0.6");
        Assert.Contains("text Canvas/MutateScreen/MutationName: Machine Gun", host.Do("look"));
        Do(host, "submit", "wait 1");
        Assert.Equal(new[] { "Punch", "Machine Gun", "Thunder Clap", "Black Hole" }, MoveNames());
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);

        // The punch goes by with no one near; three shots kill an enemy of 3 health.
        Enemies(host);
        Do(host, "press Z", "wait 0.5");
        Unit[] enemies = Enemies(host, 2.5f);
        host.Do("press Z");
        Assert.Equal("Machine Gun", State(Hero));
        host.Do("wait 0.6");
        Assert.False(enemies[0].Health.IsAlive);
        Assert.Equal(3, UpgradeManager.Instance.moveAmmo[1].currentAmmo);

        enemies = Enemies(host, 1.5f, -1.5f);
        host.Do("press Z");
        Assert.Equal("Thunder Clap", State(Hero));
        host.Do("wait 0.4");
        Assert.All(enemies, e => Assert.True(e.Movement.IsStunned));

        enemies = Enemies(host, 2.5f, -2.5f);
        Do(host, "wait 0.3", "press Z");
        Assert.Equal("Black Hole", State(Hero));
        host.Do("wait 0.6");
        Assert.All(enemies, e => Assert.InRange(e.Position.x, -1.6f, 1.6f));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // The dealt perk of that name is chosen.
    static void Choose(Host host, string perk)
    {
        string[] dealt = DealtPerks();
        // On failure, the message lists the perks that were dealt.
        Assert.True(dealt.Contains(perk), string.Join(", ", dealt));
        Do(host, "select PerkCard(Clone)#" + (System.Array.IndexOf(dealt, perk) + 1), "submit", "wait 1");
    }

    // With every perk but two already taken, the perk screen deals those two.
    [Fact]
    public void WithTwoPerksLeftThePerkScreenDealsThoseTwo()
    {
        Host host = Start(3, "Punch");
        // Every perk after the first two of the pool is marked taken, so only those two can be
        // dealt.
        PassiveManager.Instance.activePassiveUpgrades.AddRange(PassiveManager.Instance.passiveList.Skip(2));
        Promote(host);
        Assert.Equal(new[] { "Team Player", "Thick Skin" }, DealtPerks().OrderBy(p => p));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // Perks chosen on the perk screens act: Loud Mouth makes a shout reach further than its 3, Well Rounded gives +1 max
    // health a move, Retail Therapy heals 6 a reroll.
    [Fact]
    public void ChosenPerksLengthenTheShoutAddHealthPerMoveAndHealOnRerolls()
    {
        // From 3 promotions, the perk screens fall on the 4th, 8th and 12th here: each Promote
        // after a Skip of 3.
        Host host = Start(3, "Punch", "Shout", "Pistol");
        Promote(host);
        Choose(host, "Loud Mouth");
        Skip(host, 3);
        Promote(host);
        Choose(host, "Well Rounded");
        // Well Rounded adds 1 per move: 10 + 3 = 13.
        Assert.Contains("text Canvas/HUD/Health/Max: 13", host.Do("look"));
        Skip(host, 3);
        Promote(host);
        Choose(host, "Retail Therapy");

        Enemies(host);
        Do(host, "press Z", "wait 0.5");
        // An enemy at 4.3 stands beyond the shout's usual reach of 3.
        Unit enemy = Enemies(host, 4.3f)[0];
        enemy.AI.PauseInput(3f);
        Do(host, "press Z", "wait 0.4");
        Assert.Equal("Shout", State(Hero));
        Assert.True(enemy.Movement.IsStunned, "the shout did not reach x 4.3");

        // Seven presses take health from 13 to 6. A reroll with Retail Therapy must bring it to
        // 12.
        for (int i = 0; i < 7; i++)
        {
            host.Do("press KeypadMinus");
        }
        Skip(host, 1);
        Promote(host);
        Do(host, "select ReRollCard(Clone)", "submit", "wait 0.6");
        Assert.Equal(12f, Hero.Health.CurrentHealth);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    // With the drunken master perk a broken combo of more than 4 makes the enemies on the floor panic; mob justice's
    // victim is neutral for its 5 s and an enemy again after them.
    [Fact]
    public void ABrokenComboMakesEnemiesPanicAndAnEnemyTurnedByMobJusticeTurnsBack()
    {
        Host host = Start(0, "Punch", "Mob Justice");
        PassiveCards drunk = Assets.Perk("Drunken Master");
        drunk.drunkenMaster = true;
        PassiveManager.Instance.activePassiveUpgrades.Add(drunk);
        Unit[] enemies = Enemies(host, -4f, 4f);
        // Five presses give a combo of 5, above 4. The punch at enemies 4 away reaches no one, so
        // the combo breaks.
        Do(host, "press KeypadPlus", "press KeypadPlus", "press KeypadPlus", "press KeypadPlus", "press KeypadPlus");
        host.Do("press Z");
        // The combo gets up to 60 × 0.05 s = 3 s to fall to 0.
        for (int i = 0; i < 60 && !host.Do("look").Contains("text Canvas/HUD/Combo: 0"); i++)
        {
            host.Do("wait 0.05");
        }
        Assert.Contains("text Canvas/HUD/Combo: 0", host.Do("look"));
        Assert.All(enemies, e => Assert.Equal("Idle Stunned", e.Movement.CurrentMovementState.name));

        enemies = Enemies(host, -1.5f, 1.5f, 2.5f);
        Do(host, "wait 1", "press Z");
        Assert.Equal("Mob Justice", Hero.Movement.CurrentMovementState.name);
        host.Do("wait 0.3");
        Unit victim = Assert.Single(enemies, e => e.Faction == FactionType.Neutral);
        // The victim must still be neutral about 4.3 s after the move and an enemy again by about
        // 5.3 s.
        host.Do("wait 4");
        Assert.Equal(FactionType.Neutral, victim.Faction);
        host.Do("wait 1");
        Assert.Equal(FactionType.Enemy, victim.Faction);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }
}
