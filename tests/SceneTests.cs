/*
 * Checks the camera, the scenery, the life icons, the music and the title gradient while a scene
 * runs. Tests position fighters with Place, which also zeroes their speed, then let time pass and
 * compare positions, colours, scales and logged sound indices. Played extracts the indices logged
 * for one sound source from the command output.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Run;

public class SceneTests
{
    static float Zoom() { return Obj("Main Camera").GetComponent<tk2dCamera>().ZoomFactor; }

    [Fact]
    public void CameraFollowsTheMidpointWithinItsLimitsZoomsAndShakes()
    {
        Run run = Run.InRound("StartGameP2");
        // Fighters at x 2 and 4, both at height 1, give a midpoint of (3, 1) that is close enough
        // for zoom 1.
        Place("P1Torso", 2f, 1f);
        Place("P2Torso", 4f, 1f);
        run.Cmd("wait 3");
        Assert.Equal(3f, Pos("Main Camera").x, 1);
        Assert.Equal(1f, Pos("Main Camera").y, 1);
        Assert.Equal(1f, Zoom(), 2);
        // The midpoint (25, 10) lies beyond the camera's range, so the camera stops at (6, 4) and
        // the zoom drops to 0.8.
        Place("P1Torso", 15f, 10f);
        Place("P2Torso", 35f, 10f);
        run.Cmd("wait 3");
        Assert.Equal(6f, Pos("Main Camera").x, 1);
        Assert.Equal(4f, Pos("Main Camera").y, 1);
        Assert.Equal(0.8f, Zoom(), 2);
        Quaternion before = Obj("Main Camera").transform.rotation;
        // A shake lifts the zoom from 0.8 into 0.82–0.83 at once and rotates the camera within
        // 0.04 s.
        run.Cmd("click GameMaster.ShakeCamera");
        Assert.InRange(Zoom(), 0.82f, 0.83f);
        run.Cmd("wait 0.04");
        Assert.NotEqual(before, Obj("Main Camera").transform.rotation);
    }

    [Fact]
    public void SceneryRunsInTheScene()
    {
        Run run = Run.InRound("StartGameP2");
        Color glow = Obj("GlowSprite").GetComponent<SpriteRenderer>().color;
        Vector3 sun = Obj("PulsingSun").transform.localScale;
        float rising = Pos("RisingObject").y;
        Place("P1Torso", 4f, 0f);
        Place("P2Torso", 6f, 0f);
        run.Cmd("wait 1");
        // The horizon follows the camera at 1/1.2 of its x; a camera at x 6 puts the horizon at 5.
        Assert.Equal(Pos("Main Camera").x / 1.2f, Pos("Horizon").x, 2);
        Assert.NotEqual(Vector2.zero, Body("Bat").velocity);
        Assert.True(Pos("RisingObject").y > rising);
        Assert.NotEqual(glow.g, Obj("GlowSprite").GetComponent<SpriteRenderer>().color.g);
        Assert.NotEqual(sun.x, Obj("PulsingSun").transform.localScale.x);
        // The dome's centre of mass sits half a unit below its origin.
        Assert.Equal(new Vector2(0f, -0.5f), Body("TumbleDome").centerOfMass);

        // The bouncer pushes a fighter away with its sound; the ball pushes by the impact speed.
        Place("P1Torso", -3f, 0f);
        // The bounce logs sound 37 and sends the torso away from the bouncer: its velocity has a
        // negative dot product with the direction toward the bouncer.
        string bounce = run.Cmd("sounds\nhit P1Torso Bouncer 5\nsounds\nwait 0.04");
        Assert.Contains("sound AudioController 37", bounce);
        Assert.True(Vector2.Dot(Body("P1Torso").velocity, Pos("Bouncer") - Pos("P1Torso")) < 0f);
        Place("P1Torso", 2f, 2f);
        // A hit from the ball at speed 4 leaves the torso's x speed under 1.
        run.Cmd("hit P1Torso BouncyBall 4\nwait 0.04");
        Assert.True(Body("P1Torso").velocity.x < 1f);

        // The ball is set to speed 100, and one 0.04 s step later its speed is at most 15.
        Body("BouncyBall").velocity = new Vector2(100f, 0f);
        Body("TumbleDome").velocity = new Vector2(0f, -10f);
        // The dome enters lava moving down at 10 and leaves moving down at 0.5.
        run.Cmd("enter TumbleDome Lava\nwait 0.04");
        Assert.True(Body("BouncyBall").velocity.magnitude <= 15f + 1e-3f);
        Assert.Equal(-0.5f, Body("TumbleDome").velocity.y, 3);

        // The embers run on real time, paused or not.
        float embers = Obj("Embers").GetComponent<ParticleSystem>().time;
        // While paused, game time stops, yet the embers advance by the full 0.5 s of real time,
        // checked to one decimal.
        run.Cmd("press P\nwait 0.5\nrelease P");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(embers + 0.5f, Obj("Embers").GetComponent<ParticleSystem>().time, 1);
    }

    [Fact]
    public void ALostLifePopsWithItsSound()
    {
        Run run = Run.InRound();
        // Each fighter starts with three life icons, indices 0 to 2.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(Shown("LifeP1_" + i) && Shown("LifeP2_" + i)));
        string lost = run.Cmd("sounds\nenter P1Torso Lava\nwait 0.15\nsounds");
        // The lost-life sound is one of 31, 32 or 33.
        Assert.Matches("sound AudioController 3[123]", lost);
        // At 0.15 s the icon has popped past scale 1.2, and by 0.35 s it is hidden; the highest
        // index goes first.
        Assert.True(Obj("LifeP1_2").transform.localScale.x > 1.2f);
        run.Cmd("wait 0.2");
        Assert.False(Shown("LifeP1_2"));
        Assert.True(Shown("LifeP1_1") && Shown("LifeP2_2"));
    }

    static int[] Played(string output, string name)
    {
        // Collects the number from every "sound name N" line, in order. For output "sound
        // AudioBetweenScenes 1" then "sound AudioBetweenScenes 0" it returns {1, 0}.
        return Regex.Matches(output, "sound " + name + " (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void MusicLowersAndComesBackPitchShiftsAndVoicesTakeTurns()
    {
        Run run = Run.InRound();
        AudioSource music = Obj("MusicPlayer").GetComponent<AudioSource>();
        // The music starts at 0.5, drops below 0.45 one second after a loss and is back within
        // 0.5–0.53 by 3.5 s.
        Assert.Equal(0.5f, music.volume);
        run.Cmd("enter P1Torso Lava\nwait 1");
        Assert.True(music.volume < 0.45f);
        run.Cmd("wait 2.5");
        Assert.InRange(music.volume, 0.5f, 0.53f);

        // The ending shift moves the pitch away from 1 within 0.4–1.5, and the return brings it
        // back to exactly 1 within 0.1 s.
        run.Cmd("click MusicPlayer.PitchShiftLevelEnding\nwait 0.5");
        Assert.NotEqual(1f, music.pitch);
        Assert.InRange(music.pitch, 0.4f, 1.5f);
        run.Cmd("click MusicPlayer.StartPitchShiftReturnToNormal\nwait 0.1");
        Assert.Equal(1f, music.pitch);

        string voices = run.Cmd("sounds\nclick AudioBetweenScenes.PlayGameStartingVoice\nclick AudioBetweenScenes.PlayGameStartingVoice\nclick AudioBetweenScenes.PlayGameStartingVoice\nsounds");
        int[] start = Played(voices, "AudioBetweenScenes");
        Assert.Equal(3, start.Length);
        // Start voices are 0 or 1 and never repeat twice in a row, so with only two choices they
        // alternate.
        Assert.True(start[0] != start[1] && start[1] != start[2] && start.All(i => i <= 1));
        voices = run.Cmd("click AudioBetweenScenes.PlayGameEndngVoice\nclick AudioBetweenScenes.PlayGameEndngVoice\nclick AudioBetweenScenes.PlayGameEndngVoice\nsounds");
        int[] end = Played(voices, "AudioBetweenScenes");
        Assert.Equal(3, end.Length);
        // Ending voices come from 2 to 5, again with no immediate repeat.
        Assert.True(end[0] != end[1] && end[1] != end[2] && end.All(i => i >= 2 && i <= 5));
    }

    [Fact]
    public void TheTitleGradientRunsFromTheEndColourToTheStartColour()
    {
        Run run = Run.AtMenu();
        Text title = Obj("Title").GetComponent<Text>();
        // The title has 20 vertices. In the default vertical gradient, vertices at y 0 have red 0
        // and all others 255.
        Assert.Equal(20, title.Vertices.Count);
        Assert.All(title.Vertices, v => Assert.Equal(v.position.y == 0f ? (byte)0 : (byte)255, v.color.r));
        Obj("Title").GetComponent<Gradient>().GradientType = Gradient.Type.Horizontal;
        string shown = run.Cmd("wait 0.04\nshow Title");
        // Switched to horizontal, green follows x across a width of 50, within ±1; x 25 gives
        // about 127.5.
        Assert.All(title.Vertices, v => Assert.InRange(v.color.g - v.position.x / 50f * 255f, -1f, 1f));
        Assert.Contains("vertices=RGBA(0, 0, 0, 255)", shown);
    }
}
