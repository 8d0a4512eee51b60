/*
 * Checks fighting through Run's hit and enter commands. A hand grabs when its player is trying to
 * grab and strikes otherwise, a fast enough leg contact kicks, and each strike or kick raises the
 * attacker's force multiplier up to a cap. A released hand must wait before it acts again, and a
 * second fighter's lava entry only slows them. Joint reads a part's HingeJoint2D, whose enabled
 * flag and connectedBody show a grab.
 */
using UnityEngine;
using Xunit;
using static Run;

public class FightTests
{
    static HingeJoint2D Joint(string name) { return Obj(name).GetComponent<HingeJoint2D>(); }

    [Fact]
    public void HandsGrabWhenTryingElseStrikeAndLegsKick()
    {
        Run run = Run.InRound("StartGameP2");
        run.Cmd("sounds");
        GameMaster.GM.SetP1TryingToGrab(true);
        string grab = run.Cmd("hit P1RightHand P2LeftLeg 10\nsounds");
        Assert.True(Joint("P1RightHand").enabled);
        Assert.Same(Body("P2LeftLeg"), Joint("P1RightHand").connectedBody);
        // While the leg is held, its kick component is switched off.
        Assert.False(Obj("P2LeftLeg").GetComponent<KickOtherPlayer>().enabled);
        // A grab plays AudioController 2, 3 or 4 and then 5 or 6.
        Assert.Matches("sound AudioController [234]\\s+sound AudioController [56]", grab);
        // The grab lets go after its time, and the held leg can kick again.
        run.Cmd("wait 3");
        Assert.False(Joint("P1RightHand").enabled);
        Assert.True(Obj("P2LeftLeg").GetComponent<KickOtherPlayer>().enabled);

        GameMaster.GM.SetP1TryingToGrab(false);
        float zoom = Obj("Main Camera").GetComponent<tk2dCamera>().ZoomFactor;
        float speed = Body("P2Torso").velocity.x;
        string strike = run.Cmd("hit P1LeftHand P2Torso 30\nsounds\nshow");
        Assert.False(Joint("P1LeftHand").enabled);
        // A strike freezes time and zooms the camera in; the wait 0.1 below finds the time scale
        // back at 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Obj("Main Camera").GetComponent<tk2dCamera>().ZoomFactor > zoom);
        Assert.True(Shown("StrikeParticle0") && Shown("ExplosionParticle0"));
        Assert.Matches("sound AudioController 18\\s+sound AudioController ([7-9]|1[0-3])\\s", strike);
        // The multiplier starts at 1, and this one strike raises it by 0.2 to 1.2.
        Assert.Equal(1.2f, GameMaster.GM.GetStrikeForceMultiplierP1(), 3);
        run.Cmd("wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Body("P2Torso").velocity.x > speed + 5f);

        // A leg kicks what it meets fast enough; a head is kicked harder.
        float head = Body("P2Head").velocity.y;
        string kick = run.Cmd("sounds\nhit P1LeftLeg P2Head 20\nsounds");
        Assert.Matches("sound AudioController 18\\s+sound AudioController ([7-9]|1[0-3])\\s", kick);
        run.Cmd("wait 0.05");
        Assert.True(Body("P2Head").velocity.y > head + 10f);
        // The kick adds another 0.2, giving 1.4.
        Assert.Equal(1.4f, GameMaster.GM.GetStrikeForceMultiplierP1(), 3);
        head = Body("P2Head").velocity.y;
        run.Cmd("hit P1RightLeg P2Head 10\nwait 0.05");
        // A hit at 10 does not kick, so the multiplier stays at 1.4.
        Assert.Equal(1.4f, GameMaster.GM.GetStrikeForceMultiplierP1(), 3);

        // A hand grabs a Grabbable prop that enters it, and lifts a bat.
        float bat = Body("Bat").velocity.y;
        run.Cmd("wait 0.3\nenter Bat P2RightHand\nwait 0.2");
        Assert.Same(Body("Bat"), Joint("P2RightHand").connectedBody);
        Assert.True(Body("Bat").velocity.y > bat + 5f);
    }

    [Fact]
    public void AReleasedHandWaitsBeforeItGrabsOrStrikesAgain()
    {
        Run run = Run.InRound();
        GameMaster.GM.SetP1TryingToGrab(true);
        run.Cmd("hit P1RightHand P2Torso 10");
        Obj("P1RightHand").GetComponent<Grabber>().ReleaseGrip();
        GameMaster.GM.SetP1TryingToGrab(true);
        // Within 0.1 s of ReleaseGrip the hand neither grabs nor strikes: the joint stays off and
        // the multiplier is still 1.
        run.Cmd("hit P1RightHand P2Torso 10\nwait 0.1");
        Assert.False(Joint("P1RightHand").enabled);
        Assert.Equal(1f, GameMaster.GM.GetStrikeForceMultiplierP1());
        run.Cmd("wait 0.2");
        GameMaster.GM.SetP1TryingToGrab(true);
        run.Cmd("hit P1RightHand P2Torso 10");
        // After a further 0.2 s the same call grabs again.
        Assert.True(Joint("P1RightHand").enabled);
    }

    [Fact]
    public void TheStrikeMultiplierStopsAtItsCap()
    {
        Run.InRound();
        for (int i = 0; i < 40; i++) GameMaster.GM.IncreaseStrikeForceMultiplierP2();
        float cap = GameMaster.GM.GetStrikeForceMultiplierP2();
        // Forty increments would pass the cap, and the bounds accept a stop anywhere from 6 to
        // 6.2, with 1e-4 left for float rounding; P1's multiplier must stay at 1 while P2's rises.
        Assert.True(cap >= 6f && cap <= 6.2f + 1e-4f);
        Assert.Equal(1f, GameMaster.GM.GetStrikeForceMultiplierP1());
    }

    [Fact]
    public void ASecondLavaEntryOnlySlowsTheOtherFighter()
    {
        Run run = Run.InRound();
        run.Cmd("enter P1Torso Lava\nsounds");
        Body("P2Torso").velocity = new Vector2(10f, 0f);
        string second = run.Cmd("enter P2Torso Lava\nsounds");
        // A speed of 10 becomes 0.5, a twentieth of it.
        Assert.Equal(0.5f, Body("P2Torso").velocity.x, 3);
        Assert.Equal(3, GameMaster.GM.ScoreUIScript.GetScoreP2());
        Assert.Equal(2, GameMaster.GM.ScoreUIScript.GetScoreP1());
        // The second entry plays no sound.
        Assert.DoesNotContain("sound", second);
    }
}
