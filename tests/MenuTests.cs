/*
 * Checks the menu and its settings by clicking GameMaster buttons by name. Each test then reads
 * which UI objects are active, which audio sources are muted and what the player prefs hold. Shown
 * reads activeInHierarchy, while gm fields are read through activeSelf, the object's own flag. The
 * last two tests span a reload: one quits and starts a new host on the same prefs file, the other
 * uses the erase button.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Run;

public class MenuTests
{
    /// <summary>
    /// Returns all audio sources on the named object in component order. Indices such as 22 address
    /// one entry of that array.
    /// </summary>
    static AudioSource[] Sources(string name) { return Obj(name).GetComponents<AudioSource>(); }

    [Fact]
    public void PauseStopsARunningRoundOnlyAndResumesWithTheButtonUpSound()
    {
        Run menu = Run.AtMenu();
        // At the menu no round is running, so pressing and releasing P opens no pause menu.
        menu.Cmd("press P\nwait 0.1\nrelease P\nwait 0.1");
        Assert.False(Shown("PauseMenu"));

        Run run = Run.InRound();
        string paused = run.Cmd("press P\nwait 0.1\nrelease P\nwait 0.1\nshow\nsounds");
        Assert.Contains("PauseMenu", paused);
        // The show output lists the time scale, which is 0 while paused.
        Assert.Contains("timeScale: 0", paused);
        string resumed = run.Cmd("press Escape\nwait 0.1\nrelease Escape\nshow\nsounds");
        Assert.Contains("timeScale: 1", resumed);
        Assert.DoesNotContain("PauseMenu", resumed);
        // The trailing newline makes the match exact, so a logged 10 to 19 does not pass as 1.
        Assert.Contains("sound AudioController 1" + Environment.NewLine, resumed);
        // The \b after the number keeps, for example, 70 from matching 7. None of 7 to 13 may be
        // logged on resume.
        Assert.DoesNotMatch("sound AudioController (7|8|9|1[0-3])\\b", resumed);

        // An application pause pauses the game and opens the pause menu, just like the key does.
        run.Cmd("apppause true");
        Assert.True(GameMaster.GM.GetIsPaused() && Shown("PauseMenu"));
        // Once the round has been lost after resuming, pressing P no longer pauses.
        run.Cmd("click GameMaster.ResumeGame\nenter P1Torso Lava\npress P\nwait 0.1\nrelease P\nwait 0.1");
        Assert.False(GameMaster.GM.GetIsPaused());
    }

    [Fact]
    public void SettingsButtonsShowAndHideTheirScreens()
    {
        Run run = Run.AtMenu();
        // Each settings button shows its own panel and hides the one before. Gameplay is the panel
        // that opens with the settings screen.
        run.Cmd("click GameMaster.ToSettingsMenu");
        Assert.True(Shown("SettingsScreen") && Shown("SettingsGameplay") && !Shown("MenuScreen"));
        run.Cmd("click GameMaster.ToAudioSettings");
        Assert.True(Shown("SettingsAudio") && !Shown("SettingsGameplay") && !Shown("SettingsInfo"));
        run.Cmd("click GameMaster.ToInfoSettings");
        Assert.True(Shown("SettingsInfo") && !Shown("SettingsAudio"));
        run.Cmd("click GameMaster.ToGameplaySettings");
        Assert.True(Shown("SettingsGameplay") && !Shown("SettingsInfo"));
        run.Cmd("click GameMaster.ToMainMenu");
        Assert.True(Shown("MenuScreen") && !Shown("SettingsScreen"));
    }

    /// <summary>
    /// Reads the handicap line shown over a fighter at round start; it is empty when nothing was
    /// rolled.
    /// </summary>
    static string HandicapText(int player) { return Obj("RandomnessRoundStartTextP" + player).GetComponent<UnityEngine.UI.Text>().text; }

    // Each handicap written over a fighter is the one its body shows.
    static void BodyMatches(int player, string text)
    {
        string p = "P" + player;
        // Armless needs both the left arm and the right hand inactive in the hierarchy, while the
        // other part checks use activeSelf.
        Assert.Equal(text.Contains("ARMLESS"), !Obj(p + "LeftArm").activeInHierarchy && !Obj(p + "RightHand").activeInHierarchy);
        Assert.Equal(text.Contains("LEGLESS"), !Obj(p + "LeftLeg").activeSelf);
        // Gorilla arms are detected by a left-arm y scale of 1.4, within 0.01.
        Assert.Equal(text.Contains("GORILLA ARMS"), Math.Abs(Obj(p + "LeftArmObject").transform.localScale.y - 1.4f) < 0.01f);
        // A balloon head has negative gravity, so the head floats.
        Assert.Equal(text.Contains("BALLOON HEAD"), Obj(p + "Head").GetComponent<Rigidbody2D>().gravityScale < 0f);
        Assert.Equal(text.Contains("HEADLESS"), !Obj(p + "Head").activeSelf);
        // The size rule gives PUNY → 8.5, MACHO → 11.5 and anything else → 10. For example, "MACHO
        // HEADLESS" expects scale 11.5, an inactive head and every other part normal.
        Assert.Equal(text.Contains("PUNY") ? 8.5f : text.Contains("MACHO") ? 11.5f : 10f, Obj(p).transform.localScale.x);
    }

    [Fact]
    public void SwitchRulesCyclesAndFairRandomGivesBothTheSameHandicaps()
    {
        Run run = Run.AtMenu();
        GameMaster gm = GameMaster.GM;
        // Strict is the default rule set. SwitchRules cycles strict → fair random → totally random
        // → strict.
        Assert.True(gm.RulesStrict.activeSelf);
        run.Cmd("click GameMaster.SwitchRules");
        // Random rules replace the difficulty selector with the random text, and going back to
        // strict brings medium back.
        Assert.True(gm.RulesFairRandom.activeSelf && !gm.RulesStrict.activeSelf && gm.DifficultyRandomText.activeSelf);
        run.Cmd("click GameMaster.SwitchRules");
        Assert.True(gm.RulesTotallyRandom.activeSelf && !gm.RulesFairRandom.activeSelf);
        run.Cmd("click GameMaster.SwitchRules");
        Assert.True(gm.RulesStrict.activeSelf && !gm.RulesTotallyRandom.activeSelf && gm.DifficultyMedium.activeSelf);

        // A fourth click selects fair random again before the start. Both fighters then carry the
        // same non-empty handicap text, and each body matches it.
        run.Cmd("click GameMaster.SwitchRules\nclick GameMaster.StartGameP1\nwait 0.1");
        Assert.NotEqual("", HandicapText(1));
        Assert.Equal(HandicapText(1), HandicapText(2));
        BodyMatches(1, HandicapText(1));
        BodyMatches(2, HandicapText(2));
    }

    [Fact]
    public void StrictRulesRollNothingAndTotallyRandomRollsEachFighterApart()
    {
        // The default strict rules with seed 1 give no handicap text and default bodies.
        Run.InRound();
        Assert.Equal("", HandicapText(1) + HandicapText(2));
        BodyMatches(1, "");
        BodyMatches(2, "");

        // With seed 3 the rolls repeat from run to run. Two clicks select totally random, where
        // each fighter draws its own handicaps, and for this seed the two texts differ.
        Run run = Run.AtMenu(null, 3);
        run.Cmd("click GameMaster.SwitchRules\nclick GameMaster.SwitchRules\nclick GameMaster.StartGameP1\nwait 0.1");
        Assert.NotEqual(HandicapText(1), HandicapText(2));
        BodyMatches(1, HandicapText(1));
        BodyMatches(2, HandicapText(2));
    }

    [Fact]
    public void SwitchDifficultyCyclesSetsPlayerTwosSizeAndStrength()
    {
        Run run = Run.AtMenu();
        GameMaster gm = GameMaster.GM;
        // From medium, one click selects hard with a strength multiplier of 1.25 and a second
        // click selects easy with 0.5. The click command prints the method's return value.
        Assert.Contains("returned: 1.25", run.Cmd("click GameMaster.SwitchDifficulty\nclick GameMaster.GetDifficultyStrengthMultiplier"));
        Assert.True(gm.DifficultyHard.activeSelf && !gm.DifficultyMedium.activeSelf);
        Assert.Contains("returned: 0.5", run.Cmd("click GameMaster.SwitchDifficulty\nclick GameMaster.GetDifficultyStrengthMultiplier"));
        Assert.True(gm.DifficultyEasy.activeSelf && !gm.DifficultyHard.activeSelf);
        run.Cmd("click GameMaster.StartGameP1\nwait 0.1");
        // On easy, player two is scaled to 8.5 and placed at y -0.3, while player one keeps scale
        // 10.
        Assert.Equal(8.5f, Obj("P2").transform.localScale.x);
        Assert.Equal(-0.3f, Obj("P2").transform.position.y, 3);
        Assert.Equal(10f, Obj("P1").transform.localScale.x);

        // Random rules block it.
        Run blocked = Run.AtMenu();
        // Under fair random the difficulty click changes nothing: the level stays 1 and hard is
        // not shown.
        blocked.Cmd("click GameMaster.SwitchRules\nclick GameMaster.SwitchDifficulty");
        Assert.Equal(1, GameMaster.GM.GetDifficultyLevel());
        Assert.True(GameMaster.GM.DifficultyRandomText.activeSelf && !GameMaster.GM.DifficultyHard.activeSelf);
    }

    [Fact]
    public void SoundTogglesMuteWhatTheyNameAndTheAnnouncerWaitsForSounds()
    {
        Run run = Run.AtMenu();
        GameMaster gm = GameMaster.GM;
        // The announcer toggle mutes source 22 only, while source 0 keeps playing.
        run.Cmd("click GameMaster.TurnAnnouncerVoiceOnOff");
        Assert.True(Sources("AudioController")[22].mute && !Sources("AudioController")[0].mute && gm.AnnouncerUIObjectOFF.activeSelf);
        // The sounds toggle mutes every source on the controller, including 22.
        run.Cmd("click GameMaster.TurnSoundsOnOff");
        Assert.All(Sources("AudioController"), s => Assert.True(s.mute));
        Assert.True(gm.SoundUIObjectOFF.activeSelf && !gm.SoundUIObjectON.activeSelf);
        // With sounds off, the announcer toggle does not switch the announcer back on; it stays
        // muted and shown as off.
        run.Cmd("click GameMaster.TurnAnnouncerVoiceOnOff");
        Assert.True(Sources("AudioController")[22].mute && gm.AnnouncerUIObjectOFF.activeSelf);
        // Turning sounds back on unmutes the other sources but leaves the announcer off. Only a
        // toggle made with sounds on restores it.
        run.Cmd("click GameMaster.TurnSoundsOnOff");
        Assert.True(!Sources("AudioController")[0].mute && Sources("AudioController")[22].mute && gm.SoundUIObjectON.activeSelf);
        Assert.True(gm.AnnouncerUIObjectOFF.activeSelf);
        run.Cmd("click GameMaster.TurnAnnouncerVoiceOnOff");
        Assert.True(!Sources("AudioController")[22].mute && gm.AnnouncerUIObjectON.activeSelf);

        // The music toggle mutes the music player and the victory music, and turning it back on
        // unmutes the fail music as well.
        run.Cmd("click GameMaster.TurnMusicOnOff");
        Assert.True(Sources("MusicPlayer")[0].mute && Sources("VictoryMusic")[0].mute && gm.MusicUIObjectOFF.activeSelf);
        run.Cmd("click GameMaster.TurnMusicOnOff");
        Assert.True(!Sources("MusicPlayer")[0].mute && !Sources("FailMusic")[0].mute && gm.MusicUIObjectON.activeSelf);
    }

    [Fact]
    public void HalloweenModeSwitchesObjectsMusicAndTheNextRoundsTaunts()
    {
        Run run = Run.AtMenu();
        // The music source's mixer shows which snapshot is active.
        UnityEngine.Audio.AudioMixer mixer = Sources("MusicPlayer")[0].outputAudioMixerGroup.audioMixer;
        Assert.False(Shown("HalloweenPumpkins"));
        run.Cmd("click GameMaster.TurnHalloweenModeOnOff");
        Assert.True(Shown("HalloweenPumpkins") && GameMaster.GM.HalloweenUIObjectON.activeSelf);
        Assert.Equal("Halloween", mixer.CurrentSnapshot.name);
        // The two taunts are read 1.2 s into the first round. The taunt list is a private instance
        // field, so it is read by reflection.
        run.Cmd("click GameMaster.StartGameP1\nwait 1.2");
        string[] taunts = (string[])typeof(GameMaster).GetField("OneLinersHW", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameMaster.GM);
        Assert.Contains(Obj("BonusText0").GetComponent<tk2dTextMesh>().text, taunts);
        Assert.Contains(Obj("BonusText1").GetComponent<tk2dTextMesh>().text, taunts);
        // Turning the mode off hides the pumpkins and switches the mixer back to Normal.
        run.Cmd("click GameMaster.TurnHalloweenModeOnOff");
        Assert.False(Shown("HalloweenPumpkins"));
        Assert.Equal("Normal", mixer.CurrentSnapshot.name);
    }

    [Fact]
    public void SettingsChosenInOneRunAreInForceInTheNext()
    {
        Run first = Run.AtMenu();
        // Five settings are changed and the host quits. The second run, built on the same
        // PrefsFile, must read them back.
        first.Cmd("click GameMaster.SwitchRules\nclick GameMaster.TurnMusicOnOff\nclick GameMaster.SwitchControls\nclick GameMaster.TurnHalloweenModeOnOff\nclick GameMaster.TurnSoundsOnOff");
        first.Host.Quit();

        // Passing the first run's prefs file replaces the fresh temporary file a run would
        // otherwise get.
        Run.AtMenu(first.PrefsFile);
        GameMaster gm = GameMaster.GM;
        Assert.True(gm.RulesFairRandom.activeSelf && gm.MusicUIObjectOFF.activeSelf && gm.ControlsLeft.activeSelf);
        Assert.True(gm.HalloweenUIObjectON.activeSelf && Shown("HalloweenPumpkins") && gm.SoundUIObjectOFF.activeSelf);
        Assert.True(Sources("MusicPlayer")[0].mute && Sources("AudioController")[0].mute);
    }

    [Fact]
    public void EraseDeletesEverySavedValueAndReloads()
    {
        Run run = Run.AtMenu();
        GameMaster old = GameMaster.GM;
        // Switching a rule first makes sure a saved key exists before the erase.
        run.Cmd("click GameMaster.SwitchRules\nclick GameMaster.DestroySavedInfoAndRestart");
        // Right after the click the keys are already gone, before any reload.
        Assert.False(PlayerPrefs.HasKey("RulesOption") || PlayerPrefs.HasKey("EOOSRArrayIndexes") || PlayerPrefs.HasKey("OneRoundHasBeenPlayed"));
        run.Cmd("wait 0.1");
        // After 0.1 s the scene has reloaded: a new GameMaster instance with strict rules, showing
        // the menu on level 0.
        Assert.NotSame(old, GameMaster.GM);
        Assert.True(GameMaster.GM.RulesStrict.activeSelf && Shown("MenuScreen") && Shown("Level0"));
    }
}
