// The game's scene 0, built in code as Unity would load it, with placeholder art: blank sprites
// and textures. The project's layers are given here too, as project settings.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Register hands Build to the engine as scene 0, named Main; Build creates every object of the
/// scene and wires the references between them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build finds P1, P2, Grabbable and TumbleDome by these names through LayerMask.NameToLayer,
    /// so renaming one here breaks that lookup.
    /// </summary>
    public static readonly string[] Layers = { "P1", "P2", "Grabbable", "NoCollisionWithPlayers", "NoCollisionWithGrabbable", "TumbleDome" };

    public static void Register()
    {
        // The layers go in before Build is registered, so they are in place whenever Build runs.
        LayerMask.UserLayers = Layers;
        Engine.RegisterScene(0, "Main", Build);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0f);
        // Activation comes last, after parenting and placing, so objects made with active false
        // start hidden.
        go.SetActive(active);
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, Color color)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        // Every renderer gets its own blank sprite and texture, both named after the object.
        sr.sprite = new Sprite { name = go.name, texture = new Texture2D { name = go.name } };
        sr.color = color;
        return sr;
    }

    /// <summary>
    /// Layer, collider, white sprite and rigidbody in that order; the body parts, bat, ball and
    /// dome are all made through here.
    /// </summary>
    static Rigidbody2D Body(GameObject go, int layer, bool trigger = false)
    {
        go.layer = layer;
        go.AddComponent<Collider2D>().isTrigger = trigger;
        Sprite(go, Color.white);
        return go.AddComponent<Rigidbody2D>();
    }

    static T[] Children<T>(GameObject parent, string prefix, int count, System.Func<GameObject, T> add, float spacing = 0f)
    {
        // Child i sits at x = (i - 1) * spacing, so three children with spacing 20 land at -20, 0
        // and 20; with spacing 0 all share the parent's origin.
        return Enumerable.Range(0, count).Select(i => add(Make(prefix + i, parent, (i - 1) * spacing))).ToArray();
    }

    static Text UIText(string name, GameObject parent, string text = "", bool active = true)
    {
        // Text defaults to empty, and ShowScreen leaves empty texts out.
        Text t = Make(name, parent, 0f, 0f, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Sets a public field named at runtime; a name GetField cannot find yields null here and a
    /// NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }

    static void Build()
    {
        int p1 = LayerMask.NameToLayer("P1"), p2 = LayerMask.NameToLayer("P2");

        // The camera carries GameMaster, so a click on a GameMaster method reaches the component
        // on this object.
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        Camera camera = cam.AddComponent<Camera>();
        tk2dCamera tk2d = cam.AddComponent<tk2dCamera>();
        GameMaster gm = cam.AddComponent<GameMaster>();
        CameraShake shake = cam.AddComponent<CameraShake>();
        CameraController follow = cam.AddComponent<CameraController>();
        shake.CamScript = tk2d;
        shake.CamControllerScript = follow;
        follow.CamScript = tk2d;
        follow.Cam = camera;
        // Both limit objects have no parent, so (6, 4) and (-6, -2) are world positions.
        follow.CameraLimitUpRight = Make("CameraLimitUpRight", null, 6f, 4f);
        follow.CameraLimitDownLeft = Make("CameraLimitDownLeft", null, -6f, -2f);

        // The fighters: body parts as children of their PlayerParent, on the player's layer.
        PlayerParent[] parents = new PlayerParent[2];
        // Player 1 is built at x = -3 on layer P1, player 2 at x = 3 on layer P2.
        for (int n = 1; n <= 2; n++)
        {
            string p = "P" + n;
            int layer = n == 1 ? p1 : p2;
            GameObject root = Make(p, null, n == 1 ? -3f : 3f, 0f);
            // The root's scale of 10 multiplies its children's small offsets: the head's local
            // 0.12 puts it 1.2 units above the root.
            root.transform.localScale = new Vector3(10f, 10f, 10f);
            // parents keeps both roots for the face renderers looked up near the end of Build.
            PlayerParent parent = parents[n - 1] = root.AddComponent<PlayerParent>();
            Rigidbody2D torso = Body(Make(p + "Torso", root), layer);
            GameObject head = Make(p + "Head", root, 0f, 0.12f);
            head.tag = "Head";
            Body(head, layer);
            EnableOnlyOneSpriteRenderer faces = head.AddComponent<EnableOnlyOneSpriteRenderer>();
            // The two face sprites are children of the head; the head's own renderer from Body is
            // not in the list.
            faces.OptionalSprites = Children(head, p + "Face", 2, g => Sprite(g, Color.white));
            faces.UIImagesToReplace = new Image[0];
            faces.IsHead = true;
            // Each arm object holds the arm and its hand, so a handicap that turns off or scales an arm takes the hand too.
            GameObject[] armObjects = new GameObject[2];
            Rigidbody2D[] arms = new Rigidbody2D[2];
            Grabber[] hands = new Grabber[2];
            string[] sides = { "Left", "Right" };
            for (int s = 0; s < 2; s++)
            {
                // side is -1 for the left arm and 1 for the right, putting arms at ±0.06 and hands
                // further out at ±0.09 in root units, 0.6 and 0.9 after the scale of 10.
                float side = s == 0 ? -1f : 1f;
                armObjects[s] = Make(p + sides[s] + "ArmObject", root);
                arms[s] = Body(Make(p + sides[s] + "Arm", armObjects[s], side * 0.06f, 0.03f), layer);
                GameObject hand = Make(p + sides[s] + "Hand", armObjects[s], side * 0.09f, -0.02f);
                Body(hand, layer);
                // The hand's own joint is handed to its Grabber as GrabbingJoint; Build leaves its
                // connected body unset.
                HingeJoint2D joint = hand.AddComponent<HingeJoint2D>();
                hands[s] = hand.AddComponent<Grabber>();
                hands[s].GrabbingJoint = joint;
            }
            Rigidbody2D[] legs = { Body(Make(p + "LeftLeg", root, -0.03f, -0.1f), layer), Body(Make(p + "RightLeg", root, 0.03f, -0.1f), layer) };
            foreach (Rigidbody2D leg in legs) leg.gameObject.AddComponent<KickOtherPlayer>();
            parent.GrabberLeftHand = hands[0];
            parent.GrabberRightHand = hands[1];

            // Field names are built from the player number, e.g. for n = 2 "P2Parent",
            // "GrabberP2LeftHand" and "LeftLegP2Rigidbody"; each must match a public GameMaster
            // field exactly.
            Set(gm, p + "Parent", parent);
            Set(gm, p + "Head", head);
            Set(gm, p + "TorsoRB", torso);
            Set(gm, "GrabberP" + n + "LeftHand", hands[0]);
            Set(gm, "GrabberP" + n + "RightHand", hands[1]);
            Set(gm, "LeftLegP" + n + "Rigidbody", legs[0]);
            Set(gm, "RightLegP" + n + "Rigidbody", legs[1]);
            Set(gm, "LeftArmP" + n + "Rigidbody", arms[0]);
            Set(gm, "RightArmP" + n + "Rigidbody", arms[1]);
            Set(gm, p + "ArmObjects", armObjects);
            Set(gm, p + "LegObjects", legs.Select(l => l.gameObject).ToArray());
            Set(follow, p + "Object", torso.gameObject);
        }

        // The sounds: the audio objects keep themselves across loads.
        GameObject audio = Make("AudioController");
        // 38 unnamed sources share one object, so sounds and show tell them apart only by index,
        // as in "sound AudioController 5".
        for (int i = 0; i < 38; i++) audio.AddComponent<AudioSource>();
        AudioController ac = audio.AddComponent<AudioController>();
        // The two music sources sit on their own children and so are not among those indices.
        ac.VictoryMusic = Make("VictoryMusic", audio).AddComponent<AudioSource>();
        ac.FailMusic = Make("FailMusic", audio).AddComponent<AudioSource>();

        GameObject music = Make("MusicPlayer");
        // One mixer backs the music group and all three snapshots; show prints the mixer's current
        // snapshot on the music source's line.
        AudioMixer mixer = new AudioMixer { name = "MusicMixer" };
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.volume = 0.5f;
        musicSource.outputAudioMixerGroup = new AudioMixerGroup { name = "Music", audioMixer = mixer };
        MusicPlayer mp = music.AddComponent<MusicPlayer>();
        mp.NormalMusicSnapshot = new AudioMixerSnapshot { name = "Normal", audioMixer = mixer };
        mp.HalloweenMusicSnapshot = new AudioMixerSnapshot { name = "Halloween", audioMixer = mixer };
        mp.SnapshotLowVol = new AudioMixerSnapshot { name = "LowVol", audioMixer = mixer };

        GameObject between = Make("AudioBetweenScenes");
        // Seven more sources, again known only by their index on this object.
        for (int i = 0; i < 7; i++) between.AddComponent<AudioSource>();
        between.AddComponent<AudioBetweenScenes>();
        Make("GoToFirstRoundOnFirstLoad").AddComponent<GoToFirstRoundOnFirstLoad>();
        Make("AdsByUnity").AddComponent<AdsByUnity>();

        // The levels, the computer player and the lava.
        CPUPlayer cpu = Make("CPU").AddComponent<CPUPlayer>();
        GameObject levels = Make("Levels");
        LevelsParent levelsParent = levels.AddComponent<LevelsParent>();
        levelsParent.CPUPlayerScript = cpu;
        levelsParent.LevelsArray = new GameObject[2];
        // Level0 and Level1 are built alike; only the cliff distance differs, 8 for the first and
        // 9 for the second.
        for (int i = 0; i < 2; i++)
        {
            GameObject levelObject = levelsParent.LevelsArray[i] = Make("Level" + i, levels);
            Level level = levelObject.AddComponent<Level>();
            level.CliffPosFromCenter = 8f + i;
            Sprite(Make("Level" + i + "Ground", levelObject, 0f, -0.4f), new Color(0.8f, 0.4f, 0.2f));
            // The two rocks make up set 1; the lambda returns the object itself, not its renderer.
            level.OptionalObjectSet1 = Children(levelObject, "Level" + i + "Rock", 2, g => { Sprite(g, new Color(0.5f, 0.5f, 0.6f)); return g; });
            level.OptionalObjectSet2 = level.OptionalObjectSet3 = level.OptionalObjectSet4 = level.OptionalObjectSet5 = new GameObject[0];
        }
        GameObject lava = Make("Lava", null, 0f, -6f);
        // The lava is a trigger collider without a rigidbody, 6 units below the origin.
        lava.AddComponent<Collider2D>().isTrigger = true;
        EndLevelOnCollision end = lava.AddComponent<EndLevelOnCollision>();
        end.ParticlesOnCollision = new[] { Make("LavaSplash", lava).AddComponent<ParticleSystem>() };

        // The scenery.
        GameObject scenery = Make("Scenery");
        GameObject bat = Make("Bat", scenery, -6f, 3f);
        // The bat is the only body built as a trigger, and it sits on the Grabbable layer.
        Body(bat, LayerMask.NameToLayer("Grabbable"), true);
        bat.AddComponent<Bat>();
        GameObject bouncer = Make("Bouncer", scenery, 0f, -3f);
        // The bouncer has a collider but no rigidbody, and a bounce force of 300.
        bouncer.AddComponent<Collider2D>();
        bouncer.AddComponent<BounceOnCollisionWithPlayer>().BounceForce = 300f;
        bouncer.AddComponent<BounceSoundOnCollisionWithPlayer>();
        GameObject ball = Make("BouncyBall", scenery, 5f, 2f);
        Body(ball, 0);
        ball.AddComponent<BouncePlayers>();
        ball.AddComponent<LimitRigidBody2DVelocity>();
        GameObject dome = Make("TumbleDome", scenery, -5f, -4f);
        Body(dome, LayerMask.NameToLayer("TumbleDome"));
        dome.AddComponent<MoveCenterOfMass>().yValue = -0.5f;
        Make("RisingObject", scenery, 0f, -8f).AddComponent<MoveTransformUp>();
        GameObject horizon = Make("Horizon", scenery, 0f, 2f);
        // Three horizon sprites at x = -20, 0 and 20 around the horizon object; its MoveHorizonBG
        // gets the camera transform.
        Children(horizon, "Horizon", 3, g => Sprite(g, Color.white), 20f);
        MoveHorizonBG parallax = horizon.AddComponent<MoveHorizonBG>();
        parallax.CamT = cam.transform;
        parallax.MoveAheadAmount = 30f;
        GameObject glow = Make("GlowSprite", scenery, 0f, 5f);
        Sprite(glow, new Color(1f, 0.5f, 0f));
        glow.AddComponent<PingPongColorGValue>();
        Make("PulsingSun", scenery, 4f, 6f).AddComponent<PingPongScaleWithRealTime>();
        GameObject embers = Make("Embers", scenery, 0f, -5f);
        embers.AddComponent<ParticleSystem>();
        embers.AddComponent<ParticleSystemUnscaledTime>();
        GameObject crowd = Make("BackgroundSet", scenery, 0f, 1f);
        EnableOnlyOneSpriteRenderer crowdSprites = crowd.AddComponent<EnableOnlyOneSpriteRenderer>();
        crowdSprites.OptionalSprites = Children(crowd, "BackgroundCharacter", 3, g => Sprite(g, Color.white));
        crowdSprites.UIImagesToReplace = new Image[0];
        Material victoryHeads = new Material { name = "VictoryParticleHeads" };
        // Each player's first EnableOnlyOneSpriteRenderer is the head's, the only one under a
        // player root; with the crowd's they share one material and go to GameMaster together.
        EnableOnlyOneSpriteRenderer[] eoosrs = { parents[0].GetComponentsInChildren<EnableOnlyOneSpriteRenderer>()[0], parents[1].GetComponentsInChildren<EnableOnlyOneSpriteRenderer>()[0], crowdSprites };
        foreach (EnableOnlyOneSpriteRenderer e in eoosrs) e.VictoryParticleHeads = victoryHeads;
        gm.BothPlayersEOOSRArray = eoosrs;
        gm.SwitchOnForHalloweenMode = new[] { Make("HalloweenPumpkins", scenery, 2f, -1f) };

        HueRandomizer hue = Make("HueRandomizer").AddComponent<HueRandomizer>();
        // The randomizer recolours the sprites that this LevelsParent reports for the active
        // level.
        hue.LevelsParentScript = levelsParent;
        gm.HueRandomizerScript = hue;

        // Strike words and dialogue, and the particle pools.
        GameObject bonus = Make("BonusMessages");
        BonusMessageHandler bmh = bonus.AddComponent<BonusMessageHandler>();
        // Six bonus text meshes, each with ScaleFXOnEnable added first; the array holds the text
        // meshes, not their objects.
        bmh.BonusTextMeshes = Children(bonus, "BonusText", 6, g => { g.AddComponent<ScaleFXOnEnable>(); return g.AddComponent<tk2dTextMesh>(); });
        bmh.BasicColor = new Color(1f, 0.9f, 0.2f);
        bmh.SpecialColor = new Color(1f, 0.3f, 0.2f);
        bmh.DialogueColor = Color.white;
        // Three pools of three particle systems; each pool's PlaceParticles lands in the
        // GameMaster field Place<name>ParticlesScript, e.g. PlaceStrikeParticlesScript.
        foreach (string pool in new[] { "Strike", "Explosion", "Victory" })
        {
            GameObject particles = Make(pool + "Particles");
            Children(particles, pool + "Particle", 3, g => g.AddComponent<ParticleSystem>());
            Set(gm, "Place" + pool + "ParticlesScript", particles.AddComponent<PlaceParticles>());
        }

        // The UI: an object per screen, text and toggle of GameMaster, named after its field.
        GameObject canvas = Make("Canvas");
        GameObject touch = Make("TouchControl", canvas);
        TouchControl touchControl = touch.AddComponent<TouchControl>();
        // The button names double as TouchControl field names, so Set fills P1LeftButton and the
        // rest.
        foreach (string b in new[] { "P1LeftButton", "P1RightButton", "P2LeftButton", "P2RightButton" })
        {
            GameObject button = Make(b, touch);
            PlayerButton pb = button.AddComponent<PlayerButton>();
            pb.PressedHighLight = Make(b + "Light", button, 0f, 0f, false);
            Set(touchControl, b, pb);
        }
        gm.TouchControlScript = touchControl;

        // All screens start active under Canvas; this loop must run first, since the loops below
        // parent into gm.VisibleAfterGameStart, gm.VictoryScreenMain and gm.SettingsScreen.
        foreach (string screen in new[] { "ReadyScreen", "MenuScreen", "VisibleAfterGameStart", "SettingsScreen", "PauseMenu", "VictoryScreenMain", "HowToScreen", "ReplayButton" })
            Set(gm, screen, Make(screen, canvas));
        foreach (string text in new[] { "ReadyText", "FightText" })
            Set(gm, text, UIText(text, canvas, text == "FightText" ? "FIGHT!" : "", false).gameObject);
        foreach (string text in new[] { "Neutral", "P1", "P2" })
            Set(gm, "RandomnessRoundStartText" + text, UIText("RandomnessRoundStartText" + text, canvas));
        foreach (string hint in new[] { "HoldButtonTextP1Left", "HoldButtonTextP1Right", "HoldButtonTextP2", "HoldButtonInstructionWebglP1", "HoldButtonInstructionWebglP2", "PointerP2" })
            Set(gm, hint, Make(hint, gm.VisibleAfterGameStart));
        foreach (string victory in new[] { "VictoryScreenNormalText", "VictoryScreenFLAWLESSText", "VictoryScreenDEFEATText", "VictoryScreenFlawlessDefeat" })
            Set(gm, victory, Make(victory, gm.VictoryScreenMain));
        foreach (string settings in new[] { "SettingsGameplay", "SettingsAudio", "SettingsInfo" })
            Set(gm, settings, Make(settings, gm.SettingsScreen));
        // SettingsGameplay and SettingsAudio must already be set by the loop just above, since
        // these loops parent into them.
        foreach (string toggle in new[] { "RulesStrict", "RulesFairRandom", "RulesTotallyRandom", "DifficultyEasy", "DifficultyMedium", "DifficultyHard", "DifficultyRandomText", "ControlsBoth", "ControlsLeft", "ControlsRight", "HalloweenUIObjectON", "HalloweenUIObjectOFF" })
            Set(gm, toggle, Make(toggle, gm.SettingsGameplay));
        foreach (string toggle in new[] { "SoundUIObjectON", "SoundUIObjectOFF", "MusicUIObjectON", "MusicUIObjectOFF", "AnnouncerUIObjectON", "AnnouncerUIObjectOFF" })
            Set(gm, toggle, Make(toggle, gm.SettingsAudio));
        // All four fields share one empty array instance, as do the two on the next line.
        gm.ObjectsToEnableAtRoundStart = gm.ObjectsToDisableAtRoundEnd = gm.P1AppearAtVictory = gm.P2AppearAtVictory = new GameObject[0];
        gm.SteamObjectsToDisable = gm.SteamObjectsToENABLE = new GameObject[0];
        gm.ParticlesToResizeForSteam = new ParticleSystem[0];

        GameObject lives = Make("ScoreUI", canvas);
        ScoreUI score = lives.AddComponent<ScoreUI>();
        // Three icons per player; ScoreUI's Awake shows icon i only while i is below that player's
        // lives.
        score.LifeIconsP1 = Children(lives, "LifeP1_", 3, g => g);
        score.LifeIconsP2 = Children(lives, "LifeP2_", 3, g => g);
        gm.ScoreUIScript = score;

        GameObject intro = Make("Intro", canvas);
        DecreaseAlpha fade = intro.AddComponent<DecreaseAlpha>();
        // The fade object gets one image and one text, and an empty text mesh list.
        fade.UIImages = new[] { Make("IntroImage", intro).AddComponent<Image>() };
        fade.UITexts = new[] { UIText("IntroText", intro, "A GAME BY SAMPLE STUDIO") };
        fade.TextMeshes = new tk2dTextMesh[0];
        UIText("Title", canvas, "TITLE").gameObject.AddComponent<Gradient>();
    }
}
