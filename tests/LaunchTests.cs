/*
 * Checks the first launch. The game first shows level 0 and records that a round has been played,
 * then after 0.1 s reloads into the menu with a new GameMaster, one visible level, one face sprite
 * and a single copy of each audio object. The intro text fades only once a round has started.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Run;

public class LaunchTests
{
    [Fact]
    public void FirstEverLoadTakesLevelZeroThenReloadsIntoTheMenuWithOneLevelSpritesAndAudio()
    {
        Run run = new Run();
        GameMaster first = GameMaster.GM;
        Assert.True(Shown("Level0"));
        Assert.False(Shown("Level1"));
        Assert.True(PlayerPrefs.HasKey("OneRoundHasBeenPlayed"));
        string output = run.Cmd("wait 0.1\nshow\nsounds");
        // The reload replaces the GameMaster, so GM is a different instance.
        Assert.NotSame(first, GameMaster.GM);
        Assert.Contains("MenuScreen", output);
        Assert.Contains("sound AudioController 14", output);
        Assert.Contains("sound MusicPlayer 0", output);
        Assert.Single(new[] { "Level0", "Level1" }, Shown);
        Assert.True(PlayerPrefs.HasKey("EOOSRArrayIndexes"));
        Assert.Single(new[] { "P1Face0", "P1Face1" }, f => Obj(f).GetComponent<SpriteRenderer>().enabled);
        Assert.Single(Engine.Objects, g => g.name == "AudioController");
        Assert.Single(Engine.Objects, g => g.name == "MusicPlayer");
        // Although the scene has loaded twice, each of these audio objects exists only once.
        Assert.Single(Engine.Objects, g => g.name == "AudioBetweenScenes");

        Text intro = Obj("IntroText").GetComponent<Text>();
        // The fade waits on scaled time, which the menu stops: it runs in the first round.
        run.Cmd("wait 3\nclick GameMaster.StartGameP1\nwait 3");
        // Three seconds into the round the text is still fully opaque; two seconds later it has
        // faded out.
        Assert.Equal(1f, intro.color.a);
        run.Cmd("wait 2");
        Assert.Equal(0f, intro.color.a);
    }
}
