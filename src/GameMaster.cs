/*
 * Runs one round of a two-fighter ragdoll brawl and the menus around it. Awake loads saved
 * settings from PlayerPrefs, sets which physics layers collide, freezes time and reads the round
 * number back from ScoreUIScript. Start syncs the menu toggles and then either shows the main menu
 * or starts the countdown coroutine. That coroutine calls PreStartLevel, which applies random
 * modifiers and fighter sizes in near-frozen time, and then StartLevel, which restores normal time
 * and sets LevelStarted. During play, keys, touch and AI calls all reach the same move methods,
 * which add torque to limb rigidbodies and a sideways force to the torso. When a fighter loses,
 * StartLevelEnding either shows the victory screen or reloads scene 0 for the next round.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

/*
    GameMaster functions basically as a multipurpose hub for things related to the game itself.
    
    Settings, gamemodes, audio, effects and such things are managed by other objects.
*/

public class GameMaster : MonoBehaviour {
    /// <summary>
    /// Gets a new colour scheme at each countdown and switches the loser to losing colours in
    /// GameLostByPlayerOne/Two.
    /// </summary>
    public HueRandomizer HueRandomizerScript;
    
    /// <summary>
    /// Root objects of each fighter. PreStartLevel scales and offsets them by difficulty, and
    /// ReleaseGrabP1/P2 forward to them.
    /// </summary>
    public PlayerParent P1Parent;
    public PlayerParent P2Parent;

    /// <summary>
    /// Switched off in Start and switched on again in PreStartLevel, so these objects appear only
    /// once a round is under way.
    /// </summary>
    public GameObject[] ObjectsToEnableAtRoundStart;
    /// <summary>
    /// Switched off in StartLevelEnding as soon as a round is decided.
    /// </summary>
    public GameObject[] ObjectsToDisableAtRoundEnd;

    /// <summary>
    /// Sprite pickers whose chosen indexes SetEOOSR stores under the PlayerPrefs key
    /// "EOOSRArrayIndexes", so a mid-match scene reload shows the same sprites.
    /// </summary>
    public EnableOnlyOneSpriteRenderer[] BothPlayersEOOSRArray;
    
    /// <summary>
    /// Parallel to BothPlayersEOOSRArray: entry i holds the sprite index of picker i.
    /// </summary>
    private int[] EOOSRArrayIndexes;

    /// <summary>
    /// PlaceStrikeParticles fires the strike and explosion effects at the same point; the victory
    /// effect is placed on the winner's torso.
    /// </summary>
    public PlaceParticles PlaceStrikeParticlesScript;
    public PlaceParticles PlaceExplosionParticlesScript;
    public PlaceParticles PlaceVictoryParticlesScript;

    /// <summary>
    /// Hand grabbers. Their grabbing-joint state cancels the torso push in the Move methods, raises
    /// that hand's arm torque, and tells whether a fighter holds the opponent.
    /// </summary>
    public Grabber GrabberP1LeftHand;
    public Grabber GrabberP1RightHand;
    public Grabber GrabberP2LeftHand;
    public Grabber GrabberP2RightHand;

    /// <summary>
    /// ON/OFF pairs of menu toggles. Each pair is kept with one object active to mirror the muted
    /// state in AudioController or MusicPlayer.
    /// </summary>
    public GameObject SoundUIObjectON;
    public GameObject SoundUIObjectOFF;

    public GameObject MusicUIObjectON;
    public GameObject MusicUIObjectOFF;

    public GameObject AnnouncerUIObjectON;
    public GameObject AnnouncerUIObjectOFF;

    public GameObject HalloweenUIObjectON;
    public GameObject HalloweenUIObjectOFF;

    /// <summary>
    /// Control-layout pictures. Exactly one of the three is shown, matching OneHandControlsOn and
    /// OneHandControlsOnRightSide.
    /// </summary>
    public GameObject ControlsBoth;
    public GameObject ControlsLeft;
    public GameObject ControlsRight;

    /// <summary>
    /// Shown only under strict rules (RulesOption 0). Under either random rule set,
    /// DifficultyRandomText replaces all three.
    /// </summary>
    public GameObject DifficultyEasy;
    public GameObject DifficultyMedium;
    public GameObject DifficultyHard;

    public GameObject RulesCustom;
    public GameObject RulesStrict;
    public GameObject RulesFairRandom;
    public GameObject RulesTotallyRandom;
    public GameObject DifficultyRandomText;

    public GameObject RulesStrictWeb;
    public GameObject RulesFairRandomWeb;
    public GameObject RulesTotallyRandomWeb;

    public GameObject SoundUIObjectONWeb;
    public GameObject SoundUIObjectOFFWeb;

    public GameObject MusicUIObjectONWeb;
    public GameObject MusicUIObjectOFFWeb;
    
    /// <summary>
    /// Hint texts chosen in SetControlsAndHowTo from the layout, the player count and
    /// UsingWebglSetup.
    /// </summary>
    public GameObject HoldButtonTextP1Left;
    public GameObject HoldButtonTextP1Right;
    public GameObject HoldButtonTextP2;
    public GameObject HoldButtonInstructionWebglP1;
    public GameObject HoldButtonInstructionWebglP2;
    public GameObject PointerP2;

    public GameObject ReplayButton;

    public GameObject FightText;

    public GameObject ReadyText;

    /// <summary>
    /// Keyboard presses in FixedUpdate are forwarded here, so the on-screen buttons react to keys
    /// as if touched.
    /// </summary>
    public TouchControl TouchControlScript;
    
    /// <summary>
    /// Saved under "IsTwoPlayerGame". It gates arrow-key control of P2 and its turn sounds, blocks
    /// AIMoveLeft/AIMoveRight, and turns off the CPU strength penalty.
    /// </summary>
    private bool IsTwoPlayerGame = false;
    
    private float WindForce = 0f;
    
    /// <summary>
    /// Awake replaces this initial value with the saved "RulesOption", writing 0 the first time, so
    /// a fresh install starts on strict rules.
    /// </summary>
    private int RulesOption = 1; // 0 strict rules, 1 fair random (useful), 2 Totally random (not so useful)
    
    public ScoreUI ScoreUIScript;
    
    /// <summary>
    /// Both are taken from this same GameObject in Awake.
    /// </summary>
    private CameraShake CamShakeScript;
    private CameraController CameraControllerScript;

    /// <summary>
    /// Static instance set in Awake, through which other scripts reach this object.
    /// </summary>
    public static GameMaster GM;
    
    public GameObject P1Head;
    public GameObject P2Head;

    public Rigidbody2D P1TorsoRB;
    public Rigidbody2D P2TorsoRB;

    /// <summary>
    /// The winner's torso. It is set just before StartLevelEnding so that StartEndingSlomo zooms
    /// the camera onto it.
    /// </summary>
    private GameObject LevelEndingZoomObject;

    /// <summary>
    /// Limb bodies that the Move*Leg/Move*Arm helpers spin with AddTorque.
    /// </summary>
    public Rigidbody2D LeftLegP1Rigidbody;
    public Rigidbody2D RightLegP1Rigidbody;

    public Rigidbody2D LeftArmP1Rigidbody;
    public Rigidbody2D RightArmP1Rigidbody;

    public Rigidbody2D LeftLegP2Rigidbody;
    public Rigidbody2D RightLegP2Rigidbody;

    public Rigidbody2D LeftArmP2Rigidbody;
    public Rigidbody2D RightArmP2Rigidbody;

    /// <summary>
    /// Direction-burst counters. Each StartMoving call raises its own counter and clears the
    /// opposite one. While a counter equals MultipleClickPowerUpMaxClicks, another burst that way
    /// is refused until Update resets it.
    /// </summary>
    private int P1LastTurnsTowardsLeft = 0;    
    private int P2LastTurnsTowardsLeft = 0;

    private int P1LastTurnsTowardsRight = 0;
    private int P2LastTurnsTowardsRight = 0;

    /// <summary>
    /// Time since the last burst in that direction. Update adds deltaTime until it reaches
    /// MultipleClickResetTime and then zeroes the counter; for example, a left burst is blocked for
    /// about 0.3 s.
    /// </summary>
    private float P1LastTurnsTowardsLeftTimer = 0;
    private float P2LastTurnsTowardsLeftTimer = 0;

    private float P1LastTurnsTowardsRightTimer = 0;
    private float P2LastTurnsTowardsRightTimer = 0;
    
    /// <summary>
    /// With 1, each direction allows a single burst per reset window.
    /// </summary>
    private int MultipleClickPowerUpMaxClicks = 1;
    
    /// <summary>
    /// Base torque scale. A held key on a medium leg gives 4150 × 3 × 0.018 × 1 = 224.1 per physics
    /// step.
    /// </summary>
    private float MovementTorqueForce = 4150f;
    
    private float MultipleClickResetTime = 0.3f;
    
    /// <summary>
    /// Applied to an arm whose own hand has an active grab joint;
    /// AdditionalGrabbingTorqueMultiplierForWrestling adds to it when the grab is on the opponent.
    /// </summary>
    private float GrabbingTorqueMultiplier = 2.75f;
    private float AdditionalGrabbingTorqueMultiplierForWrestling = 1.2f;
    
    /// <summary>
    /// Applied once for each of armless, legless and headless, so armless and legless together give
    /// 0.8 × 0.8 = 0.64 of the push.
    /// </summary>
    private float ReducedMovementMultiplier = 0.8f;

    /// <summary>
    /// Torso push per second of fixed time. The move-left methods negate the whole vector, so a
    /// left push is (-5600, 50) and a right push is (5600, -50).
    /// </summary>
    private Vector2 MovementAddedForce = new Vector2(5600f, -50f);
    /// <summary>
    /// Scales the push by |x| × 0.075 once the torso is more than 1 unit away on the far side. At x
    /// = 4 that is 0.3 of the normal push; at x = 20 it is 1.5.
    /// </summary>
    private float MovementAddedForceDistanceMultiplier = 0.075f;

    /// <summary>
    /// Values restored after pauses, freeze frames and the countdown. The ending slow motion
    /// derives its values from these.
    /// </summary>
    private float TimeScaleNormally = 1f;
    private float FixedDeltaTimeNormally = 0.018f;

    /// <summary>
    /// Set again every Update by DetermineGrabbing and read through
    /// GetP1TryingToGrab/GetP2TryingToGrab.
    /// </summary>
    private bool P1TryingToGrab = false;
    private bool P2TryingToGrab = false;

    private bool Paused = false;

    /// <summary>
    /// Becomes true in StartLevel. It enables FixedUpdate input and pausing.
    /// </summary>
    private bool LevelStarted = false;

    private bool GameIsOver = false;

    public GameObject ReadyScreen;
    public GameObject MenuScreen;
    public GameObject VisibleAfterGameStart;
    public GameObject SettingsScreen;
    public GameObject PauseMenu;
    public GameObject VictoryScreenMain;
    public GameObject HowToScreen;
    public GameObject SettingsGameplay;
    public GameObject SettingsAudio;
    public GameObject SettingsInfo;
    public GameObject VictoryScreenNormalText;
    public GameObject VictoryScreenFLAWLESSText;
    public GameObject VictoryScreenDEFEATText;
    public GameObject VictoryScreenFlawlessDefeat;

    /// <summary>
    /// Set once a loser is reported. It stops a second GameLostByPlayer call from scoring twice and
    /// blocks pausing afterwards.
    /// </summary>
    private bool LevelEnded = false;

    /// <summary>
    /// Loaded from PlayerPrefs in Awake when saved.
    /// </summary>
    private int ScreenshotNumber = 0;

    /// <summary>
    /// Chance per frame that the fighter's grab flag is true. Awake draws it between 0.7 and 0.9,
    /// so one fighter may be grabbier than the other for the whole scene.
    /// </summary>
    private float GrabbernessP1;
    private float GrabbernessP2;

    /// <summary>
    /// Hidden in Start and shown for the match winner on the victory screen.
    /// </summary>
    public GameObject[] P1AppearAtVictory;
    public GameObject[] P2AppearAtVictory;

    /// <summary>
    /// StartLevel picks two different lines, one for each fighter. CheckForHalloweenAtRoundStart
    /// replaces the array with OneLinersHW when Halloween mode is on.
    /// </summary>
    private string[] OneLiners = new string[] { "COME AT ME BRO!", "COME GET SOME!", "READY FOR A WHOOPING!?",
        "NICE PANTS, PANTSY!", "PUNCHY-KICKY TIME!", "I KNOW YOU ARE, BUT WHAT AM I!?", "SHOW ME WHAT YOU GOT!",
        "FISTS, ACTIVATE!", "YOUR MOM!", "YOU WILL REGRET THIS!", "SHUT UP!", "HOW'S THE UGLYNESS, UGLY FACE!?",
        "MY DAD COULD BEAT YOUR DAD!", "YOU'RE STUPID!", "YOU LOOK SMART... NOT!", "TAKES ONE TO KNOW ONE!",
        "HE WHO SAYS IT, IS IT!", "SCARED YET, SCAREDY-CAT!?", "LALALA, CAN'T HEAR YOU!",
        "QUIT BEING SO DUMB, DUMBHEAD!", "WHAT'S UP!? WHAT'S UP!?", "BRING IT ON!", "NO ONE CARES!",
        "NERD MUCH, YOU NERD!?", "JUST YOU TRY!", "YOU EVEN LIFT, BRO!?", "ME SMASH!",
        "WIMP!", "LOOSEER!", "ME BIG, YOU SMALL!", "AS IF!", "YOU SHALL NOT PASS!" };

    /// <summary>
    /// Used by ShowCelebrationDialogue, which is limited by DialogueCounter.
    /// </summary>
    private string[] Celebrations = new string[] { "HOW DO YOU LIKE THAT!?", "I LIKE MINE CRISPY!",
        "THAT'S WHAT YOU GET!", "HAD ENOUGH!?",
        "WHO'S UGLY NOW!?", "NOT SO TOUGH NOW, ARE YOU!?", "FEELING SORRY YET!?", "I WARNED YOU!",
        "BUUUURN!", "IDIOT!", "BOOM BABY!", "HAHAA!", "GOTCHA!", "HOOAH!", "THAT'S GONNA HURT IN THE MORNING!",
        "ARE YOU EVEN TRYING?", "GONNA HAVE TO DO BETTER THAN THAT!",
        "PATHETIC!", "YOU WEAKLING!", "MAN UP!", "YOU MAD, BRO!?", "GROW A PEAR!"};

    /// <summary>
    /// GetRandomStrikeString picks one of these uniformly.
    /// </summary>
    private string[] StrikeStrings = new string[] { "POW!", "SMACK!", "KAPOW!", "CRUNCH!", "BANG!", "KABOOM!", "SPLATT!", "THWACK!", "THUNK!",
                                                    "ZOINK!", "WHACK!", "WHAMM!", "ZAP!", "KLONK!", "BOOM!", "THUBB!", "KABLAAM!" };

    /// <summary>
    /// Title, prefix and suffix pools for GetWinnerName. The Halloween pools below replace them at
    /// round start when that mode is on.
    /// </summary>
    private string[] NameTitles = { "LORD", "MR.", "MAJOR", "BARON", "SIR", "CAPTAIN", "SUPER", "COMMANDER", "OFFICER", "PROFESSOR", "DR.",
        "DUKE", "CHIEF", "JUDGE", "ADMIRAL", "SERGEANT", "MOSTLY"};

    private string[] NamePrefixes = { "SWIRLY", "GREAT", "MACHO", "GRIZZLY", "COOL", "BRAWNY", "TOUGH", "SPINNY", "MEGA", "PUNCHY", "RUDE",
        "GRUESOME", "GRABBY", "KICKY", "SPEEDY", "ANGRY", "GROOVY", "LONE", "SOLID", "FISTY", "STEEL", "GOLDEN", "MECHANICAL", "PANTSY",
        "ICY", "BIG", "MEAN", "SWAGGY", "BRUTAL", "SMASHY", "IMMOVABLE", "ROUGH", "MOODY", "TOTAL", "MAGICAL", "FATAL", "ULTIMATE", "SWINGY",
        "DIAMOND", "GIANT", "STRANGE", "MAD", "BAD", "FABULOUS", "MARVELOUS", "SAVAGE", "DOUBLE", "TRIPLE", "RIGHTEOUS", "PARTY", "VORPAL",
        "REAL", "ENORMOUS", "HUGE", "TINY", "JUMPY", "NOTORIOUS", "FURIOUS", "SUPREME", "POMPOUS", "SCHWIFTY", "CLASSY"};

    private string[] NameSuffixes = { "MAN", "BOY", "EXTREME", "GUY", "FELLOW", "GRABBER", "PUNCHER", "KICKER", "MUSCLES", "DYNAMITE",
        "BRO", "CLAWS", "WOLF", "BEAR", "WOLVERINE", "FISTS", "TURRET", "MACHINE", "PANTS", "DUDE", "MONSTER", "MULLET", "HOUND", "BRUTE",
        "SMASHER", "HAVOC", "BRAWLER", "STRIKER", "FAIRY", "TWISTER", "FURY", "WARRIOR", "CANNON", "HAMMER", "STOMPER", "KID", "CLONE", "BOT",
        "BEAST", "MASTER", "BLASTER", "BLOKE"};

    /// <summary>
    /// Counts down in every Update. ShowCelebrationDialogue fires only at 0 or below and then
    /// refills it from DialogueCounterMax.
    /// </summary>
    private float DialogueCounter = 3f;
    private float DialogueCounterMax = 3f;

    /// <summary>
    /// Compared with both scores to detect a fresh match (both equal it) and to choose the flawless
    /// texts at match end.
    /// </summary>
    private int ScoreNeededToWin = 3;

    /// <summary>
    /// Computed in Awake from the two scores. It indexes RoundNumbersAsStrings, and plus one it is
    /// passed to PlayRoundBeginningVoice.
    /// </summary>
    private int RoundNumber = 1; // 1, 2, 3;

    private string[] RoundNumbersAsStrings = { "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX" };

    /// <summary>
    /// Two flags for three layouts: off means both hands, on with RightSide false means left only,
    /// on with RightSide true means right only.
    /// </summary>
    private bool OneHandControlsOn = false;
    private bool OneHandControlsOnRightSide = true;

    /// <summary>
    /// Named for P2 but applied to both fighters in PreStartLevel, indexed by difficulty 0, 1 or 2.
    /// The offset is added to the fighter's current position.
    /// </summary>
    private Vector3 P2SmallPosition = new Vector3(0f, -0.3f, 0f);
    private Vector3 P2MediumPosition = new Vector3(0f, 0f, 0f);
    private Vector3 P2LargePosition = new Vector3(0f, 0.2f, 0f);

    private Vector3 P2SmallScale = new Vector3(8.5f, 8.5f, 8.5f);
    private Vector3 P2MediumScale = new Vector3(10f, 10f, 10f);
    private Vector3 P2LargeScale = new Vector3(11.5f, 11.5f, 11.5f);

    // P2 difficult levels
    private int P1DifficultyLevel = 1;
    /// <summary>
    /// Saved under "DifficultyLevel". ChooseRandomEvents overwrites it for one round without
    /// saving, and P1DifficultyLevel changes only there. Both index DifficultyStrengthMultipliers,
    /// so they must stay within 0..2.
    /// </summary>
    private int DifficultyLevel = 1;
    private float[] DifficultyStrengthMultipliers = new float[] { 0.5f, 1f, 1.25f };

    /// <summary>
    /// Modifier flags set by ChooseRandomEvents and applied by MakeMostRandomEventsHappen. The
    /// movement helpers read them to scale force and torque.
    /// </summary>
    private bool P1IsArmless = false;
    private bool P1IsLegless = false;
    private bool P1HasBigHead = false;
    private bool P1HasGorillaArms = false;
    private bool P1IsHeadless = false;

    private bool P2IsArmless = false;
    private bool P2IsLegless = false;
    private bool P2HasBigHead = false;
    private bool P2HasGorillaArms = false;
    private bool P2IsHeadless = false;

    /// <summary>
    /// At its value of 1 it leaves arm torque unchanged for legless fighters.
    /// </summary>
    private float LeglessArmStrengthMultiplier = 1f;

    /// <summary>
    /// Boosts leg torque of armless fighters, unless they are also headless.
    /// </summary>
    private float ArmlessLegStrengthMultiplier = 1.3f;

    private float GorillaArmsStrengthMultiplier = 1.85f;

    private float HeadlessStrengthMultiplier = 0.75f;

    /// <summary>
    /// Weakens P2's limbs in single-player games while either fighter holds the other.
    /// </summary>
    private float CPUStrengthMultiplier = 0.975f;

    private bool IsSlippery = false;
    private bool IsBats = false;
    private bool IsBouncy = false;
    private bool IsRainingHeads = false;

    /// <summary>
    /// Disabled for armless or legless fighters and rescaled for gorilla arms in
    /// MakeMostRandomEventsHappen.
    /// </summary>
    public GameObject[] P1ArmObjects;
    public GameObject[] P1LegObjects;
    public GameObject[] P2ArmObjects;
    public GameObject[] P2LegObjects;

    /// <summary>
    /// Round-start labels. Awake empties them so AddToRandomnessRoundStartText can use their length
    /// to add separators and WriteRandomnessText can detect an unmodified fighter.
    /// </summary>
    public Text RandomnessRoundStartTextNeutral;
    public Text RandomnessRoundStartTextP1;
    public Text RandomnessRoundStartTextP2;

    public GameObject[] SteamObjectsToDisable;
    public GameObject[] SteamObjectsToENABLE;
    public ParticleSystem[] ParticlesToResizeForSteam;

    /// <summary>
    /// Picks the WebGL hint objects instead of the hold-button texts in SetControlsAndHowTo.
    /// </summary>
    private bool UsingWebglSetup = false;

    /// <summary>
    /// Grows by 0.2 per IncreaseStrikeForceMultiplier call while under 6. Because the check comes
    /// before the add, the value can end up to one step past 6.
    /// </summary>
    private float StrikeForceMultiplierP1 = 1f;
    private float StrikeForceMultiplierP2 = 1f;

    private float AmountToAddToStrikeForceMultiplierPerStrike = 0.2f;
    private float MaxStrikeForceMultiplier = 6f;

    /// <summary>
    /// Scene start time used by the ad timer. SecondsBetweenAds is the total play time, across
    /// scene loads, that passes before another ad is shown.
    /// </summary>
    private float TimeAtGameStart = 0f;
    private float SecondsBetweenAds = 100f;

    /// <summary>
    /// Awake overwrites this with the saved value, or with false when nothing is saved.
    /// </summary>
    private bool HalloweenModeIsOn = true;
    private string[] NameTitlesHW = new string[] { "LORD", "MR.", "COUNT", "BARON", "SIR", "DR.", "MASTER" };

    private string[] NamePrefixesHW = new string[] { "GRUESOME", "STRANGE", "FURIOUS", "SCARY", "UNNATURAL", "PECULIAR", "FORGOTTEN", "ABNORMAL",
        "ACCURSED", "ELDRITCH", "HIDEOUS", "LOATHSOME", "NAMELESS", "INDESCRIBABLE", "DARK", "SINISTER", "DOOMED"};

    private string[] NameSuffixesHW = new string[] { "HORROR", "CLAWS", "MONSTER", "HOUND", "HAVOC", "BEAST", "FREAK", "SPECTRE", "MADNESS",
        "SHADOW", "SHADE", "SPIRIT", "THING", "LURKER" };

    private string[] OneLinersHW = new string[] { "NICE MASK, MASK FACE!", "WELL, AREN'T YOU SCARY.", "THAT MASK IS AN IMPROVEMENT.",
        "YOU LOOK SCARIER WITHOUT THE MASK!", "BOOOO!", "LIKE YOU'VE JUST SEEN A GHOST!", "SCARED MUCH, SCARYFACE!", "WHAT ARE YOU SUPPOSED TO BE?",
        "RAWR!", "YOU LOOK CUDDLY.", "SCARED OF THE DARK?", "OH, I'M TERRIFIED... NOT!", "MWUAHAHAA!", "NICE FACE YOU GOT THERE!"};

    /// <summary>
    /// Switched on or off with Halloween mode by SwitchHalloweenAssetsOnOff.
    /// </summary>
    public GameObject[] SwitchOnForHalloweenMode;

    // Awake is always called before any Start functions
    void Awake() {
        // GameMaster singleton
        if (GM != null) {
            // Destroy removes only this component and takes effect later, so the rest of Awake
            // still runs on this instance.
            Destroy(this);
        } else {
            GM = this;
        }

        // Time stays frozen until the countdown. PreStartLevel sets 0.001 and StartLevel sets
        // TimeScaleNormally, which is why the countdown waits on real time.
        Time.timeScale = 0f;
        Time.fixedDeltaTime = FixedDeltaTimeNormally;

        CamShakeScript = GetComponent<CameraShake>();
        CameraControllerScript = GetComponent<CameraController>();

        // Both values are drawn once here and then used by DetermineGrabbing for every frame of
        // this scene.
        GrabbernessP1 = UnityEngine.Random.Range(0.7f, 0.9f);
        GrabbernessP2 = UnityEngine.Random.Range(0.7f, 0.9f);
        
        // Set Collisions between layers
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P1"), LayerMask.NameToLayer("P1"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P2"), LayerMask.NameToLayer("P2"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithPlayers"), LayerMask.NameToLayer("P1"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithPlayers"), LayerMask.NameToLayer("P2"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Grabbable"), LayerMask.NameToLayer("Grabbable"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithGrabbable"), LayerMask.NameToLayer("Grabbable"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithPlayers"), LayerMask.NameToLayer("NoCollisionWithGrabbable"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithPlayers"), LayerMask.NameToLayer("Grabbable"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollisionWithPlayers"), LayerMask.NameToLayer("NoCollisionWithPlayers"));

        Application.targetFrameRate = 30;

        // Keeps the screenshot counter running across sessions.
        if (PlayerPrefs.HasKey("ScreenshotNumber")) {
            ScreenshotNumber = PlayerPrefs.GetInt("ScreenshotNumber");
        }

        // Needed to init all screens correctly.
        VisibleAfterGameStart.SetActive(true);
        MenuScreen.SetActive(true);
        SettingsScreen.SetActive(true);
        PauseMenu.SetActive(true);
        VictoryScreenMain.SetActive(true);
        HowToScreen.SetActive(true);
        SettingsGameplay.SetActive(true);
        SettingsAudio.SetActive(true);
        SettingsInfo.SetActive(true);

        VisibleAfterGameStart.SetActive(false);
        MenuScreen.SetActive(false);
        SettingsScreen.SetActive(false);
        PauseMenu.SetActive(false);
        VictoryScreenMain.SetActive(false);
        HowToScreen.SetActive(false);
        SettingsAudio.SetActive(false);
        SettingsInfo.SetActive(false);

        // Round number in "Round X!"
        RoundNumber = 6 - ScoreUIScript.GetScoreP1() - ScoreUIScript.GetScoreP2();
        if (RoundNumber == 4) {
            ReadyText.GetComponent<Text>().text = "FINAL ROUND!";
        } else {
            ReadyText.GetComponent<Text>().text = "ROUND " + RoundNumbersAsStrings[RoundNumber] + "!";
        }
       
        // On first run each missing preference is written with a default and then read back, so
        // later loads find the key.
        if (PlayerPrefs.HasKey("OneHandControlsOn")) {
            OneHandControlsOn = PlayerPrefsX.GetBool("OneHandControlsOn");
        } else {
            PlayerPrefsX.SetBool("OneHandControlsOn", false);
            OneHandControlsOn = PlayerPrefsX.GetBool("OneHandControlsOn");
        }

        if (PlayerPrefs.HasKey("OneHandControlsOnRightSide")) {
            OneHandControlsOnRightSide = PlayerPrefsX.GetBool("OneHandControlsOnRightSide");
        } else {
            PlayerPrefsX.SetBool("OneHandControlsOnRightSide", false);
            OneHandControlsOnRightSide = PlayerPrefsX.GetBool("OneHandControlsOnRightSide");
        }

        if (PlayerPrefs.HasKey("IsTwoPlayerGame")) {
            IsTwoPlayerGame = PlayerPrefsX.GetBool("IsTwoPlayerGame");
        } else {
            PlayerPrefsX.SetBool("IsTwoPlayerGame", IsTwoPlayerGame);
        }
        
        // Must come after both control flags and IsTwoPlayerGame are loaded, since the layout and
        // hint objects depend on all three.
        SetControlsAndHowTo();

        // Defaults to 1, the medium entry of DifficultyStrengthMultipliers.
        if (PlayerPrefs.HasKey("DifficultyLevel")) {
            DifficultyLevel = PlayerPrefs.GetInt("DifficultyLevel");
        } else {
            PlayerPrefs.SetInt("DifficultyLevel", 1);
            DifficultyLevel = PlayerPrefs.GetInt("DifficultyLevel");
        }

        if (PlayerPrefs.HasKey("RulesOption")) {
            RulesOption = PlayerPrefs.GetInt("RulesOption");
        } else {
            PlayerPrefs.SetInt("RulesOption", 0);
            RulesOption = PlayerPrefs.GetInt("RulesOption");
        }

        if (PlayerPrefs.HasKey("HalloweenModeIsOn")) {
            HalloweenModeIsOn = PlayerPrefsX.GetBool("HalloweenModeIsOn");
        } else {
            HalloweenModeIsOn = false;
            PlayerPrefsX.SetBool("HalloweenModeIsOn", HalloweenModeIsOn);
        }

        // Clears the round-start labels so no text is left over before WriteRandomnessText appends
        // to them.
        RandomnessRoundStartTextNeutral.text = string.Empty;
        RandomnessRoundStartTextP1.text = string.Empty;
        RandomnessRoundStartTextP2.text = string.Empty;
    }

    void Start() {
        // When either score has dropped to 0 or below, the match is over. This resets scores
        // (possibly showing an ad) and reloads scene 0.
        if (ScoreUIScript.GetScoreP1() <= 0 || ScoreUIScript.GetScoreP2() <= 0) {
            RestartWithZeroPoints();
        }

        ReplayButton.SetActive(false);

        FightText.SetActive(false);

        // Each toggle pair is set from the saved state of the music and audio singletons.
        if (MusicPlayer.MP.GetMusicIsMuted()) {
            MusicUIObjectON.SetActive(false);
            MusicUIObjectOFF.SetActive(true);
        } else {
            MusicUIObjectON.SetActive(true);
            MusicUIObjectOFF.SetActive(false);
        }
        
        if (AudioController.AC.GetAnnouncerIsMuted()) {
            AnnouncerUIObjectON.SetActive(false);
            AnnouncerUIObjectOFF.SetActive(true);
        } else {
            AnnouncerUIObjectON.SetActive(true);
            AnnouncerUIObjectOFF.SetActive(false);
        }

        // With sound effects muted, the announcer toggle shows OFF whatever its own state. It
        // shows ON again only when both are unmuted.
        if (AudioController.AC.GetSoundFXAreMuted()) {
            SoundUIObjectON.SetActive(false);
            SoundUIObjectOFF.SetActive(true);
            AnnouncerUIObjectON.SetActive(false);
            AnnouncerUIObjectOFF.SetActive(true);
        } else {
            SoundUIObjectON.SetActive(true);
            SoundUIObjectOFF.SetActive(false);
            if (!AudioController.AC.GetAnnouncerIsMuted()) {
                AnnouncerUIObjectON.SetActive(true);
                AnnouncerUIObjectOFF.SetActive(false);
            }
        }

        if (!HalloweenModeIsOn) {
            HalloweenUIObjectON.SetActive(false);
            HalloweenUIObjectOFF.SetActive(true);
        } else {
            HalloweenUIObjectON.SetActive(true);
            HalloweenUIObjectOFF.SetActive(false);
        }

        // The same label logic is repeated in SwitchRules and SwitchDifficulty; all three must
        // stay in step.
        if (RulesOption > 0) {
            // Show random text instead of easy/med/hard
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(true);
        } else if (DifficultyLevel == 0) {
            DifficultyEasy.SetActive(true);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else if (DifficultyLevel == 1) {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(true);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(true);
            DifficultyRandomText.SetActive(false);
        }

        // 0 = strict, 1 regular, 2 totaly random
        if (RulesOption == 0) {
            RulesStrict.SetActive(true);
            RulesFairRandom.SetActive(false);
            RulesTotallyRandom.SetActive(false);           
        } else if (RulesOption == 1) {
            RulesStrict.SetActive(false);
            RulesFairRandom.SetActive(true);
            RulesTotallyRandom.SetActive(false);
        } else {
            RulesStrict.SetActive(false);
            RulesFairRandom.SetActive(false);
            RulesTotallyRandom.SetActive(true);
        }

        // Initial object disable through arrays, to make the Inspector cleaner
        for (int i = 0; i < ObjectsToEnableAtRoundStart.Length; i++) {
            ObjectsToEnableAtRoundStart[i].SetActive(false);
        }

        // Runs after the score checks above have left valid scores, because it uses the scores to
        // decide whether to reuse saved sprite indexes.
        SetEOOSR();

        for (int i = 0; i < P1AppearAtVictory.Length; i++) {
            P1AppearAtVictory[i].SetActive(false);
        }

        for (int i = 0; i < P2AppearAtVictory.Length; i++) {
            P2AppearAtVictory[i].SetActive(false);
        }

        // Both scores at ScoreNeededToWin means a new match, so the menu is shown and the
        // countdown waits for StartGameP1/P2. Any other scores mean a reload between rounds, and
        // the countdown starts at once.
        if (ScoreUIScript.GetScoreP1() == ScoreNeededToWin && ScoreUIScript.GetScoreP2() == ScoreNeededToWin) {
            VisibleAfterGameStart.SetActive(false);
            MenuScreen.SetActive(true);
        } else {
            StartCoroutine(StartCountDownToRoundStart());
        }

        if (ScoreUIScript.GetScoreP1() <= 0 || ScoreUIScript.GetScoreP2() <= 0) {
            RestartWithZeroPoints();
        }

        HowToScreen.SetActive(true);

        // Starts this scene's share of the ad timer. The key is created at 0 so CheckIfTimeForAnAd
        // and StoreTimeSinceLatestAd can read it.
        TimeAtGameStart = Time.time;
        if (!PlayerPrefs.HasKey("TimeAfterLatestAd")) {
            PlayerPrefs.SetFloat("TimeAfterLatestAd", 0f);
        }

        // Applies the saved Halloween setting to objects and music when the scene starts.
        SwitchHalloweenAssetsOnOff();
    }

    void Update() {
        // Runs on scaled time, so the celebration cooldown stops while paused or frozen.
        DialogueCounter -= Time.deltaTime;

        // Pausing and restarting
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape)) {
            PauseGame();
        }

        // Powerup reset timers
        if (P1LastTurnsTowardsLeft >= 1 && P1LastTurnsTowardsLeftTimer < MultipleClickResetTime) {
            P1LastTurnsTowardsLeftTimer += Time.deltaTime;
        } else if (P1LastTurnsTowardsLeft >= 1) {
            P1LastTurnsTowardsLeft = 0;
        }

        if (P1LastTurnsTowardsRight >= 1 && P1LastTurnsTowardsRightTimer < MultipleClickResetTime) {
            P1LastTurnsTowardsRightTimer += Time.deltaTime;
        } else if (P1LastTurnsTowardsRight >= 1) {
            P1LastTurnsTowardsRight = 0;
        }

        if (P2LastTurnsTowardsLeft >= 1 && P2LastTurnsTowardsLeftTimer < MultipleClickResetTime) {
            P2LastTurnsTowardsLeftTimer += Time.deltaTime;
        } else if (P2LastTurnsTowardsLeft >= 1) {
            P2LastTurnsTowardsLeft = 0;
        }

        if (P2LastTurnsTowardsRight >= 1 && P2LastTurnsTowardsRightTimer < MultipleClickResetTime) {
            P2LastTurnsTowardsRightTimer += Time.deltaTime;
        } else if (P2LastTurnsTowardsRight >= 1) {
            P2LastTurnsTowardsRight = 0;
        }

        // Draws both fighters' grab flags again every frame.
        DetermineGrabbing();
    }

    void FixedUpdate() {
        // Movement and grabbing
        if (LevelStarted) {
            // A held key gives the steady push; the key-down branch below adds the one-off burst.
            if (Input.GetKey(KeyCode.A)) {
                MoveLeftP1();
            } else if (Input.GetKey(KeyCode.D)) {
                MoveRightP1();
            }

            // Powerup mid-flight
            if (Input.GetKeyDown(KeyCode.A)) {
                // Checked here as well as inside StartMovingLeftP1, so the touch button is not
                // pressed when the burst is refused.
                if (P1LastTurnsTowardsLeft < MultipleClickPowerUpMaxClicks) {
                    StartMovingLeftP1();
                    TouchControlScript.P1LeftButtonPress();
                }
            }

            if (Input.GetKeyUp(KeyCode.A)) {
                TouchControlScript.P1LeftButtonUp();
            }

            if (Input.GetKeyDown(KeyCode.D)) {
                if (P1LastTurnsTowardsRight < MultipleClickPowerUpMaxClicks) {
                    StartMovingRightP1();
                    TouchControlScript.P1RightButtonPress();
                }
            }

            if (Input.GetKeyUp(KeyCode.D)) {
                TouchControlScript.P1RightButtonUp();
            }

            // Arrow control for testing
            if (Input.GetKey(KeyCode.LeftArrow)) {
                if (IsTwoPlayerGame) {
                    MoveLeftP2();
                }
            } else if (Input.GetKey(KeyCode.RightArrow)) {
                if (IsTwoPlayerGame) {
                    MoveRightP2();
                }
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                if (P2LastTurnsTowardsLeft < MultipleClickPowerUpMaxClicks) {
                    if (IsTwoPlayerGame) {
                        StartMovingLeftP2();

                        TouchControlScript.P2LeftButtonPress();
                    }
                }
            }

            // Key releases are forwarded even in single-player games, so the on-screen button is
            // always released.
            if (Input.GetKeyUp(KeyCode.LeftArrow)) {
                TouchControlScript.P2LeftButtonUp();
            }

            if (Input.GetKeyDown(KeyCode.RightArrow)) {
                if (P2LastTurnsTowardsRight < MultipleClickPowerUpMaxClicks) {
                    if (IsTwoPlayerGame) {
                        StartMovingRightP2();
                        TouchControlScript.P2RightButtonPress();
                    }
                }
            }

            if (Input.GetKeyUp(KeyCode.RightArrow)) {
                TouchControlScript.P2RightButtonUp();
            }
        }
    }

    public bool GetUsingWebglSetup() {
        return UsingWebglSetup;
    }

    /// <summary>
    /// Overwrites the name and taunt pools in this instance. Nothing here puts the normal pools
    /// back, so a switch back to normal shows in the lists only after the scene is loaded again.
    /// </summary>
    private void CheckForHalloweenAtRoundStart() {
        if (HalloweenModeIsOn) {
            NamePrefixes = NamePrefixesHW;
            NameSuffixes = NameSuffixesHW;
            NameTitles = NameTitlesHW;
            OneLiners = OneLinersHW;
        }
    }

    /// <summary>
    /// Picks hint objects and the touch layout. In two-player mode the P1 left text and the P2 text
    /// replace the per-layout hints, and the touch layout follows the one-hand flags in every mode.
    /// </summary>
    private void SetControlsAndHowTo() {
        // Webgl modifier
        if (UsingWebglSetup) {
            HoldButtonTextP1Left.SetActive(false);
            HoldButtonTextP1Right.SetActive(false);
            HoldButtonTextP2.SetActive(false);

            if (IsTwoPlayerGame) {
                HoldButtonInstructionWebglP2.SetActive(true);
            } else {
                HoldButtonInstructionWebglP2.SetActive(false);
            }
            
            HoldButtonInstructionWebglP1.SetActive(true);
        } else { // Regular mode
            HoldButtonInstructionWebglP1.SetActive(false);
            HoldButtonInstructionWebglP2.SetActive(false);

            // Controlls settings
            if (!OneHandControlsOn) { // Both hands
                ControlsBoth.SetActive(true);
                ControlsLeft.SetActive(false);
                ControlsRight.SetActive(false);

                HoldButtonTextP1Left.SetActive(true);
                HoldButtonTextP1Right.SetActive(true);
                HoldButtonTextP2.SetActive(false);
            } else if (!OneHandControlsOnRightSide) { // Left only
                ControlsBoth.SetActive(false);
                ControlsLeft.SetActive(true);
                ControlsRight.SetActive(false);

                HoldButtonTextP1Left.SetActive(true);
                HoldButtonTextP1Right.SetActive(false);
                HoldButtonTextP2.SetActive(false);
            } else { // Right only
                ControlsBoth.SetActive(false);
                ControlsLeft.SetActive(false);
                ControlsRight.SetActive(true);

                HoldButtonTextP1Left.SetActive(false);
                HoldButtonTextP1Right.SetActive(true);
                HoldButtonTextP2.SetActive(false);
            }

            if (IsTwoPlayerGame) {
                HoldButtonTextP1Left.SetActive(true);
                HoldButtonTextP1Right.SetActive(false);
                HoldButtonTextP2.SetActive(true);
                PointerP2.SetActive(true);
            } else {
                PointerP2.SetActive(false);
            }
        }
        
        if (!OneHandControlsOn) { // Both hands
            TouchControlScript.SwitchControlsToBoth();
        } else if (!OneHandControlsOnRightSide) { // Left only
            TouchControlScript.SwitchControlsToLeft();
        } else { // Right only
            TouchControlScript.SwitchControlsToRight();
        }
    }

    public int GetDifficultyLevel() {
        return DifficultyLevel;
    }

    public int GetP1DifficultyLevel() {
        return P1DifficultyLevel;
    }

    /// <summary>
    /// Valid only while DifficultyLevel is 0, 1 or 2.
    /// </summary>
    public float GetDifficultyStrengthMultiplier() {
        return DifficultyStrengthMultipliers[DifficultyLevel];
    }

    /// <summary>
    /// Compares a uniform 0..1 draw with each fighter's Grabberness. With 0.8, the flag is true on
    /// about 80 percent of frames.
    /// </summary>
    private void DetermineGrabbing() {
        if (UnityEngine.Random.Range(0f, 1f) < GrabbernessP2) {
            GM.SetP2TryingToGrab(true);
        } else {
            GM.SetP2TryingToGrab(false);
        }

        if (UnityEngine.Random.Range(0f, 1f) < GrabbernessP1) {
            GM.SetP1TryingToGrab(true);
        } else {
            GM.SetP1TryingToGrab(false);
        }
    }

    /// <summary>
    /// Deletes every saved setting, score-independent data and ad timer, then reloads scene 0,
    /// which writes the defaults again in Awake.
    /// </summary>
    public void DestroySavedInfoAndRestart() {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }
    
    /// <summary>
    /// Picks or restores sprites. With no saved indexes, or at the start of a new match, every
    /// picker is randomised and the indexes are saved. Otherwise the saved array is read and
    /// applied, so each picker keeps its sprite across round reloads.
    /// </summary>
    private void SetEOOSR() {
        // Sets the random types of rabbit/Crabbit on beach ball and in the background.
        EOOSRArrayIndexes = new int[BothPlayersEOOSRArray.Length];
        
        // If not on same scene as last time, randomize EOOSRs and save the array
        if (!PlayerPrefs.HasKey("EOOSRArrayIndexes")) {
            for (int i = 0; i < EOOSRArrayIndexes.Length; i++) {
                BothPlayersEOOSRArray[i].RandomizeSprite();
                EOOSRArrayIndexes[i] = BothPlayersEOOSRArray[i].GetIndex();
            }

            PlayerPrefsX.SetIntArray("EOOSRArrayIndexes", EOOSRArrayIndexes);
        } else if (ScoreUIScript.GetScoreP1() == ScoreNeededToWin && ScoreUIScript.GetScoreP2() == ScoreNeededToWin) {
            // If new game starts, also randomize anew
            for (int i = 0; i < EOOSRArrayIndexes.Length; i++) {
                BothPlayersEOOSRArray[i].RandomizeSprite();
                EOOSRArrayIndexes[i] = BothPlayersEOOSRArray[i].GetIndex();
            }

            PlayerPrefsX.SetIntArray("EOOSRArrayIndexes", EOOSRArrayIndexes);
        } else { 
            // Or for those who click a "RESTART" after leaving the tournament.
            for (int i = 0; i < EOOSRArrayIndexes.Length; i++) {

                // The saved array is read back inside the loop, so it must have at least as many
                // entries as BothPlayersEOOSRArray.
                EOOSRArrayIndexes = PlayerPrefsX.GetIntArray("EOOSRArrayIndexes");

                BothPlayersEOOSRArray[i].SetSpriteByIndex(EOOSRArrayIndexes[i]);
            }
        }
    }

    public float GetStrikeForceMultiplierP1() {
        return StrikeForceMultiplierP1;
    }

    /// <summary>
    /// Called per strike. From 1.0 it takes about 25 calls to reach the cap.
    /// </summary>
    public void IncreaseStrikeForceMultiplierP1() {
        if (StrikeForceMultiplierP1 < MaxStrikeForceMultiplier) {
            StrikeForceMultiplierP1 += AmountToAddToStrikeForceMultiplierPerStrike;
        }
    }

    public float GetStrikeForceMultiplierP2() {
        return StrikeForceMultiplierP2;
    }

    public void IncreaseStrikeForceMultiplierP2() {
        if (StrikeForceMultiplierP2 < MaxStrikeForceMultiplier) {
            StrikeForceMultiplierP2 += AmountToAddToStrikeForceMultiplierPerStrike;
        }
    }

    public bool GetHalloweenModeIsOn() {
        return HalloweenModeIsOn;
    }

    /// <summary>
    /// Adds this scene's play time to the stored total. For example, 60 s played plus 50 s stored
    /// gives 110 s, which is not under 100, so the total is reset to 0 and an ad is shown that
    /// loads levelToLoadAfterAd afterwards. With 30 s stored the total would be 90 s, which is
    /// kept.
    /// </summary>
    private void CheckIfTimeForAnAd(string levelToLoadAfterAd) {
        float TimeSinceLevelBegan = Time.time - TimeAtGameStart;
        float TimeAfterLatestAd = PlayerPrefs.GetFloat("TimeAfterLatestAd");

        float CurrentTimeSinceLatestAd = TimeSinceLevelBegan + TimeAfterLatestAd;

        if (CurrentTimeSinceLatestAd < SecondsBetweenAds) {
            PlayerPrefs.SetFloat("TimeAfterLatestAd", CurrentTimeSinceLatestAd);
        } else {
            PlayerPrefs.SetFloat("TimeAfterLatestAd", 0f);
            AdsByUnity.ABU.ShowAd(levelToLoadAfterAd);
        }
        // This scene's time is counted now, so the reload's StoreTimeSinceLatestAd does not add it again.
        TimeAtGameStart = Time.time;

        Debug.Log(PlayerPrefs.GetFloat("TimeAfterLatestAd"));
    }

    /// <summary>
    /// Adds the time since TimeAtGameStart to the stored total before a reload, so play time builds
    /// up across scenes.
    /// </summary>
    private void StoreTimeSinceLatestAd() {
        float TimeSinceLevelBegan = Time.time - TimeAtGameStart;
        float TimeAfterLatestAd = PlayerPrefs.GetFloat("TimeAfterLatestAd");

        float CurrentTimeSinceLatestAd = TimeSinceLevelBegan + TimeAfterLatestAd;

        PlayerPrefs.SetFloat("TimeAfterLatestAd", CurrentTimeSinceLatestAd);
    }

    // Called when the Everyplay recording is ready.
    void OnReadyForRecording(bool enabled) {
        if (enabled) {
            
        }
    }
    public int GetRoundNumber() {
        return RoundNumber;
    }

    // Calls these functions via AI to keep all movement in GameMaster

    public void ReleaseGrabP1() {
        P1Parent.ReleaseGrabBothHands();
    }

    public void ReleaseGrabP2() {
        P2Parent.ReleaseGrabBothHands();
    }

    /// <summary>
    /// A burst turns the leg with 45 and both arms with 15 (15 times the hold torque of 3 and 1).
    /// It starts the reset timer and clears the opposite counter, so alternating directions is
    /// never blocked.
    /// </summary>
    public void StartMovingLeftP1() {
        if (P1LastTurnsTowardsLeft < MultipleClickPowerUpMaxClicks) {
            MoveLeftLegP1(45);

            MoveLeftArmP1(15);
            MoveRightArmP1(15);

            P1LastTurnsTowardsLeft += 1;
            P1LastTurnsTowardsLeftTimer = 0;

            P1LastTurnsTowardsRight = 0;

            AudioController.AC.PlayChangeDirectionSound();
        }
    }

    public void StartMovingRightP1() {
        if (P1LastTurnsTowardsRight < MultipleClickPowerUpMaxClicks) {
            MoveRightLegP1(-45);

            MoveRightArmP1(-15);
            MoveLeftArmP1(-15);

            P1LastTurnsTowardsRight += 1;
            P1LastTurnsTowardsRightTimer = 0;

            P1LastTurnsTowardsLeft = 0;

            AudioController.AC.PlayChangeDirectionSound();
        }
    }

    /// <summary>
    /// The same as the P1 burst, but the turn sound plays only when a human controls P2.
    /// </summary>
    public void StartMovingLeftP2() {
        if (P2LastTurnsTowardsLeft < MultipleClickPowerUpMaxClicks) {
            MoveLeftLegP2(45);

            MoveLeftArmP2(15);
            MoveRightArmP2(15);

            P2LastTurnsTowardsLeft += 1;
            P2LastTurnsTowardsLeftTimer = 0;

            P2LastTurnsTowardsRight = 0;

            if (IsTwoPlayerGame) {
                AudioController.AC.PlayChangeDirectionSound();
            }
        }
    }

    public void StartMovingRightP2() {
        if (P2LastTurnsTowardsRight < MultipleClickPowerUpMaxClicks) {
            MoveRightLegP2(-45);

            MoveRightArmP2(-15);
            MoveLeftArmP2(-15);

            P2LastTurnsTowardsRight += 1;
            P2LastTurnsTowardsRightTimer = 0;

            P2LastTurnsTowardsLeft = 0;

            if (IsTwoPlayerGame) {
                AudioController.AC.PlayChangeDirectionSound();
            }
        }
    }

    /// <summary>
    /// Adds a small leg and arm torque every fixed step while the key is held. The torso push is
    /// skipped while either hand is grabbing, so a held fighter is moved only by limb torque.
    /// </summary>
    public void MoveLeftP1() {
        MoveLeftLegP1(3);

        MoveLeftArmP1(1);
        MoveRightArmP1(1);

        if (!GrabberP1LeftHand.GetGrabbingJointEnabled() && !GrabberP1RightHand.GetGrabbingJointEnabled()) {
            Vector2 MovementAddedForceAdjusted = MovementAddedForce;
            if (P1IsArmless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P1IsLegless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P1IsHeadless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            // Beyond x = 1, the left push is scaled by the distance term. At x = 2 that is 0.15,
            // which weakens the push near that side; far beyond it the push grows.
            if (P1TorsoRB.transform.position.x > 1f) {
                P1TorsoRB.AddForce(-MovementAddedForceAdjusted * Mathf.Abs(P1TorsoRB.transform.position.x * MovementAddedForceDistanceMultiplier) * Time.fixedDeltaTime);
            } else {
                P1TorsoRB.AddForce(-MovementAddedForceAdjusted * Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// Mirrors MoveLeftP1 with negative torque and the positive push. The distance scaling applies
    /// past x = -1.
    /// </summary>
    public void MoveRightP1() {
        MoveRightLegP1(-3);

        MoveRightArmP1(-1);
        MoveLeftArmP1(-1);

        if (!GrabberP1LeftHand.GetGrabbingJointEnabled() && !GrabberP1RightHand.GetGrabbingJointEnabled()) {
            Vector2 MovementAddedForceAdjusted = MovementAddedForce;
            if (P1IsArmless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P1IsLegless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P1IsHeadless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P1TorsoRB.transform.position.x < -1f) {
                P1TorsoRB.AddForce(MovementAddedForceAdjusted * Mathf.Abs(P1TorsoRB.transform.position.x * MovementAddedForceDistanceMultiplier) * Time.fixedDeltaTime);
            } else {
                P1TorsoRB.AddForce(MovementAddedForceAdjusted * Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// Same as MoveLeftP1 for P2, reading P2's grabbers and modifier flags.
    /// </summary>
    public void MoveLeftP2() {
        MoveLeftLegP2(3);

        MoveLeftArmP2(1);
        MoveRightArmP2(1);

        if (!GrabberP2LeftHand.GetGrabbingJointEnabled() && !GrabberP2RightHand.GetGrabbingJointEnabled()) {
            Vector2 MovementAddedForceAdjusted = MovementAddedForce;
            if (P2IsArmless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P2IsLegless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P2IsHeadless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P2TorsoRB.transform.position.x > 1f) {
                P2TorsoRB.AddForce(-MovementAddedForceAdjusted * Mathf.Abs(P2TorsoRB.transform.position.x * MovementAddedForceDistanceMultiplier) * Time.fixedDeltaTime);
            } else {
                P2TorsoRB.AddForce(-MovementAddedForceAdjusted * Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// Same as MoveRightP1 for P2.
    /// </summary>
    public void MoveRightP2() {
        MoveRightLegP2(-3);

        MoveRightArmP2(-1);
        MoveLeftArmP2(-1);

        if (!GrabberP2LeftHand.GetGrabbingJointEnabled() && !GrabberP2RightHand.GetGrabbingJointEnabled()) {
            Vector2 MovementAddedForceAdjusted = MovementAddedForce;
            if (P2IsArmless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P2IsLegless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }

            if (P2IsHeadless) {
                MovementAddedForceAdjusted *= ReducedMovementMultiplier;
            }
            if (P2TorsoRB.transform.position.x < -1f) {
                P2TorsoRB.AddForce(MovementAddedForceAdjusted * Mathf.Abs(P2TorsoRB.transform.position.x * MovementAddedForceDistanceMultiplier) * Time.fixedDeltaTime);
            } else {
                P2TorsoRB.AddForce(MovementAddedForceAdjusted * Time.fixedDeltaTime);
            }
        }
    }

    // Targeted exclusively for AI use. Use P1 or P2 functions for other usage.
    public void AIMoveLeft(bool useP1) {
        if (!IsTwoPlayerGame) {
            if (useP1) {
                MoveLeftP1();
            } else {
                MoveLeftP2();
            }
        }
    }

    // Targeted exclusively for AI use. Use P1 or P2 functions for other usage.
    public void AIMoveRight(bool useP1) {
        if (!IsTwoPlayerGame) {
            if (useP1) {
                MoveRightP1();
            } else {
                MoveRightP2();
            }
        }
    }

    public bool GetP1TryingToGrab() {
        return P1TryingToGrab;
    }

    public bool GetP2TryingToGrab() {
        return P2TryingToGrab;
    }

    public void SetP2TryingToGrab(bool isTrying) {
        P2TryingToGrab = isTrying;
    }

    public void SetP1TryingToGrab(bool isTrying) {
        P1TryingToGrab = isTrying;
    }

    public string GetRandomStrikeString() {
        return StrikeStrings[UnityEngine.Random.Range(0, StrikeStrings.Length)];
    }

    public int GetScoreNeededToWin() {
        return ScoreNeededToWin;
    }

    public bool GetLevelStarted() {
        return LevelStarted;
    }

    public bool GetIsTwoPlayerGame() {
        return IsTwoPlayerGame;
    }

    public GameObject GetPlayer1Head() {
        return P1Head;
    }

    public Rigidbody2D GetPlayer1TorsoRB() {
        return P1TorsoRB;
    }

    public Rigidbody2D GetPlayer2TorsoRB() {
        return P2TorsoRB;
    }

    /// <summary>
    /// True while either hand has an active grab joint, whatever it holds.
    /// </summary>
    public bool IsP1GrabbingSomething() {
        if (GrabberP1LeftHand.GetGrabbingJointEnabled() || GrabberP1RightHand.GetGrabbingJointEnabled()) {
            return true;
        }

        return false;
    }

    public bool IsP2GrabbingSomething() {
        if (GrabberP2LeftHand.GetGrabbingJointEnabled() || GrabberP2RightHand.GetGrabbingJointEnabled()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when either fighter holds the other with either hand. The P2 helpers use it for the CPU
    /// penalty.
    /// </summary>
    public bool IsOnePlayerGrabbingTheOther() {
        if (IsP1GrabbingP2()) {
            return true;
        } else if (IsP2GrabbingP1()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A hand counts only when its joint is enabled and it reports the opponent as its target.
    /// </summary>
    public bool IsP1GrabbingP2() {
        if (GrabberP1LeftHand.GetGrabbingJointEnabled()) {
            if (GrabberP1LeftHand.GetisGrabbingOpponent()) {
                return true;
            }
        }

        if (GrabberP1RightHand.GetGrabbingJointEnabled()) {
            if (GrabberP1RightHand.GetisGrabbingOpponent()) {
                return true;
            }
        }

        return false;
    }

    public bool IsP2GrabbingP1() {
        if (GrabberP2LeftHand.GetGrabbingJointEnabled()) {
            if (GrabberP2LeftHand.GetisGrabbingOpponent()) {
                return true;
            }
        }

        if (GrabberP2RightHand.GetGrabbingJointEnabled()) {
            if (GrabberP2RightHand.GetisGrabbingOpponent()) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds one multiplier from P1's difficulty entry, then ×1.2 while wrestling, ×1.3 if armless
    /// and not headless, and ×0.75 if headless. For example, a macho fighter wrestling while
    /// armless gets 1.25 × 1.2 × 1.3 = 1.95, so a held key gives 224.1 × 1.95 ≈ 437 torque.
    /// </summary>
    private void MoveLeftLegP1(int dirMultiplier = 1) {
        float GrabbingMultiplier = DifficultyStrengthMultipliers[P1DifficultyLevel];
        if (IsP1GrabbingP2()) {
            GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
        }

        if (P1IsArmless && !P1IsHeadless) {
            GrabbingMultiplier *= ArmlessLegStrengthMultiplier;
        }

        if (P1IsHeadless) {
            GrabbingMultiplier *= HeadlessStrengthMultiplier;
        }

        LeftLegP1Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier);
    }

    private void MoveRightLegP1(int dirMultiplier = 1) {
        float GrabbingMultiplier = DifficultyStrengthMultipliers[P1DifficultyLevel];
        if (IsP1GrabbingP2()) {
            GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
        }

        if (P1IsArmless && !P1IsHeadless) {
            GrabbingMultiplier *= ArmlessLegStrengthMultiplier;
        }

        if (P1IsHeadless) {
            GrabbingMultiplier *= HeadlessStrengthMultiplier;
        }

        RightLegP1Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier);
    }

    /// <summary>
    /// Like the P1 leg helper, but it uses DifficultyLevel and, in single-player games, also
    /// multiplies by 0.975 while either fighter holds the other.
    /// </summary>
    private void MoveLeftLegP2(int dirMultiplier = 1) {
        float GrabbingMultiplier = DifficultyStrengthMultipliers[DifficultyLevel];
        if (IsP2GrabbingP1()) {
            GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
        }

        if (P2IsArmless && !P2IsHeadless) {
            GrabbingMultiplier *= ArmlessLegStrengthMultiplier;
        }

        if (P2IsHeadless) {
            GrabbingMultiplier *= HeadlessStrengthMultiplier;
        }

        if (!IsTwoPlayerGame) {
            if (IsOnePlayerGrabbingTheOther()) {
                GrabbingMultiplier *= CPUStrengthMultiplier;
            }
        }

        LeftLegP2Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier);
    }

    private void MoveRightLegP2(int dirMultiplier = 1) {
        float GrabbingMultiplier = DifficultyStrengthMultipliers[DifficultyLevel];
        if (IsP2GrabbingP1()) {
            GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
        }

        if (P2IsArmless && !P2IsHeadless) {
            GrabbingMultiplier *= ArmlessLegStrengthMultiplier;
        }

        if (P2IsHeadless) {
            GrabbingMultiplier *= HeadlessStrengthMultiplier;
        }

        if (!IsTwoPlayerGame) {
            if (IsOnePlayerGrabbingTheOther()) {
                GrabbingMultiplier *= CPUStrengthMultiplier;
            }
        }

        RightLegP2Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier);
    }

    /// <summary>
    /// Combines two factors. GrabbingMultiplier is 2.75 when this hand grabs, times 1.2 if P1 holds
    /// P2 with either hand. The strength factor starts from difficulty, then applies gorilla arms
    /// (×1.85) and headless (×0.75). A medium gorilla-armed hand holding the opponent gets 3.3 ×
    /// 1.85 ≈ 6.1 times the base torque.
    /// </summary>
    private void MoveLeftArmP1(int dirMultiplier = 1) {
        float GrabbingMultiplier = 1f;
        if (GrabberP1LeftHand.GetGrabbingJointEnabled()) {
            GrabbingMultiplier *= GrabbingTorqueMultiplier;
            if (IsP1GrabbingP2()) {
                GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
            }
        }

        float LeglessStrengthMultiplier = DifficultyStrengthMultipliers[P1DifficultyLevel];
        if (P1IsLegless) {
            LeglessStrengthMultiplier *= LeglessArmStrengthMultiplier;
        }

        if (P1HasGorillaArms) {
            LeglessStrengthMultiplier *= GorillaArmsStrengthMultiplier;
        }

        if (P1IsHeadless) {
            LeglessStrengthMultiplier *= HeadlessStrengthMultiplier;
        }

        LeftArmP1Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier * LeglessStrengthMultiplier);
    }

    private void MoveRightArmP1(int dirMultiplier = 1) {
        float GrabbingMultiplier = 1f;
        if (GrabberP1RightHand.GetGrabbingJointEnabled()) {
            GrabbingMultiplier *= GrabbingTorqueMultiplier;
            if (IsP1GrabbingP2()) {
                GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
            }
        }

        float LeglessStrengthMultiplier = DifficultyStrengthMultipliers[P1DifficultyLevel];
        if (P1IsLegless) {
            LeglessStrengthMultiplier *= LeglessArmStrengthMultiplier;
        }

        if (P1HasGorillaArms) {
            LeglessStrengthMultiplier *= GorillaArmsStrengthMultiplier;
        }

        if (P1IsHeadless) {
            LeglessStrengthMultiplier *= HeadlessStrengthMultiplier;
        }

        RightArmP1Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier * LeglessStrengthMultiplier);
    }

    /// <summary>
    /// Same arm formula for P2 using DifficultyLevel, plus the single-player CPU factor while
    /// either fighter holds the other.
    /// </summary>
    private void MoveLeftArmP2(int dirMultiplier = 1) {
        float GrabbingMultiplier = 1f;
        if (GrabberP2LeftHand.GetGrabbingJointEnabled()) {
            GrabbingMultiplier *= GrabbingTorqueMultiplier;
            if (IsP2GrabbingP1()) {
                GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
            }
        }

        float LeglessStrengthMultiplier = DifficultyStrengthMultipliers[DifficultyLevel];
        if (P2IsLegless) {
            LeglessStrengthMultiplier *= LeglessArmStrengthMultiplier;
        }

        if (P2HasGorillaArms) {
            LeglessStrengthMultiplier *= GorillaArmsStrengthMultiplier;
        }

        if (P2IsHeadless) {
            LeglessStrengthMultiplier *= HeadlessStrengthMultiplier;
        }

        if (!IsTwoPlayerGame) {
            if (IsOnePlayerGrabbingTheOther()) {
                LeglessStrengthMultiplier *= CPUStrengthMultiplier;
            }
        }

        LeftArmP2Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier * LeglessStrengthMultiplier);
    }

    private void MoveRightArmP2(int dirMultiplier = 1) {
        float GrabbingMultiplier = 1f;
        if (GrabberP2RightHand.GetGrabbingJointEnabled()) {
            GrabbingMultiplier *= GrabbingTorqueMultiplier;
            if (IsP2GrabbingP1()) {
                GrabbingMultiplier *= AdditionalGrabbingTorqueMultiplierForWrestling;
            }
        }

        float LeglessStrengthMultiplier = DifficultyStrengthMultipliers[DifficultyLevel];
        if (P2IsLegless) {
            LeglessStrengthMultiplier *= LeglessArmStrengthMultiplier;
        }

        if (P2HasGorillaArms) {
            LeglessStrengthMultiplier *= GorillaArmsStrengthMultiplier;
        }

        if (P2IsHeadless) {
            LeglessStrengthMultiplier *= HeadlessStrengthMultiplier;
        }

        if (!IsTwoPlayerGame) {
            if (IsOnePlayerGrabbingTheOther()) {
                LeglessStrengthMultiplier *= CPUStrengthMultiplier;
            }
        }

        RightArmP2Rigidbody.AddTorque(MovementTorqueForce * dirMultiplier * Time.fixedDeltaTime * GrabbingMultiplier * LeglessStrengthMultiplier);
    }

    public void PlaceStrikeParticles(Vector2 particlesLocation) {
        PlaceStrikeParticlesScript.SetParticleEffect(particlesLocation);
        PlaceExplosionParticlesScript.SetParticleEffect(particlesLocation);
    }

    public bool GetLevelEnded() {
        return LevelEnded;
    }

    public void PlaceVictoryParticles(Vector2 pos) {
        PlaceVictoryParticlesScript.SetParticleEffect(pos);
    }

    public void ShowCelebrationDialogue(Vector3 playerTransformPos) {
        // Limits celebration lines to one per DialogueCounterMax (3 s).
        if (DialogueCounter <= 0f) {
            Vector3 DialoguePos = (playerTransformPos + new Vector3(0f, 3f, 0f));
            BonusMessageHandler.BMH.PlaceNewDialogueMessage(Celebrations[UnityEngine.Random.Range(0, Celebrations.Length)], DialoguePos, 2.5f);
            DialogueCounter = DialogueCounterMax;
        }
    }

    /// <summary>
    /// Half the time a random title leads, otherwise "THE". A prefix and suffix follow, giving for
    /// example "SIR MEAN BEAR WINS!".
    /// </summary>
    private string GetWinnerName() {
        // Secret name structure.
        string NewName = string.Empty;
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f) {
            NewName += NameTitles[UnityEngine.Random.Range(0, NameTitles.Length)];
        } else {
            NewName += "THE";
        }

        NewName += " " + NamePrefixes[UnityEngine.Random.Range(0, NamePrefixes.Length)] + " " +
             NameSuffixes[UnityEngine.Random.Range(0, NameSuffixes.Length)] + " WINS!";

        return NewName;
    }

    public bool P1HasBalloonHead() {
        return P1HasBigHead;
    }

    public bool P2HasBalloonHead() {
        return P2HasBigHead;
    }

    /// <summary>
    /// Runs once per round because of the LevelEnded check. It starts the ending coroutine, then
    /// places the winner's name halfway between this object and P2's torso, raised 2 units and
    /// pushed 100 along z.
    /// </summary>
    public void GameLostByPlayerOne() {
        if (!LevelEnded) {
            HueRandomizerScript.SwitchP1LosingColors();
            ScoreUIScript.AddScoreP1();
            LevelEndingZoomObject = P2TorsoRB.gameObject;
            StartCoroutine(StartLevelEnding());
            LevelEnded = true;
            // Direction times half the distance is half the offset vector, which gives the
            // midpoint used for the message.
            Vector3 DirToWinner = (P2TorsoRB.transform.position - transform.position).normalized;
            float Distance = Vector3.Distance(P2TorsoRB.transform.position, transform.position);

            string NewName = GetWinnerName();

            BonusMessageHandler.BMH.ClearAllMessages();
            BonusMessageHandler.BMH.PlaceNewBonusMessage(NewName, transform.position + new Vector3(0f, 2f, 100f) + DirToWinner * Distance / 2f, true, true, 0.5f);
            PlaceVictoryParticlesScript.SetParticleEffect(P2TorsoRB.transform.position);

            if (Everyplay.IsSupported()) {
                Everyplay.SetMetadata("WinnerName", NewName);
            }
            
        }
    }

    /// <summary>
    /// Mirror of GameLostByPlayerOne with P1 as the winner.
    /// </summary>
    public void GameLostByPlayerTwo() {
        if (!LevelEnded) {
            HueRandomizerScript.SwitchP2LosingColors();
            ScoreUIScript.AddScoreP2();
            LevelEndingZoomObject = P1TorsoRB.gameObject;
            StartCoroutine(StartLevelEnding());
            LevelEnded = true;
            Vector3 DirToWinner = (P1TorsoRB.transform.position - transform.position).normalized;
            float Distance = Vector3.Distance(P1TorsoRB.transform.position, transform.position);

            string NewName = GetWinnerName();

            BonusMessageHandler.BMH.ClearAllMessages();
            BonusMessageHandler.BMH.PlaceNewBonusMessage(NewName, transform.position + new Vector3(0f, 2f, 100f) + DirToWinner * Distance / 2f, false, true, 0.5f);
            PlaceVictoryParticlesScript.SetParticleEffect(P1TorsoRB.transform.position);

            if (Everyplay.IsSupported()) {
                Everyplay.SetMetadata("WinnerName", NewName);
            }
        }
    }

    public void OpenEveryplayLink() {
        Everyplay.ShowWithPath("/feed/game");
    }

    public void MoreGamesByMeOpenLink() {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
    }

    /// <summary>
    /// Pauses when the app is backgrounded during a round. If already paused it does nothing, so
    /// returning to the app never unpauses.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (!Paused && LevelStarted) {
            PauseGame();
        }
    }

    /// <summary>
    /// Runs the ad check first and then clears scores before RestartLevel reloads, so the new scene
    /// sees a fresh match.
    /// </summary>
    public void RestartWithZeroPoints() {
        CheckIfTimeForAnAd(Application.loadedLevelName);
        if (Everyplay.IsSupported() && Everyplay.IsRecording()) {
            Everyplay.StopRecording();
        }
        ScoreUIScript.ResetScores();
        RestartLevel();
    }

    /// <summary>
    /// Stores the elapsed ad time and resets the music mixer before loading scene 0. Every round
    /// and match restart goes through here.
    /// </summary>
    private void RestartLevel() {
        StoreTimeSinceLatestAd();
        MusicPlayer.MP.NormalizeMusicMixer();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Saves the player count and refreshes the hints before starting the countdown.
    /// </summary>
    public void StartGameP1() {
        IsTwoPlayerGame = false;
        PlayerPrefsX.SetBool("IsTwoPlayerGame", IsTwoPlayerGame);
        SetControlsAndHowTo();
        StartCoroutine(StartCountDownToRoundStart());
    }

    public void StartGameP2() {
        IsTwoPlayerGame = true;
        PlayerPrefsX.SetBool("IsTwoPlayerGame", IsTwoPlayerGame);
        SetControlsAndHowTo();
        StartCoroutine(StartCountDownToRoundStart());
    }

    public void ToSettingsMenu() {
        SettingsScreen.SetActive(true);
        MenuScreen.SetActive(false);
    }

    public void ToGameplaySettings() {
        SettingsGameplay.SetActive(true);
        SettingsAudio.SetActive(false);
        SettingsInfo.SetActive(false);
    }

    public void ToAudioSettings() {
        SettingsGameplay.SetActive(false);
        SettingsAudio.SetActive(true);
        SettingsInfo.SetActive(false);
    }

    public void ToInfoSettings() {
        SettingsGameplay.SetActive(false);
        SettingsAudio.SetActive(false);
        SettingsInfo.SetActive(true);
    }

    public void ToMainMenu() {
        SettingsScreen.SetActive(false);
        MenuScreen.SetActive(true);
    }

    /// <summary>
    /// Stops time for 0.025 real seconds. Normal speed comes back only if the game was not paused
    /// in the meantime.
    /// </summary>
    public void FreezeFrame() {
        StartCoroutine(StartFreezeFrame());
    }

    public IEnumerator StartFreezeFrame() {
        Time.timeScale = 0f;
        var StartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < StartTime + 0.025f) {
            yield return null;
        }

        if (!Paused) {
            Time.timeScale = TimeScaleNormally;
        }
    }
    
    /// <summary>
    /// The halloween swap must come before PreStartLevel and StartLevel so the name and taunt pools
    /// are ready. The waits use real time because timeScale is 0 or 0.001: 0.25 s, then READY for
    /// 0.85 s, then FIGHT, StartLevel and 0.85 s more, about 1.95 s in all.
    /// </summary>
    IEnumerator StartCountDownToRoundStart() {
        CheckForHalloweenAtRoundStart();
        HueRandomizerScript.RandomizeNewColorScheme();
        ReadyScreen.SetActive(false);
        MenuScreen.SetActive(false);
        VictoryScreenMain.SetActive(false);
        PreStartLevel();
        
        AudioController.AC.PlayRoundBeginningVoice(RoundNumber + 1);

        var StartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < StartTime + 0.25f) {
            yield return null;
        }

        ReadyText.SetActive(true);
        
        StartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < StartTime + 0.85f) {
            yield return null;
        }
        
        ShakeCamera();
        ShakeCamera();

        ReadyText.SetActive(false);
        FightText.SetActive(true);

        AudioController.AC.PlayFightVoice();
        StartLevel();

        StartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < StartTime + 0.85f) {
            yield return null;
        }
        FightText.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Difficulty levels are reset to medium first, so this round's values come only from the
    /// rolls. The saved DifficultyLevel is not changed. Under RulesOption 1 P2 copies each P1 roll;
    /// under 2 it rolls for itself.
    /// </summary>
    private void ChooseRandomEvents() {
        DifficultyLevel = 1;
        P1DifficultyLevel = 1;

        int RandomNumber = 0;

        // P1 armless or legless or gorilla arms or nothing
        RandomNumber = UnityEngine.Random.Range(0, 7);
        if (RandomNumber == 0) { // Nothing
            // Nothing
        } else if (RandomNumber <= 2) { // Armless
            P1IsArmless = true;
        } else if (RandomNumber <= 4) { // Legless
            P1IsLegless = true;
        } else if (RandomNumber <= 6) { // GorillaArms
            P1HasGorillaArms = true;
        }

        // P2 mirrors this or not when on Totally random mode
        if (RulesOption == 1) {
            P2IsArmless = P1IsArmless;
            P2IsLegless = P1IsLegless;
            P2HasGorillaArms = P1HasGorillaArms;
        } else {
            RandomNumber = UnityEngine.Random.Range(0, 7);
            if (RandomNumber == 0) { // Nothing
                // Nothing
            } else if (RandomNumber <= 2) { // Armless
                P2IsArmless = true;
            } else if (RandomNumber <= 4) { // Legless
                P2IsLegless = true;
            } else if (RandomNumber <= 6) { // GorillaArms
                P2HasGorillaArms = true;
            }
        }

        // P1 difficulty, balloon head, headlessness or nothing
        RandomNumber = UnityEngine.Random.Range(0, 9);
        if (RandomNumber == 0) { // Nothing
            // Nothing
        } else if (RandomNumber <= 2) { // Puny
            P1DifficultyLevel = 0;
        } else if (RandomNumber <= 4) { // Macho
            P1DifficultyLevel = 2;
        } else if (RandomNumber <= 6) {
            P1HasBigHead = true;
        } else if (RandomNumber <= 8) {
            P1IsHeadless = true;

            if (P1IsArmless || P1IsLegless) {
                P1IsHeadless = false;
            }
        }

        // P2 mirrors this or not when on fair random mode
        // When on totally random, own thing.
        if (RulesOption == 1) {
            DifficultyLevel = P1DifficultyLevel;
            P2HasBigHead = P1HasBigHead;
            P2IsHeadless = P1IsHeadless;
        } else {
            RandomNumber = UnityEngine.Random.Range(0, 9);
            if (RandomNumber == 0) { // Nothing
                // Nothing
            } else if (RandomNumber <= 2) {
                DifficultyLevel = 0;
            } else if (RandomNumber <= 4) {
                DifficultyLevel = 2;
            } else if (RandomNumber <= 6) {
                P2HasBigHead = true;
            } else if (RandomNumber <= 8) {
                P2IsHeadless = true;

                if (P2IsArmless || P2IsLegless) {
                    P2IsHeadless = false;
                }
            }
        }
    }

    /// <summary>
    /// Turns the flags into scene changes. Gorilla arms scale by 1.4, with x negated for P2 to keep
    /// its mirror. A balloon head grows by 1.4 and its gravityScale becomes -0.25 of its value, so
    /// a head with gravity 1 drifts upward at quarter strength.
    /// </summary>
    private void MakeMostRandomEventsHappen() {
        if (P1IsArmless) {
            for (int i = 0; i < P1ArmObjects.Length; i++) {
                P1ArmObjects[i].SetActive(false);
            }
        }

        if (P2IsArmless) {
            for (int i = 0; i < P2ArmObjects.Length; i++) {
                P2ArmObjects[i].SetActive(false);
            }
        }

        if (P1HasGorillaArms) {
            for (int i = 0; i < P1ArmObjects.Length; i++) {
                P1ArmObjects[i].transform.localScale = new Vector3(1.4f, 1.4f, 1f);
                P1ArmObjects[i].transform.localPosition = new Vector3(0f, -0.04f, 0f);
            }
        }

        if (P2HasGorillaArms) {
            for (int i = 0; i < P2ArmObjects.Length; i++) {
                P2ArmObjects[i].transform.localScale = new Vector3(-1.4f, 1.4f, 1f);
                P2ArmObjects[i].transform.localPosition = new Vector3(0f, -0.04f, 0f);
            }
        }

        if (P1IsLegless) {
            for (int i = 0; i < P1LegObjects.Length; i++) {
                P1LegObjects[i].SetActive(false);
            }
        }

        if (P2IsLegless) {
            for (int i = 0; i < P2LegObjects.Length; i++) {
                P2LegObjects[i].SetActive(false);
            }
        }

        if (P1HasBigHead) {
            P1Head.transform.localScale *= 1.4f;
            P1Head.transform.localPosition -= new Vector3(0f, 0.035f, 0f);

            P1Head.GetComponent<Rigidbody2D>().gravityScale *= -0.25f;
        }

        if (P2HasBigHead) {
            P2Head.transform.localScale *= 1.4f;
            P2Head.transform.localPosition -= new Vector3(0f, 0.035f, 0f);

            P2Head.GetComponent<Rigidbody2D>().gravityScale *= -0.25f;
        }

        if (P1IsHeadless) {
            P1Head.SetActive(false);
        }

        if (P2IsHeadless) {
            P2Head.SetActive(false);
        }
    }

    /// <summary>
    /// playerAffected 1 or 2 picks that fighter's label; any other value uses the neutral label. A
    /// newline goes in only when the label already has text.
    /// </summary>
    private void AddToRandomnessRoundStartText(string textToAdd, int playerAffected = 0) {
        Text TextObject;
        if (playerAffected == 1) {
            TextObject = RandomnessRoundStartTextP1;
        } else if (playerAffected == 2) {
            TextObject = RandomnessRoundStartTextP2;
        } else {
            TextObject = RandomnessRoundStartTextNeutral;
        }

        if (TextObject.text.Length > 0) {
            TextObject.text += "\n";
        }

        TextObject.text += textToAdd;
    }

    /// <summary>
    /// Lists every modifier on its fighter's label. A label that is still empty afterwards gets the
    /// "BORINGLY ORDINARY" fallback.
    /// </summary>
    private void WriteRandomnessText() {
        if (P1DifficultyLevel == 0) {
            AddToRandomnessRoundStartText("PUNY", 1);
        }

        if (DifficultyLevel == 0) {
            AddToRandomnessRoundStartText("PUNY", 2);
        }

        if (P1DifficultyLevel == 2) {
            AddToRandomnessRoundStartText("MACHO", 1);
        }

        if (DifficultyLevel == 2) {
            AddToRandomnessRoundStartText("MACHO", 2);
        }

        if (P1IsArmless) {
            AddToRandomnessRoundStartText("ARMLESS", 1);
        }

        if (P2IsArmless) {
            AddToRandomnessRoundStartText("ARMLESS", 2);
        }

        if (P1HasGorillaArms) {
            AddToRandomnessRoundStartText("GORILLA ARMS", 1);
        }

        if (P2HasGorillaArms) {
            AddToRandomnessRoundStartText("GORILLA ARMS", 2);
        }

        if (P1IsLegless) {
            AddToRandomnessRoundStartText("LEGLESS", 1);
        }

        if (P2IsLegless) {
            AddToRandomnessRoundStartText("LEGLESS", 2);
        }

        if (P1HasBigHead) {
            AddToRandomnessRoundStartText("BALLOON HEAD", 1);
        }

        if (P2HasBigHead) {
            AddToRandomnessRoundStartText("BALLOON HEAD", 2);
        }

        if (P1IsHeadless) {
            AddToRandomnessRoundStartText("HEADLESS", 1);
        }

        if (P2IsHeadless) {
            AddToRandomnessRoundStartText("HEADLESS", 2);
        }

        if (RandomnessRoundStartTextP1.text.Length == 0) {
            AddToRandomnessRoundStartText("BORINGLY\nORDINARY", 1);
        }

        if (RandomnessRoundStartTextP2.text.Length == 0) {
            AddToRandomnessRoundStartText("BORINGLY\nORDINARY", 2);
        }
    }

    /// <summary>
    /// Random modifiers apply only under random rules (RulesOption above 0). Sizing then follows
    /// the difficulty, and P1 uses the same size tables as P2.
    /// </summary>
    public void PreStartLevel() {
        if (RulesOption > 0) {
            ChooseRandomEvents();
            WriteRandomnessText();
            MakeMostRandomEventsHappen();
        }
        
        if (GetDifficultyLevel() == 0) {
            P2Parent.transform.localScale = P2SmallScale;
            // The offset is added to the current position, so each call moves the fighter again.
            P2Parent.transform.position = P2Parent.transform.position + P2SmallPosition;
        } else if (GetDifficultyLevel() == 1) {
            P2Parent.transform.localScale = P2MediumScale;
            P2Parent.transform.position = P2Parent.transform.position + P2MediumPosition;
        } else {
            P2Parent.transform.localScale = P2LargeScale;
            P2Parent.transform.position = P2Parent.transform.position + P2LargePosition;
        }

        if (P1DifficultyLevel == 0) {
            P1Parent.transform.localScale = P2SmallScale;
            P1Parent.transform.position = P1Parent.transform.position + P2SmallPosition;
        } else if (P1DifficultyLevel == 1) {
            P1Parent.transform.localScale = P2MediumScale;
            P1Parent.transform.position = P1Parent.transform.position + P2MediumPosition;
        } else {
            P1Parent.transform.localScale = P2LargeScale;
            P1Parent.transform.position = P1Parent.transform.position + P2LargePosition;
        }

        // Any running recording is stopped first so the new one covers only this round.
        if (Everyplay.IsSupported() && Everyplay.IsRecording()) {
            Everyplay.StopRecording();
        }

        if (Everyplay.IsSupported()) {
            Everyplay.StartRecording();
        }

        for (int i = 0; i < ObjectsToEnableAtRoundStart.Length; i++) {
            ObjectsToEnableAtRoundStart[i].SetActive(true);
        }

        VisibleAfterGameStart.SetActive(true);

        // Slomo, since after countdown starts immediately
        Time.timeScale = 0.001f;

        AudioController.AC.PlayBurnSound();
    }

    /// <summary>
    /// Sets LevelStarted, which lets FixedUpdate read input. It then picks two taunts, one on each
    /// side of the fighters.
    /// </summary>
    public void StartLevel() {
        AudioController.AC.PlayRoundStartSounds();
        LevelStarted = true;
        ReadyScreen.SetActive(false);
        MenuScreen.SetActive(false);
        Time.timeScale = TimeScaleNormally;

        int RandomNumber = UnityEngine.Random.Range(0, OneLiners.Length);
        BonusMessageHandler.BMH.PlaceNewDialogueMessage(OneLiners[RandomNumber],
            P1TorsoRB.transform.position + new Vector3(-2f, 3f, 0f), 2.5f);

        int RandomNumber2 = UnityEngine.Random.Range(0, OneLiners.Length);

        // The retry loop runs only with more than one line, since with one line it could never
        // find a different index.
        if (OneLiners.Length > 1) {
            while (RandomNumber == RandomNumber2) {
                RandomNumber2 = UnityEngine.Random.Range(0, OneLiners.Length);
            }
        }

        BonusMessageHandler.BMH.PlaceNewDialogueMessage(OneLiners[RandomNumber2], 
            P2TorsoRB.transform.position + new Vector3(2f, 3f, 0f), 2.5f);
    }

    /// <summary>
    /// Also called by OnApplicationPause and the keys in Update. Paused and timeScale change
    /// together so ResumeGame can undo both.
    /// </summary>
    public void PauseGame() {
        // Prevent pausing during early parts and after the game has ended.
        if (LevelStarted && !LevelEnded) {
            if (!Paused) {
                Time.timeScale = 0f;
                PauseMenu.SetActive(true);
                Paused = true;
            } else {
                ResumeGame();
            }
        }
    }

    public void ResumeGame() {
        if (Paused) {
            PlayButtonUpSound();
            Time.timeScale = TimeScaleNormally;
            PauseMenu.SetActive(false);
            Paused = false;
        }
    }

    public bool GetIsPaused() {
        return Paused;
    }

    // Called when a player loses a round
    public IEnumerator StartLevelEnding(float SecondsBeforeEnd = 0.25f) {
        GameIsOver = true;
        CustomShake(0.02f, 0.15f, 0.02f);
        AudioController.AC.PlayRoundEndSound();

        // The scores checked here already include the change made by the caller just before the
        // coroutine started.
        if (ScoreUIScript.GetScoreP1() <= 0 || ScoreUIScript.GetScoreP2() <= 0) {
            AudioController.AC.PlayKOVoice();
        }

        float StartTime = Time.time;
        while (Time.time < StartTime + 0.05f) {
            yield return null;
        }

        StartTime = Time.time;        
        StartEndingSlomo();

        if (ScoreUIScript.GetScoreP1() > 0 && ScoreUIScript.GetScoreP2() > 0) {
            MusicPlayer.MP.LowerVolume();
        }

        for (int i = 0; i < ObjectsToDisableAtRoundEnd.Length; i++) {
            ObjectsToDisableAtRoundEnd[i].SetActive(false);
        }

        if (Everyplay.IsSupported()) {
            ReplayButton.SetActive(true);
        }

        while (Time.time < StartTime + SecondsBeforeEnd) {
            yield return null;
        }

        if (Everyplay.IsSupported() && Everyplay.IsRecording()) {
            Everyplay.StopRecording();
        }

        if (ScoreUIScript.GetScoreP1() <= 0 || ScoreUIScript.GetScoreP2() <= 0) {
            AudioController.AC.PlayMatchEndSound();

            MusicPlayer.MP.LowerVolumeTOZERO();

            if (ScoreUIScript.GetScoreP1() <= 0 && !IsTwoPlayerGame) {
                AudioController.AC.PlayFailMusic();
            } else {
                AudioController.AC.PlayVictoryMusic();
            }
            

            VictoryScreenMain.SetActive(true);
            ReplayButton.SetActive(false);

            if (ScoreUIScript.GetScoreP1() <= 0) {
                for (int i = 0; i < P2AppearAtVictory.Length; i++) {
                    P2AppearAtVictory[i].SetActive(true);
                }
            } else if (ScoreUIScript.GetScoreP2() <= 0) {
                for (int i = 0; i < P1AppearAtVictory.Length; i++) {
                    P1AppearAtVictory[i].SetActive(true);
                }
            }

            // A score still at ScoreNeededToWin picks the flawless texts. If that is P2's score in
            // a single-player game, the flawless-defeat text and humiliation voice are used
            // instead.
            if (ScoreUIScript.GetScoreP1() >= ScoreNeededToWin || ScoreUIScript.GetScoreP2() >= ScoreNeededToWin) {
                if (ScoreUIScript.GetScoreP2() >= ScoreNeededToWin && !IsTwoPlayerGame) {
                    VictoryScreenFLAWLESSText.SetActive(false);
                    VictoryScreenNormalText.SetActive(false);
                    VictoryScreenDEFEATText.SetActive(false);
                    VictoryScreenFlawlessDefeat.SetActive(true);

                    AudioController.AC.PlayHumiliationVoice();
                } else {
                    VictoryScreenFLAWLESSText.SetActive(true);
                    VictoryScreenNormalText.SetActive(false);
                    VictoryScreenDEFEATText.SetActive(false);
                    VictoryScreenFlawlessDefeat.SetActive(false);

                    AudioController.AC.PlayFlawlessVoice();
                }
                
            } else if (ScoreUIScript.GetScoreP1() <= 0 && !IsTwoPlayerGame) {
                VictoryScreenFLAWLESSText.SetActive(false);
                VictoryScreenNormalText.SetActive(false);
                VictoryScreenDEFEATText.SetActive(true);
                VictoryScreenFlawlessDefeat.SetActive(false);

                AudioController.AC.PlayYouLoseVoice();
            } else {
                VictoryScreenFLAWLESSText.SetActive(false);
                VictoryScreenNormalText.SetActive(true);
                VictoryScreenDEFEATText.SetActive(false);
                VictoryScreenFlawlessDefeat.SetActive(false);

                AudioController.AC.PlayYouWinVoice();
            }

            // Scores are reset before time is frozen, so the next scene load starts a fresh match.
            ScoreUIScript.ResetScores();

            Time.timeScale = 0f;
        } else {
            RestartLevel();
        }
    }

    public void EveryplayStartReplay() {
        if (Everyplay.IsSupported() && Everyplay.IsRecording()) {
            Everyplay.StopRecording();
            Everyplay.PlayLastRecording();
        }
    }

    /// <summary>
    /// Time runs at 0.1 while fixedDeltaTime drops to 0.0009. That is about 111 physics steps per
    /// real second instead of about 56, for smoother slow motion.
    /// </summary>
    public void StartEndingSlomo() {
        Time.timeScale = TimeScaleNormally * 0.1f;
        Time.fixedDeltaTime = FixedDeltaTimeNormally * 0.05f;

        CameraControllerScript.StartEndOfLevelZoom(LevelEndingZoomObject);
    }
    
    public void PlayButtonDownSound() {
        AudioController.AC.PlayButtonDownSound();
    }

    public void PlayButtonUpSound() {
        AudioController.AC.PlayButtonUpSound();
    }

    /// <summary>
    /// Unmuting the announcer is refused while sound effects are muted, which keeps the toggle
    /// consistent with the rule applied in Start.
    /// </summary>
    public void TurnAnnouncerVoiceOnOff() {
        if (!AudioController.AC.GetAnnouncerIsMuted()) {
            AudioController.AC.MuteAnnouncer();
            AnnouncerUIObjectON.SetActive(false);
            AnnouncerUIObjectOFF.SetActive(true);
            
        } else if (!AudioController.AC.GetSoundFXAreMuted()) {
            AudioController.AC.UnMuteAnnouncer();
            AnnouncerUIObjectON.SetActive(true);
            AnnouncerUIObjectOFF.SetActive(false);
        }
    }

    /// <summary>
    /// Muting effects also shows the announcer as OFF. Unmuting shows it ON again only if the
    /// announcer itself is not muted.
    /// </summary>
    public void TurnSoundsOnOff() {
        if (!AudioController.AC.GetSoundFXAreMuted()) {
            AudioController.AC.MuteSoundFX(true);
            SoundUIObjectON.SetActive(false);
            SoundUIObjectOFF.SetActive(true);
            AnnouncerUIObjectON.SetActive(false);
            AnnouncerUIObjectOFF.SetActive(true);
        } else {
            AudioController.AC.MuteSoundFX(false);
            SoundUIObjectON.SetActive(true);
            SoundUIObjectOFF.SetActive(false);
            if (!AudioController.AC.GetAnnouncerIsMuted()) {
                AnnouncerUIObjectON.SetActive(true);
                AnnouncerUIObjectOFF.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Saves the new state and switches objects and music at once. The name and taunt pools change
    /// only at the next countdown.
    /// </summary>
    public void TurnHalloweenModeOnOff() {
        HalloweenModeIsOn = !HalloweenModeIsOn;
        if (!HalloweenModeIsOn) {
            HalloweenUIObjectON.SetActive(false);
            HalloweenUIObjectOFF.SetActive(true);
        } else {
            HalloweenUIObjectON.SetActive(true);
            HalloweenUIObjectOFF.SetActive(false);
        }

        
        PlayerPrefsX.SetBool("HalloweenModeIsOn", HalloweenModeIsOn);

        SwitchHalloweenAssetsOnOff();
    }

    private void SwitchHalloweenAssetsOnOff() {
        if (HalloweenModeIsOn) {
            for (int i = 0; i < SwitchOnForHalloweenMode.Length; i++) {
                SwitchOnForHalloweenMode[i].SetActive(true);
            }
            MusicPlayer.MP.SwitchBetweenNormalAndHalloweenMusic(true);
        } else {
            for (int i = 0; i < SwitchOnForHalloweenMode.Length; i++) {
                SwitchOnForHalloweenMode[i].SetActive(false);
            }

            MusicPlayer.MP.SwitchBetweenNormalAndHalloweenMusic(false);
        }
    }

    public void TurnMusicOnOff() {
        if (!MusicPlayer.MP.GetMusicIsMuted()) {
            MusicPlayer.MP.MuteMusic(true);
            MusicUIObjectON.SetActive(false);
            MusicUIObjectOFF.SetActive(true);
        } else {
            MusicPlayer.MP.MuteMusic(false);
            MusicUIObjectON.SetActive(true);
            MusicUIObjectOFF.SetActive(false);
        }
    }

    /// <summary>
    /// Cycles 0 → 1 → 2 → 0, refreshes the rule and difficulty labels, and saves the choice.
    /// </summary>
    public void SwitchRules() {
        // Three rule sets: Strict, random, totaly random.
        // Strict has strict limits (none),
        // Random - Easy, normal and hard.

        // 0 strict rules, 1 fair random (useful), 2 Totally random (not so useful)
        if (RulesOption >= 2) {
            RulesOption = 0;
        } else {
            RulesOption++;
        }

        if (RulesOption == 0) {
            RulesStrict.SetActive(true);
            RulesFairRandom.SetActive(false);
            RulesTotallyRandom.SetActive(false);
        } else if (RulesOption == 1) {
            RulesStrict.SetActive(false);
            RulesFairRandom.SetActive(true);
            RulesTotallyRandom.SetActive(false);
        } else {
            RulesStrict.SetActive(false);
            RulesFairRandom.SetActive(false);
            RulesTotallyRandom.SetActive(true);
        }

        if (RulesOption > 0) {
            // Show random text instead of easy/med/hard
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(true);
        } else if (DifficultyLevel == 0) {
            DifficultyEasy.SetActive(true);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else if (DifficultyLevel == 1) {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(true);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(true);
            DifficultyRandomText.SetActive(false);
        }

        PlayerPrefs.SetInt("RulesOption", RulesOption);
    }

    /// <summary>
    /// The difficulty cycles 0 → 1 → 2 → 0 only under strict rules. Under random rules it stays the
    /// same but is still saved and the random label is shown.
    /// </summary>
    public void SwitchDifficulty() {
        if (RulesOption > 0) {
            // Can't change while on random rules
        } else if (DifficultyLevel >= 2) {
            DifficultyLevel = 0;
        } else {
            DifficultyLevel += 1;
        }
        
        if (RulesOption > 0) {
            // Show random text instead of easy/med/hard
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(true);
        } else if (DifficultyLevel == 0) {
            DifficultyEasy.SetActive(true);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else if (DifficultyLevel == 1) {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(true);
            DifficultyHard.SetActive(false);
            DifficultyRandomText.SetActive(false);
        } else {
            DifficultyEasy.SetActive(false);
            DifficultyMedium.SetActive(false);
            DifficultyHard.SetActive(true);
            DifficultyRandomText.SetActive(false);
        }

        PlayerPrefs.SetInt("DifficultyLevel", DifficultyLevel);
    }

    /// <summary>
    /// Cycles both hands → left only → right only → both, saves both flags, then
    /// SetControlsAndHowTo refreshes hints and touch layout to match.
    /// </summary>
    public void SwitchControls() {
        if (!OneHandControlsOn) { // Both hands to left hand only

            OneHandControlsOn = true;
            OneHandControlsOnRightSide = false;

        } else if (!OneHandControlsOnRightSide) { // Left hand only to right hand only

            OneHandControlsOn = true;
            OneHandControlsOnRightSide = true;

        } else { // Right hand only to both hands

            OneHandControlsOn = false;
            OneHandControlsOnRightSide = false;

        }

        PlayerPrefsX.SetBool("OneHandControlsOn", OneHandControlsOn);
        PlayerPrefsX.SetBool("OneHandControlsOnRightSide", OneHandControlsOnRightSide);

        if (!OneHandControlsOn) { // Both hands
            ControlsBoth.SetActive(true);
            ControlsLeft.SetActive(false);
            ControlsRight.SetActive(false);
        } else if (!OneHandControlsOnRightSide) { // Left only
            ControlsBoth.SetActive(false);
            ControlsLeft.SetActive(true);
            ControlsRight.SetActive(false);
        } else { // Right only
            ControlsBoth.SetActive(false);
            ControlsLeft.SetActive(false);
            ControlsRight.SetActive(true);
        }

        SetControlsAndHowTo();
    }

    public void ShakeCamera() {
        CamShakeScript.Shake(1f);
    }

    public void CustomShake(float shakeIntensity, float shakeDecay, float zoomAmount) {
        CamShakeScript.CustomShake(shakeIntensity, shakeDecay, zoomAmount);
    }
}
