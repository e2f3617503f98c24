/*
 * Builds every scene's objects in code and registers each builder with Host under its scene name.
 * Each builder makes a GameManager carrying the scene's state component, the menu panels or level
 * geometry it needs, and a Systems object holding Game plus that scene's system components, with
 * their Inspector values set directly. The builders share a few helpers: Obj creates and places an
 * object, Art adds a placeholder mesh, Inactive and Trigger adjust objects, and Entry, Link, Focus
 * and Show wire up menu entries. Prefabs are built as ordinary scene objects and then handed to
 * Host.MakePrefab.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes, built in code as the engine would load them from the scene files: each builds only
/// the objects its systems look up, with the Inspector values they need. Art is a blank placeholder
/// (an empty mesh with a white material). Build order: 0 MainMenue, 1 CharacterSelection,
/// 2 HowToPlay, 3 Credits, 4 Level1.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Copied into each scene's LogSystem when that scene is built, so a change only affects scenes
    /// built afterwards.
    /// </summary>
    public static bool LogOn;

    /// <summary>
    /// Indexed by player slot 0 to 3. PlayerPanel uses it for the name tag, and the head options
    /// use it for their names, so a slot above 3 would index past the end.
    /// </summary>
    static readonly string[] Heads = { "Ann", "Bob", "Cid", "Dot" };

    /// <summary>
    /// Registered in the same order as the build indices listed in the class summary.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("MainMenue", MainMenue);
        Host.AddScene("CharacterSelection", CharacterSelection);
        Host.AddScene("HowToPlay", HowToPlay);
        Host.AddScene("Credits", Credits);
        Host.AddScene("Level1", Level1);
    }

    // ---------------------------------------------------------------- menus

    static void MainMenue()
    {
        // The main menu uses the selection stats only to hold its single menu panel, assigned at
        // the end of this method.
        ComCharSelStats stats = Obj("GameManager").AddComponent<ComCharSelStats>();
        GameObject panel = Obj("MenuPanel");
        ComCharSelInfo info = Panel(panel, 1);
        MenueElement play = Entry("Play", panel, 0, MenueElement.MenueElementType.PlayMenue, CEventType.GoToCharSel);
        MenueElement howTo = Entry("HowTo", panel, -1, MenueElement.MenueElementType.PlayMenue, CEventType.GoToHowTo);
        MenueElement credits = Entry("Credits", panel, -2, MenueElement.MenueElementType.PlayMenue, CEventType.GoToCredits);
        // The list wraps, so moving down from Credits returns to Play and moving up from Play
        // lands on Credits.
        Link(play, howTo, credits);
        // Play starts highlighted. Every other entry keeps its inactive graphics.
        Focus(info, play);
        stats.players = new[] { panel };

        GameObject systems = MenuSystems(ComGameStats.GameStates.LevelUp);
        SysMusic music = systems.AddComponent<SysMusic>();
        music.musicSource = systems.AddComponent<AudioSource>();
        // Tracks and intros are parallel arrays: TrackA pairs with the 4-second TrackAIntro, and
        // TrackB with the 5-second TrackBIntro.
        music.tracks = new[] { new AudioClip("TrackA", 60), new AudioClip("TrackB", 60) };
        music.tracks_intros = new[] { new AudioClip("TrackAIntro", 4), new AudioClip("TrackBIntro", 5) };
    }

    static void CharacterSelection()
    {
        ComCharSelStats stats = Obj("GameManager").AddComponent<ComCharSelStats>();
        stats.selectedLevel = "Level1";
        stats.gameMode = "Chase";
        stats.WayToWin = "Score";
        stats.gameGoal = "10";
        stats.selectionGUI = Obj("SelectionGUI");
        stats.gameGUI = Inactive(Obj("KingGameGUI"));
        // Four face buttons are spaced 2 apart at x -3, -1, 1 and 3, followed by the marker, which
        // starts hidden. This matches the order ComCharSelStats documents for allButtons.
        stats.allButtons = new[]
        {
            Art("ButtonA", stats.gameGUI, -3, 0), Art("ButtonB", stats.gameGUI, -1, 0),
            Art("ButtonX", stats.gameGUI, 1, 0), Art("ButtonY", stats.gameGUI, 3, 0),
            Inactive(Art("ButtonMarker", stats.gameGUI))
        };
        stats.timeTilGame = Obj("TimeTilGame", stats.gameGUI).AddComponent<TextMesh>();

        GameObject levelPanel = LevelPanel();
        // The four player panels come first and the level panel comes last, so the level panel is
        // at index 4.
        stats.players = new[] { PlayerPanel(0), PlayerPanel(1), PlayerPanel(2), PlayerPanel(3), levelPanel };

        GameObject systems = MenuSystems(ComGameStats.GameStates.CharacterSelection);
        // This is the same object as the last entry of stats.players.
        systems.AddComponent<SysCharacterSelection>().levelSelectionMenue = levelPanel;
        systems.AddComponent<SysColorChange>();
    }

    /// <summary>
    /// One player's panel: a join entry, then head, colour, body and an aim switch.
    /// </summary>
    static GameObject PlayerPanel(int slot)
    {
        // Panels are 5 apart and centred on 0: slot 0 sits at x -7.5, slot 1 at -2.5, slot 2 at
        // 2.5 and slot 3 at 7.5.
        GameObject panel = Obj("Player" + (slot + 1), null, slot * 5 - 7.5f, 0);
        // Player panels get ids 1 to 4, and the level panel uses id 0.
        ComCharSelInfo info = Panel(panel, slot + 1);
        info.confirmEvent = CEventType.PlayerIsReady;
        info.headID = slot;
        info.playerName = Heads[slot];
        info.color = "white";
        info.nameTag = Obj("NameTag", panel, 0, 2).AddComponent<TextMesh>();
        info.nameTag.text = Heads[slot];
        info.Grayouter = Inactive(Art("Grayouter", panel));
        // All four crowns sit at the same spot above the panel and start hidden.
        info.crowns = Enumerable.Range(0, 4).Select(h => Inactive(Art("Crown" + h, panel, 0, 3))).ToArray();
        info.spot = Obj("Spot", panel, 0, 6).AddComponent<Light>();
        // GUIElements starts hidden, and Confirm is its child, so Confirm stays invisible until
        // GUIElements is activated.
        info.GUIElements = Inactive(Obj("GUIElements", panel));
        info.confirm = Art("Confirm", info.GUIElements, 0, -6);
        info.undo = Inactive(Art("Undo", panel, 0, -6));
        info.clickCounter = Inactive(Obj("ClickCounter", panel, 0, -7));
        info.clickCounterTxt = info.clickCounter.AddComponent<TextMesh>();
        info.joinSign = Art("JoinSign", panel, 0, 1);
        info.joinPlayer = new[] { Art("JoinPlayer", panel, 0, -1) };
        Obj("ReadyMark", panel, 0, 4).AddComponent<Animation>();

        // Entry gives a pulse to PlayMenue entries except JoinGame ones, so the join entry gets no
        // animation objects.
        MenueElement join = Entry("Join", panel, 0, MenueElement.MenueElementType.PlayMenue, CEventType.JoinGame);
        info.joinElement = join.gameObject;
        Focus(info, join);
        // With a single entry, Link points both next and previous back at Join itself: (0+1)%1 and
        // (0+1-1)%1 are both 0.
        Link(join);
        // Head, colour, body and aim are children of this hidden object, so none of them shows
        // until it is activated.
        info.joinedElements = Inactive(Obj("Joined", panel));
        // This produces head_0_Ann through head_3_Dot, in the same order as Heads.
        MenueElement head = Entry("Head", info.joinedElements, 0, MenueElement.MenueElementType.Selection, CEventType.SetSelection,
            Enumerable.Range(0, 4).Select(h => "head_" + h + "_" + Heads[h]).ToArray());
        MenueElement colour = Entry("Colour", info.joinedElements, -1, MenueElement.MenueElementType.Selection, CEventType.SetSelection,
            "Container_white", "Container_magenta", "Container_cyan", "Container_yellow");
        MenueElement body = Entry("Body", info.joinedElements, -2, MenueElement.MenueElementType.Selection, CEventType.SetSelection, "body_0", "body_1");
        MenueElement aim = Entry("AimSwitch", info.joinedElements, -3, MenueElement.MenueElementType.Switch, CEventType.PlayMenueOption);
        // Entry has already shown option 0. Show hides that option and reveals the slot's own
        // head; for slot 0 it hides and reshows the same option.
        Show(head, slot);
        Link(head, colour, body, aim);
        // The panel starts focused on Join, but firstElement records Head as the entry the joined
        // list begins with.
        info.firstElement = head;
        return panel;
    }

    /// <summary>
    /// The level menu the king gets; it is listed last in ComCharSelStats.players.
    /// </summary>
    static GameObject LevelPanel()
    {
        // Placed at y -10, below the player panels.
        GameObject panel = Obj("LevelPanel", null, 0, -10);
        // Id 0 keeps this panel apart from the player panels, which use ids 1 to 4.
        ComCharSelInfo info = Panel(panel, 0);
        info.canUse = false;
        info.infoValid = true;
        info.confirmEvent = CEventType.PlayersAreReady;
        info.GUIElements = Obj("LevelGUI", panel);
        info.undo = Inactive(Obj("LevelUndo", panel));
        // Level has only one option, so Level1 is the only level on offer.
        MenueElement level = Entry("Level", panel, 0, MenueElement.MenueElementType.Selection, CEventType.SetSelectionLevel, "level_Level1");
        MenueElement mode = Entry("GameMode", panel, -1, MenueElement.MenueElementType.Selection, CEventType.SetSelectionLevel, "gameMode_Chase", "gameMode_Gather");
        MenueElement way = Entry("WayToWin", panel, -2, MenueElement.MenueElementType.Selection, CEventType.SetSelectionLevel, "wayToWin_Score", "wayToWin_Time");
        MenueElement goal = Entry("Goal", panel, -3, MenueElement.MenueElementType.Selection, CEventType.SetSelectionLevel, "goal_10", "goal_20", "goal_30");
        Link(level, mode, way, goal);
        Focus(info, level);
        // Focus set the Level entry's active graphics before this point. Deactivating the panel
        // root hides the whole panel, including that highlighted entry.
        return Inactive(panel);
    }

    static void HowToPlay()
    {
        // The stats component keeps its defaults, so players stays an empty array.
        Obj("GameManager").AddComponent<ComCharSelStats>();
        Art("Instructions", null);
        MenuSystems(ComGameStats.GameStates.IngamePause);
    }

    static void Credits()
    {
        Obj("GameManager").AddComponent<ComCharSelStats>();
        // Credits are the only scene with a scrolling text object. Its scrollup speed is 2.
        Art("CreditsText", null).AddComponent<scrollup>().speed = 2;
        // Credits get only the start, input and log systems, with no menu controls or menu system.
        GameObject systems = Systems();
        systems.AddComponent<SysInitiationMenue>().musicPrefab = MusicPrefab();
        systems.AddComponent<SysInput>().currGameState = ComGameStats.GameStates.LevelUp;
        systems.AddComponent<LogSystem>().LogOn = LogOn;
    }

    /// <summary>
    /// Game with the systems every menu has: start, input, menu controls, scene loads and the log.
    /// </summary>
    static GameObject MenuSystems(ComGameStats.GameStates inputState)
    {
        // Every menu except Credits gets these five systems. Only the input state differs between
        // scenes.
        GameObject systems = Systems();
        systems.AddComponent<SysInitiationMenue>().musicPrefab = MusicPrefab();
        systems.AddComponent<SysInput>().currGameState = inputState;
        systems.AddComponent<SysMenueControlls>().waitDuration = 0.25f;
        systems.AddComponent<SysMenues>();
        systems.AddComponent<LogSystem>().LogOn = LogOn;
        return systems;
    }

    static GameObject MusicPrefab()
    {
        // Each call builds a new Music object with an AudioSource and turns it into a prefab, so
        // every menu scene makes its own.
        GameObject music = Obj("Music");
        music.AddComponent<AudioSource>();
        return Host.MakePrefab(music);
    }

    static ComCharSelInfo Panel(GameObject panel, int id)
    {
        // Both movement directions are enabled on every panel; LevelPanel then changes canUse and
        // infoValid.
        ComCharSelInfo info = panel.AddComponent<ComCharSelInfo>();
        info.id = id;
        info.canMoveVertical = true;
        info.canMoveHorizontal = true;
        return info;
    }

    /// <summary>
    /// A menu entry with its active and inactive graphics and its options (the first one shown).
    /// Selection entries get a left and a right arrow animation, PlayMenue entries a pulse.
    /// </summary>
    static MenueElement Entry(string name, GameObject parent, float y, MenueElement.MenueElementType type, CEventType activationEvent, params string[] options)
    {
        // Entries sit at x 0 relative to their parent and are stacked by the y passed in (0, -1,
        // -2, ...).
        GameObject go = Obj(name, parent, 0, y);
        MenueElement element = go.AddComponent<MenueElement>();
        element.currMenueElementType = type;
        element.activationEvent = activationEvent;
        // The active graphics start hidden. Focus swaps the active and inactive graphics for the
        // entry that starts selected.
        element.graphicsActive = Inactive(Art(name + "Active", go));
        element.graphicsInactive = Art(name + "Inactive", go);
        // Each option is a hidden Art child. When no options are passed, the array is empty.
        element.options = options.Select(option => Inactive(Art(option, go))).ToArray();
        if (type == MenueElement.MenueElementType.Selection)
        {
            // The arrows sit at x -2 and +2 and bounce 0.3 outward. Every Selection entry built
            // here passes at least one option, which Show(element, 0) needs.
            element.animationObjs = new[] { Arrow(go, -1), Arrow(go, 1) };
            Show(element, 0);
        }
        else if (type == MenueElement.MenueElementType.PlayMenue && activationEvent != CEventType.JoinGame)
        {
            // Only PlayMenue entries other than join get a pulse. No branch assigns animation
            // objects to Switch entries, such as the aim switch.
            CustomAnimation pulse = Art(name + "Pulse", go).AddComponent<CustomAnimation>();
            pulse.scaleVector = new Vector3(0.2f, 0.2f, 0);
            pulse.bounce = true;
            pulse.duration = 0.15f;
            element.animationObjs = new[] { pulse };
        }
        return element;
    }

    static CustomAnimation Arrow(GameObject entry, float side)
    {
        // For side -1 this produces ArrowLeft at local x -2 with movement (-0.3, 0, 0). For side 1
        // it produces ArrowRight at +2 moving +0.3.
        CustomAnimation arrow = Art(side < 0 ? "ArrowLeft" : "ArrowRight", entry, side * 2, 0).AddComponent<CustomAnimation>();
        arrow.movementVector = new Vector3(side * 0.3f, 0, 0);
        arrow.bounce = true;
        arrow.duration = 0.1f;
        return arrow;
    }

    static void Show(MenueElement element, int option)
    {
        // The current option is hidden before the new one is shown, so exactly one option is
        // visible as long as only one was visible before. Both indices must be inside the options
        // array.
        element.options[element.currentOption].SetActive(false);
        element.currentOption = option;
        element.options[option].SetActive(true);
    }

    static void Focus(ComCharSelInfo info, MenueElement element)
    {
        // The previously focused entry is not reset. Each panel calls Focus only once, at build
        // time.
        info.currentActiveElement = element;
        element.graphicsActive.SetActive(true);
        element.graphicsInactive.SetActive(false);
    }

    /// <summary>
    /// Chains the entries top to bottom, wrapping around at both ends.
    /// </summary>
    static void Link(params MenueElement[] entries)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            // Example with 3 entries: i=0 gets next 1 and previous (0+3-1)%3=2, while i=2 gets
            // next 0. Adding the length before subtracting keeps the modulo from going negative.
            entries[i].nextObject = entries[(i + 1) % entries.Length].gameObject;
            entries[i].previousObject = entries[(i + entries.Length - 1) % entries.Length].gameObject;
        }
    }

    // ---------------------------------------------------------------- the level

    static void Level1()
    {
        GameObject manager = Obj("GameManager");
        ComGameStats stats = manager.AddComponent<ComGameStats>();
        stats.gravity = 40;
        stats.cyanJumpBoost = 1.4f;
        stats.magentaSpeedBoost = 1.5f;
        stats.yellowGravityChange = 0.5f;
        stats.kingSpeedBoost = 1.1f;
        stats.magenta = new Color(1, 0, 1);
        stats.cyan = new Color(0, 1, 1);
        stats.yellow = new Color(1, 1, 0);
        stats.black = new Color(0, 0, 0);
        stats.gray = new Color(0.5f, 0.5f, 0.5f);
        stats.gold = new Color(1, 0.84f, 0);
        stats.white = new Color(1, 1, 1);
        manager.AddComponent<ComFixedInfo>();
        // The capture component is configured with the file name Capture, objects named
        // playerBody, and a 0.5-second interval.
        sCapturePosition capture = manager.AddComponent<sCapturePosition>();
        capture.vsFileName = "Capture";
        capture.vasCapturedObjects = new[] { "playerBody" };
        capture.vfCaptureEverySec = 0.5f;

        // The level: a row of colourable platforms from x -30 to 20, a yellow one above the cyan one.
        GameObject level = Obj("Level");
        // Each platform is 10 wide and they are centred 10 apart, so they meet edge to edge. The
        // yellow platform is 6 wide at x 5, so it spans x 2 to 8 above the cyan one.
        GameObject bomb = Platform(level, "BombPlatform", -25, 0, 10, ComColorContainer.Color.magenta);
        // The bomb platform is a magenta platform whose ComBomb starts in the Bomb state.
        bomb.AddComponent<ComBomb>().currObjectState = ComBomb.ObjectStates.Bomb;
        Platform(level, "WhitePlatform", -15, 0, 10, ComColorContainer.Color.white);
        Platform(level, "MagentaPlatform", -5, 0, 10, ComColorContainer.Color.magenta);
        Platform(level, "CyanPlatform", 5, 0, 10, ComColorContainer.Color.cyan);
        Platform(level, "WhitePlatform2", 15, 0, 10, ComColorContainer.Color.white);
        Platform(level, "YellowPlatform", 5, 3.5f, 6, ComColorContainer.Color.yellow);
        foreach (float x in new[] { -18f, -12f, -7f, -2f, 3f, 12f })
        {
            // Six respawn points at height 3 are tagged RespawnPoint, each with a lock time of 3.
            ComRespawn respawn = Art("RespawnPoint", null, x, 3, 0, "RespawnPoint").AddComponent<ComRespawn>();
            respawn.respawnLockTime = 3;
        }
        // This tag is spelled crownRespawnPoint with a lowercase first letter, unlike
        // RespawnPoint.
        Obj("CrownRespawnPoint", null, 0, 2, 0, "crownRespawnPoint");

        // The cyan refill is built as a trigger, then made into a prefab for the spawner at x -15.
        GameObject refill = Trigger(Art("ColorRefill", null, 0, 0, 0, "ColorRefill"));
        ComColorContainer refillColour = refill.AddComponent<ComColorContainer>();
        refillColour.currActiveColor = ComColorContainer.Color.cyan;
        refillColour.container.Add(ComColorContainer.Color.cyan);
        refill.AddComponent<Entity>();
        Spawner("RefillSpawner", -15, Host.MakePrefab(refill), 5);
        // Normal valuables are worth 5 and insta-pick valuables are worth 2. Both spawners use a
        // respawn time of 5.
        Spawner("ValuablesSpawner", -5, Valuable("Valuable", false, 5), 5);
        Spawner("InstaValuablesSpawner", 8, Valuable("InstaValuable", true, 2), 5);
        Trigger(Obj("Dropzone", null, -18, 1.5f, 0, "Dropzone"));
        GameObject teleporter = Trigger(Obj("Teleporter", null, 19.5f, 1.5f, 0, "Teleporter"));
        // The teleporter's trigger box is resized to 1 wide, 3 high and 4 deep.
        teleporter.GetComponent<BoxCollider>().size = new Vector3(1, 3, 4);
        ComTeleport teleport = teleporter.AddComponent<ComTeleport>();
        teleport.destination = Obj("TeleportTarget", null, -19, 1.5f);
        teleport.horizontal = true;
        Obj("Cloud", null, 0, 20, 10).AddComponent<uglyFloating>();
        Art("Water", null, 0, -10, 0).AddComponent<waaater>();

        // The GUI SysGUI reads.
        ComGUIStats gui = manager.AddComponent<ComGUIStats>();
        // The GUI root sits at y 100, away from the level, and the orthographic GUI camera is its
        // child at z -10.
        GameObject guiRoot = Obj("GUI", null, 0, 100);
        gui.raceTrack = Art("RaceTrack", guiRoot, 0, 4);
        gui.raceTrack.AddComponent<BoxCollider>().size = new Vector3(20, 1, 1);
        gui.allMarkerParent = Inactive(Obj("Markers", guiRoot));
        // Four score sprites start hidden at the same spot, each with a bouncing 0.2 scale pulse.
        gui.scores = Enumerable.Range(0, 4).Select(i => Sprite(Inactive(Art("Score" + i, guiRoot, 0, 4)))).ToArray();
        foreach (GameObject score in gui.scores)
        {
            CustomAnimation pulse = score.AddComponent<CustomAnimation>();
            pulse.scaleVector = new Vector3(0.5f, 0.5f, 0);
            pulse.bounce = true;
            pulse.duration = 0.2f;
        }
        gui.markers = Enumerable.Range(0, 4).Select(i => Sprite(Inactive(Art("Marker" + i, gui.allMarkerParent)))).ToArray();
        // Score crowns and score texts are children of each score, 1 above and 1 below it, so they
        // are hidden together with their score.
        gui.scoreCrowns = Enumerable.Range(0, 4).Select(i => Inactive(Art("ScoreCrown" + i, gui.scores[i], 0, 1))).ToArray();
        gui.scoresTxt = Enumerable.Range(0, 4).Select(i => Obj("ScoreText" + i, gui.scores[i], 0, -1).AddComponent<TextMesh>()).ToArray();
        // The main camera sits far back at z -100 and is tagged MainCamera.
        GameObject mainCamera = Obj("MainCamera", null, 0, 5, -100, "MainCamera");
        gui.mainCam = mainCamera.AddComponent<Camera>();
        gui.guiCam = Obj("GUICamera", guiRoot, 0, 0, -10).AddComponent<Camera>();
        gui.guiCam.orthographic = true;

        GameObject systems = Systems();
        SysInitiationGame initiation = systems.AddComponent<SysInitiationGame>();
        initiation.prefabPlayer = PlayerPrefab();
        // The overload effect is deactivated before it becomes a prefab.
        initiation.overloadEffectObj = Host.MakePrefab(Inactive(Art("OverloadEffect", null)));
        systems.AddComponent<SysInput>().currGameState = ComGameStats.GameStates.Ingame;
        systems.AddComponent<SysMovement>().landedParticles = Effect("LandedDust", 0.5f);
        systems.AddComponent<SysAbilities>().randomColorOverTime = true;
        systems.AddComponent<SysCollisions>();
        systems.AddComponent<SysColorChange>();
        systems.AddComponent<SysColorAffection>();
        systems.AddComponent<SysBuff>();
        systems.AddComponent<SysCoolDowns>();
        SysEffects effects = systems.AddComponent<SysEffects>();
        effects.stunEffectVisuals = Host.MakePrefab(Art("StunStars", null));
        effects.cyanJumpParticles = Effect("CyanJumpParticles", 1);
        // The start king is made before SysGUI reveals the markers at ManualStart.
        GameObject kingDummy = Obj("KingDummy", null, 0, 200);
        SysGamePlayChase chase = systems.AddComponent<SysGamePlayChase>();
        chase.prefabCrown = CrownPrefab();
        chase.kingStunDuration = 2;
        chase.Darkener = Inactive(Art("Darkener", null, 0, 0, -30));
        chase.goToMenue = Inactive(Art("GoToMenue", null, 0, 0, -31));
        chase.kingDummy = kingDummy;
        // Result positions are 4 apart at y 50: x -6, -2, 2 and 6.
        chase.GameResultPositions = Enumerable.Range(0, 4).Select(i => Obj("ResultPosition" + i, null, i * 4 - 6, 50)).ToArray();
        SysGUI sysGui = systems.AddComponent<SysGUI>();
        sysGui.crownMarker = Inactive(Art("CrownMarker", guiRoot));
        sysGui.crownMarker.AddComponent<TiledSprite>().spriteHeight = 1;
        sysGui.playerGlitter = Art("PlayerGlitter", guiRoot);
        SysLife life = systems.AddComponent<SysLife>();
        // Set to -30, which is well below the water placed at y -10.
        life.deadDeeps = -30;
        life.spawnPartiacles = Effect("SpawnParticles", 1.2f);
        life.kingDummy = kingDummy;
        SysOrthoCam orthoCam = systems.AddComponent<SysOrthoCam>();
        orthoCam.perspCam = mainCamera;
        orthoCam.gameStartMessage = Art("GameStartMessage", null, 0, 8);
        // The focus object is a child of the start message at its origin.
        orthoCam.gameStartMessageFocus = Art("GameStartMessageFocus", orthoCam.gameStartMessage);
        orthoCam.goalTextMesh = Obj("GoalText", guiRoot, 0, 5).AddComponent<TextMesh>();
        systems.AddComponent<SysCamera>();
        systems.AddComponent<SysPlayerAnim>();
        SysMusic music = systems.AddComponent<SysMusic>();
        music.musicSource = systems.AddComponent<AudioSource>();
        music.tracks = new[] { new AudioClip("LevelTrackA", 90), new AudioClip("LevelTrackB", 90) };
        music.tracks_intros = new[] { new AudioClip("LevelTrackAIntro", 3), new AudioClip("LevelTrackBIntro", 3) };
        systems.AddComponent<SysAim>();
        systems.AddComponent<SysImportLevelFile>();
        systems.AddComponent<SysButtonManager>();
        systems.AddComponent<LogSystem>().LogOn = LogOn;
    }

    /// <summary>
    /// A colourable platform 1 high and 4 deep on the Level layer, painted through its Visual child.
    /// </summary>
    static GameObject Platform(GameObject level, string name, float x, float y, float width, ComColorContainer.Color color)
    {
        // Platforms are tagged Colorable and placed on the Level layer. The collider takes the
        // given width, with height 1 and depth 4.
        GameObject platform = Obj(name, level, x, y, 0, "Colorable");
        platform.layer = LayerMask.NameToLayer("Level");
        platform.AddComponent<BoxCollider>().size = new Vector3(width, 1, 4);
        ComColorContainer colours = platform.AddComponent<ComColorContainer>();
        colours.currActiveColor = color;
        // The container starts holding only the platform's own colour.
        colours.container.Add(color);
        colours.visualContainer = new[] { Art("Visual", platform) };
        platform.AddComponent<ComRespawnAffecting>();
        platform.AddComponent<CustomAnimation>();
        platform.AddComponent<Entity>();
        return platform;
    }

    static void Spawner(string name, float x, GameObject deployingObj, float respawnTime)
    {
        // Every spawner sits at y 1.5 and is tagged Spawner.
        ComSpawner spawner = Obj(name, null, x, 1.5f, 0, "Spawner").AddComponent<ComSpawner>();
        spawner.deployingObj = deployingObj;
        spawner.respawnTime = respawnTime;
    }

    static GameObject Valuable(string name, bool instaPick, float value)
    {
        // Valuables are triggers tagged Valuables and are made into a prefab after their values
        // are set.
        GameObject valuable = Trigger(Art(name, null, 0, 0, 0, "Valuables"));
        ComValuables valuables = valuable.AddComponent<ComValuables>();
        valuables.instaPick = instaPick;
        valuables.value = value;
        valuable.AddComponent<Entity>();
        return Host.MakePrefab(valuable);
    }

    /// <summary>
    /// A short-lived effect prefab: an entity with a lifetime.
    /// </summary>
    static GameObject Effect(string name, float lifeTime)
    {
        GameObject effect = Obj(name);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<Entity>();
        // The lifetime is passed on to ComSuicide, for example 0.5 for the landing dust.
        effect.AddComponent<ComSuicide>().lifeTime = lifeTime;
        return Host.MakePrefab(effect);
    }

    static GameObject CrownPrefab()
    {
        // The crown prefab is a trigger on the Accessory layer with a Rigidbody.
        GameObject crown = Trigger(Art("Crown", null));
        crown.layer = LayerMask.NameToLayer("Accessory");
        crown.AddComponent<Rigidbody>();
        return Host.MakePrefab(crown);
    }

    /// <summary>
    /// The player: a container holding playerBody (tagged Player, with the character controller and
    /// every player component), its graphics with heads and crowns, and its effects.
    /// </summary>
    static GameObject PlayerPrefab()
    {
        // The prefab root is the container, while every player component lives on its playerBody
        // child.
        GameObject container = Obj("Player");
        GameObject body = Obj("playerBody", container, 0, 0, 0, "Player");
        body.AddComponent<CharacterController>();
        ComMovement movement = body.AddComponent<ComMovement>();
        movement.baseMoveSpeed = 8;
        movement.jumpHeight = 4;
        movement.jumpAscendTime = 0.3f;
        movement.maxJumpCount = 2;
        movement.direction = 1;
        GameObject graphics = Obj("PlayerGraphics", body);
        graphics.AddComponent<Animation>();
        GameObject visual = Art("BodyVisual", graphics);
        ComColorContainer colours = body.AddComponent<ComColorContainer>();
        colours.currActiveColor = ComColorContainer.Color.white;
        colours.container.Add(ComColorContainer.Color.white);
        colours.visualContainer = new[] { visual };
        ComPlayerStats playerStats = body.AddComponent<ComPlayerStats>();
        playerStats.respawnTimeMax = 3;
        // The item bone sits 0.8 in front of the body along x.
        playerStats.itemBone = Obj("ItemBone", body, 0.8f, 0);
        playerStats.kingEffect = Inactive(Art("KingEffect", body));
        playerStats.allVisuals = new[] { visual };
        body.AddComponent<ComAbilities>().baseGlobalCDMax = 0.5f;
        ComBuffs buffs = body.AddComponent<ComBuffs>();
        buffs.magentaEffect = Obj("MagentaEffect", body);
        buffs.magentaEffect.AddComponent<ParticleSystem>();
        buffs.cyanEffect = Obj("CyanEffect", body);
        buffs.cyanEffect.AddComponent<ParticleSystem>();
        buffs.yellowEffect = Obj("YellowEffect", body);
        body.AddComponent<ComPlayerAnim>();
        ComCustomisation customisation = body.AddComponent<ComCustomisation>();
        // Heads and crowns are aligned by index 0 to 3, matching Heads and the head_N options.
        customisation.allHeads = Enumerable.Range(0, 4).Select(h => Inactive(Art("Head" + h, graphics, 0, 1))).ToArray();
        customisation.allCrowns = Enumerable.Range(0, 4).Select(h => Inactive(Art("PlayerCrown" + h, graphics, 0, 1.5f))).ToArray();
        body.AddComponent<Entity>();
        return Host.MakePrefab(container);
    }

    // ---------------------------------------------------------------- building blocks

    /// <summary>
    /// The object holding Game and the scene's systems.
    /// </summary>
    static GameObject Systems()
    {
        GameObject systems = Obj("Systems");
        // Every scene's systems object carries a Game component.
        systems.AddComponent<Game>();
        return systems;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The parent is set before the local position, so x, y and z are relative to the
            // parent. Without a parent they are the world position.
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    /// <summary>
    /// A blank placeholder for art: an empty mesh drawn with a white material.
    /// </summary>
    static GameObject Art(string name, GameObject parent, float x = 0, float y = 0, float z = 0, string tag = null)
    {
        GameObject go = Obj(name, parent, x, y, z, tag);
        // Each call gets a new empty Mesh.
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static GameObject Sprite(GameObject go)
    {
        // With 6 frames, AnimatedSprite's texture scale is 1/6 and frame n is offset by (n-1)/6,
        // so frame 3 shows at offset 2/6.
        AnimatedSprite sprite = go.AddComponent<AnimatedSprite>();
        sprite.frameCount = 6;
        sprite.spriteHeight = 1;
        return go;
    }

    static GameObject Trigger(GameObject go)
    {
        // The collider is a trigger box with its default size unless the caller changes it, as the
        // teleporter does.
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    static GameObject Inactive(GameObject go)
    {
        // The same object is returned, so the call can wrap Art or Obj inline.
        go.SetActive(false);
        return go;
    }
}
