/*
 * Drives whole matches through the Run host. Each test starts a fresh host at the menu or inside a
 * round, feeds it text commands (click, wait, enter, hit, press, show, sounds), then checks the
 * printed output and the live scene objects. LoseRound and PlayMatch chain lava falls with waits
 * long enough for the next round to load. The assertions therefore depend on the timing between
 * steps as much as on the steps themselves.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Run;

public class MatchTests
{

    [Fact]
    public void OnePlayerRoundCountsDownTauntsAndTheComputerHeadsForPlayerOne()
    {
        Run run = Run.AtMenu();
        Color ground = Obj("Level0Ground").GetComponent<SpriteRenderer>().color;
        // The countdown text is checked 0.4 s after the start click. The ground colour read before
        // the click is the baseline for the hue check below.
        string ready = run.Cmd("click GameMaster.StartGameP1\nwait 0.4\nshow");
        Assert.Contains("text ReadyText: ROUND ONE!", ready);
        // HueRandomizer: a new hue for the level, same saturation, brightness and alpha.
        Color now = Obj("Level0Ground").GetComponent<SpriteRenderer>().color;
        float h0, s0, v0, h1, s1, v1;
        // Comparing in HSV separates the hue from the other channels. With precision 2 the values
        // are compared to two decimals, so only a hue change that shows at that precision counts.
        Color.RGBToHSV(ground, out h0, out s0, out v0);
        Color.RGBToHSV(now, out h1, out s1, out v1);
        Assert.NotEqual(h0, h1, 2);
        Assert.Equal(s0, s1, 2);
        Assert.Equal(v0, v1, 2);
        Assert.Equal(ground.a, now.a);

        // 0.4 + 0.8 = 1.2 s after the click the fight text is up, and both sound indices must have
        // been logged by then.
        string fight = run.Cmd("wait 0.8\nshow\nsounds");
        Assert.Contains("text FightText: FIGHT!", fight);
        Assert.Contains("sound AudioController 22", fight);
        Assert.Contains("sound AudioController 27", fight);
        // The two taunts sit outside the fighters: BonusText0 left of player one and BonusText1
        // right of player two. Their texts must differ.
        Assert.True(Pos("BonusText0").x < Pos("P1Torso").x && Pos("BonusText1").x > Pos("P2Torso").x);
        Assert.NotEqual(Obj("BonusText0").GetComponent<tk2dTextMesh>().text, Obj("BonusText1").GetComponent<tk2dTextMesh>().text);

        // Player two starts to the right of player one, so moving more than 0.5 left within 0.3 s
        // shows the computer closing in.
        float start = Pos("P2Torso").x;
        run.Cmd("wait 0.3");
        Assert.True(Pos("P2Torso").x < start - 0.5f);
    }

    [Fact]
    public void ComputerKeepsOffTheCliffsAndGoesWrongWhileConfused()
    {
        Run run = Run.InRound();
        // Near the left cliff (level 0 has it at 8) with player 1 further out, it heads for the centre.
        Place("P1Torso", -9.5f);
        Place("P2Torso", -7f);
        // Place zeroes the velocity, so any speed seen after 0.2 s comes from the computer's own
        // steering.
        run.Cmd("wait 0.2");
        Assert.True(Body("P2Torso").velocity.x > 0f);

        // Away from the cliffs it heads for player 1, unless confused.
        Place("P1Torso", -3f);
        Place("P2Torso", 2f);
        // Two confusion steps of 0.6 each. With player one at -3, to its left, a rightward speed
        // means it goes the wrong way.
        run.Cmd("click CPUPlayer.IncreaseConfusion 0.6\nclick CPUPlayer.IncreaseConfusion 0.6\nwait 0.1");
        Assert.True(Body("P2Torso").velocity.x > 0f);

        // Confusion wears off within a second or so.
        run.Cmd("wait 1.2");
        // Putting it back at 2 keeps the drift from the confused phase out of the next check.
        Place("P2Torso", 2f);
        run.Cmd("wait 0.2");
        Assert.True(Body("P2Torso").velocity.x < 0f);

        // A hard hit on the computer confuses it too.
        Place("P2Torso", 2f);
        GameMaster.GM.SetP1TryingToGrab(false);
        // The hit with force 40 is followed by a confusion step of 0.75. The outcome is checked
        // the same way as the confused case above.
        run.Cmd("hit P1RightHand P2Torso 40\nclick CPUPlayer.IncreaseConfusion 0.75\nwait 0.1");
        Assert.True(Body("P2Torso").velocity.x > 0f);
    }

    [Fact]
    public void TwoPlayerRoundMovesPlayerTwoByTheArrowsOnly()
    {
        Run run = Run.InRound("StartGameP2");
        // A two-player start shows player two's pointer and hold prompt and hides the P1Right
        // prompt.
        Assert.True(Shown("PointerP2") && Shown("HoldButtonTextP2"));
        Assert.False(Shown("HoldButtonTextP1Right"));
        run.Cmd("wait 0.5");
        // With no input, the second fighter is still at rest after half a second.
        Assert.Equal(0f, Body("P2Torso").velocity.x);
        // Holding the left arrow for 0.3 s must give a leftward speed beyond 1 and take the torso
        // left of x = 3.
        run.Cmd("press LeftArrow\nwait 0.3\nrelease LeftArrow");
        Assert.True(Body("P2Torso").velocity.x < -1f);
        Assert.True(Pos("P2Torso").x < 3f);
    }

    /// <summary>
    /// Drops the named fighter's torso into the lava and waits 3 s. By then the slow-motion finish
    /// has run and the next round's countdown is showing, as the round test below checks at the
    /// same 3 s.
    /// </summary>
    public static void LoseRound(Run run, string player)
    {
        run.Cmd("enter " + player + "Torso Lava\nwait 3");
    }

    [Fact]
    public void LosingARoundShowsTheWinnerInSlowMotionAndReloadsWithLivesKept()
    {
        Run run = Run.InRound();
        float winner = Pos("P2Torso").x;
        // 0.2 s after the fall the game runs at a tenth of normal speed, checked to three
        // decimals.
        run.Cmd("enter P1Torso Lava\nwait 0.2");
        Assert.Equal(0.1f, Time.timeScale, 3);
        // Every sprite under P1 takes the randomizer's losing colour, while the winner's torso
        // stays white.
        Assert.All(Obj("P1").GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal(Obj("HueRandomizer").GetComponent<HueRandomizer>().LosingColor, s.color));
        Assert.Equal(Color.white, Obj("P2Torso").GetComponent<SpriteRenderer>().color);
        Assert.Equal(2, GameMaster.GM.ScoreUIScript.GetScoreP1());
        // Takes the first active text mesh in engine object order; that mesh must carry the winner
        // line.
        Assert.EndsWith("WINS!", Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<tk2dTextMesh>()).First(m => m != null).text);
        Assert.True(Shown("VictoryParticle0"));
        // The victory particle sits at the winner's x as read before the fall.
        Assert.Equal(winner, Pos("VictoryParticle0").x, 3);
        Assert.True(Obj("MusicPlayer").GetComponent<AudioSource>().volume < 0.5f);
        float zoom = Obj("Main Camera").GetComponent<tk2dCamera>().ZoomFactor;
        run.Cmd("wait 1");
        // One second later the zoom has grown, and the camera is closer to the winner than the
        // winner is to x = 0, so it has zoomed toward the winner.
        Assert.True(Obj("Main Camera").GetComponent<tk2dCamera>().ZoomFactor > zoom);
        Assert.True(Math.Abs(Pos("Main Camera").x - Pos("P2Torso").x) < Math.Abs(Pos("P2Torso").x));

        // 0.2 + 1 + 1.8 = 3 s after the fall, the next countdown is up.
        string next = run.Cmd("wait 1.8\nshow");
        Assert.Contains("text ReadyText: ROUND TWO!", next);
        // Life icons go from the highest index: LifeP1_2 is hidden while LifeP1_1 and all of
        // player two's icons remain.
        Assert.False(Shown("LifeP1_2"));
        Assert.True(Shown("LifeP1_1") && Shown("LifeP2_2"));
    }

    [Fact]
    public void RoundNumbersFollowTheLivesUpToTheFinalRoundAndADefeat()
    {
        Run run = Run.InRound();
        // Losers alternate P1, P2, P1, P2, so lives run 3/3 → 2/3 → 2/2 → 1/2 → 1/1. The fifth
        // round is announced as the final one.
        string[] expected = { "ROUND TWO!", "ROUND THREE!", "ROUND FOUR!", "FINAL ROUND!" };
        for (int i = 0; i < 4; i++)
        {
            LoseRound(run, i % 2 == 0 ? "P1" : "P2");
            // ReadyText is read 3.3 s after the fall. The 0.9 s that follows lets the round start
            // before the next fall.
            Assert.Contains("text ReadyText: " + expected[i], run.Cmd("wait 0.3\nshow"));
            run.Cmd("wait 0.9");
        }
        // Player one's third loss ends the match, so the output holds the defeat screen and its
        // sounds instead of another round.
        LoseRound(run, "P1");
        string end = run.Cmd("show\nsounds");
        Assert.Contains("VictoryScreenDEFEATText", end);
        Assert.Contains("sound AudioController 36", end);
        Assert.Contains("sound FailMusic 0", end);
    }

    /// <summary>
    /// Starts a round with the given button and makes each listed fighter lose in turn. It waits
    /// 1.2 s after every loss but the last so the next round is running, then returns the output of
    /// the final screen. Losers must not be empty, since Last throws on an empty array.
    /// </summary>
    static string PlayMatch(string start, params string[] losers)
    {
        Run run = Run.InRound(start);
        foreach (string loser in losers.Take(losers.Length - 1)) { LoseRound(run, loser); run.Cmd("wait 1.2"); }
        LoseRound(run, losers.Last());
        return run.Cmd("show\nsounds");
    }

    [Fact]
    public void MatchEndShowsAFlawlessWinAndRestartsAtTheMenu()
    {
        Run run = Run.InRound();
        // Three losses by player two while player one loses none gives a flawless win for player
        // one.
        for (int i = 0; i < 3; i++) { LoseRound(run, "P2"); run.Cmd("wait 1.2"); }
        string end = run.Cmd("show\nsounds");
        Assert.Contains("VictoryScreenFLAWLESSText", end);
        Assert.DoesNotContain("VictoryScreenNormalText", end);
        Assert.Contains("sound AudioController 28", end);
        Assert.Contains("sound VictoryMusic 0", end);
        // The end screen stops game time entirely.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(3, GameMaster.GM.ScoreUIScript.GetScoreP2());
        // Restarting from the end screen brings back the menu and hides the victory screen.
        string menu = run.Cmd("click GameMaster.RestartWithZeroPoints\nwait 0.2\nshow");
        Assert.Contains("MenuScreen", menu);
        Assert.DoesNotContain("VictoryScreenMain", menu);
    }

    [Fact]
    public void VictoryScreenTellsWinDefeatAndFlawlessApart()
    {
        // P1 loses once and P2 three times, so player one wins with a life lost and gets the
        // normal win text.
        string win = PlayMatch("StartGameP1", "P1", "P2", "P2", "P2");
        Assert.Contains("VictoryScreenNormalText", win);
        Assert.Contains("sound AudioController 35", win);
        // P1 loses all three while the computer loses none, which is a flawless defeat with the
        // fail music.
        string humiliation = PlayMatch("StartGameP1", "P1", "P1", "P1");
        Assert.Contains("VictoryScreenFlawlessDefeat", humiliation);
        Assert.Contains("sound AudioController 29", humiliation);
        Assert.Contains("sound FailMusic 0", humiliation);
        // In a two-player game the winner of a flawless match is always told flawless.
        string twoPlayer = PlayMatch("StartGameP2", "P1", "P1", "P1");
        Assert.Contains("VictoryScreenFLAWLESSText", twoPlayer);
        Assert.Contains("sound VictoryMusic 0", twoPlayer);
    }
}
