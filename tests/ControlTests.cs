/*
 * Drives rounds through Run's command strings to check the controls. A pressed or held key, or a
 * touch in a screen zone, spins a player's limbs, pushes the torso and lights the matching button
 * until the key is released or the finger lifts. Clicking SwitchControls changes which screen
 * quarters respond and which labels show, and a two-player round splits the screen four ways.
 * Every test starts from Run.InRound or Run.AtMenu and reads bodies and objects by name through
 * Run's static helpers.
 */
using UnityEngine;
using Xunit;
using static Run;

public class ControlTests
{

    [Fact]
    public void HoldingAKeyTurnsLimbsPushesTheTorsoAndLightsItsButton()
    {
        Run run = Run.InRound();
        string pressed = run.Cmd("sounds\npress D\nwait 0.04\nsounds");
        // A fresh press is a burst: 45 times the leg torque of a held step.
        Assert.True(Body("P1RightLeg").angularVelocity < -50f);
        Assert.True(Body("P1LeftArm").angularVelocity < 0f && Body("P1RightArm").angularVelocity < 0f);
        // The pattern is anchored at the end, so the last sound listed after the press must be
        // AudioController 5 or 6.
        Assert.Matches("sound AudioController [56]\\s*$", pressed);
        Assert.True(Shown("P1RightButtonLight"));
        float burst = Body("P1RightLeg").angularVelocity;
        run.Cmd("wait 0.3");
        // The leg's spin is negative, so a smaller value means that holding D kept adding spin
        // beyond the first burst.
        Assert.True(Body("P1RightLeg").angularVelocity < burst);
        Assert.True(Body("P1Torso").velocity.x > 5f);
        run.Cmd("release D\nwait 0.04");
        Assert.False(Shown("P1RightButtonLight"));

        // A turns the left leg the other way, to positive spin, and holding it for 0.3 s brings
        // the torso's forward speed back under 5.
        run.Cmd("press A\nwait 0.3\nrelease A");
        Assert.True(Body("P1LeftLeg").angularVelocity > 50f);
        Assert.True(Body("P1Torso").velocity.x < 5f);
    }

    [Fact]
    public void PlayerTwoHoldingRightGetsPlayerOnesPushAtTheSamePlace()
    {
        Run run = Run.InRound("StartGameP2");
        Obj("P1Torso").transform.position = new Vector3(3f, 0f, 0f);
        run.Cmd("press D\npress RightArrow\nwait 0.2");
        Assert.True(Body("P2Torso").velocity.x > 1f);
        // With both right keys held for 0.2 s, P2's torso speed must equal P1's to three decimal
        // places.
        Assert.Equal(Body("P1Torso").velocity.x, Body("P2Torso").velocity.x, 3);
    }

    [Fact]
    public void TouchingAButtonZoneMovesItsPlayerUntilTheFingerLifts()
    {
        Run run = Run.InRound();
        // Lights touches quarter centres 160, 480, 800 and 1120, so x = 1000 lies in the rightmost
        // quarter, which in the default layout is P1's right button.
        run.Cmd("touch 1 1000 300\nwait 0.3");
        Assert.True(Shown("P1RightButtonLight"));
        Assert.True(Body("P1RightLeg").angularVelocity < -50f);
        Assert.True(Body("P1Torso").velocity.x > 5f);
        run.Cmd("lift 1\nwait 0.1");
        Assert.False(Shown("P1RightButtonLight"));
        float speed = Body("P1Torso").velocity.x;
        run.Cmd("wait 0.2");
        // After the lift no push is added, so the torso keeps the same x speed over the next 0.2
        // s.
        Assert.Equal(speed, Body("P1Torso").velocity.x, 3);

        Run two = Run.InRound("StartGameP2");
        // In a two-player round x = 1100 also falls in the last quarter, which there belongs to
        // P2's right button.
        two.Cmd("touch 2 1100 300\nwait 0.3");
        Assert.True(Shown("P2RightButtonLight"));
        Assert.True(Body("P2Torso").velocity.x > 1f);
    }

    // Which light each quarter of the screen turns on, from left to right.
    static string[] Lights(Run run)
    {
        string[] lit = new string[4];
        for (int q = 0; q < 4; q++)
        {
            // Each quarter uses its index as the touch id and is lifted before the next one, so a
            // button is lit by only one touch at a time.
            run.Cmd("touch " + q + " " + (q * 320 + 160) + " 300\nwait 0.05");
            foreach (string b in new[] { "P1LeftButton", "P1RightButton", "P2LeftButton", "P2RightButton" })
                if (Shown(b + "Light")) lit[q] = b;
            run.Cmd("lift " + q + "\nwait 0.05");
        }
        return lit;
    }

    [Fact]
    public void TouchZonesFollowTheControlsSettingAndTheTwoPlayerSplit()
    {
        Run run = Run.InRound();
        // Default layout: the left half drives P1's left button and the right half P1's right
        // button; one click packs both into the left half, and a second click packs them into the
        // right half.
        Assert.Equal(new[] { "P1LeftButton", "P1LeftButton", "P1RightButton", "P1RightButton" }, Lights(run));
        run.Cmd("click GameMaster.SwitchControls");
        Assert.Equal(new[] { "P1LeftButton", "P1RightButton", null, null }, Lights(run));
        run.Cmd("click GameMaster.SwitchControls");
        Assert.Equal(new[] { null, null, "P1LeftButton", "P1RightButton" }, Lights(run));
        Assert.Equal(new[] { "P1LeftButton", "P1RightButton", "P2LeftButton", "P2RightButton" }, Lights(Run.InRound("StartGameP2")));
    }

    [Fact]
    public void SwitchControlsCyclesLabelsAndHints()
    {
        Run run = Run.AtMenu();
        GameMaster gm = GameMaster.GM;
        // The labels cycle Both, Left, Right and back to Both, and each state shows only the hold
        // hints for the buttons that it uses.
        Assert.True(gm.ControlsBoth.activeSelf && gm.HoldButtonTextP1Left.activeSelf && gm.HoldButtonTextP1Right.activeSelf);
        run.Cmd("click GameMaster.SwitchControls");
        Assert.True(gm.ControlsLeft.activeSelf && !gm.ControlsBoth.activeSelf);
        Assert.True(gm.HoldButtonTextP1Left.activeSelf && !gm.HoldButtonTextP1Right.activeSelf);
        run.Cmd("click GameMaster.SwitchControls");
        Assert.True(gm.ControlsRight.activeSelf && !gm.ControlsLeft.activeSelf);
        Assert.True(!gm.HoldButtonTextP1Left.activeSelf && gm.HoldButtonTextP1Right.activeSelf);
        run.Cmd("click GameMaster.SwitchControls");
        Assert.True(gm.ControlsBoth.activeSelf && !gm.ControlsRight.activeSelf);
    }
}
