// The scenes and prefabs, built in code as the engine would load them from scene files: objects,
// components, serialized fields and the scene's listener wiring. Art is blank: named placeholders.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab into static fields first, then registers the scene builders by name. The
/// builders run later, inside a scene load, and read those fields, so Setup must come before any
/// load. Each builder wires its components the way scene data would: serialized fields are set by
/// name through Add, and event listeners are stored as a target and a method name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Prefabs built once by Setup under Host.Asset. Their objects are not live and appear in a
    /// scene only when something clones them.
    /// </summary>
    static LevelDetailView s_levelDetail;
    static GameOverPanel s_gameOverPanel;
    static Light s_powerMeter;
    static ParticleSystem s_aura;
    static GameObject s_trident, s_redParticles, s_fleet;
    static Floater[] s_debris;

    /// <summary>Registers every scene, builds the prefabs and asks for the main menu.</summary>
    public static void Setup()
    {
        // LevelDetail is passed as the builder itself, so it runs inside asset mode and its Level
        // Detail object never joins the live list.
        s_levelDetail = Host.Asset(LevelDetail);
        s_gameOverPanel = Host.Asset(GameOverPanel);
        s_powerMeter = Host.Asset(() => Make("Power Meter").AddComponent<Light>());
        s_aura = Host.Asset(() => Make("Aura").AddComponent<ParticleSystem>());
        s_trident = Host.Asset(() =>
        {
            var trident = Make("Trident");
            trident.AddComponent<Billboard>();
            Add<PlayInstantSound>(trident, "sound", new[] { new AudioClip("trident 1"), new AudioClip("trident 2") });
            return trident;
        });
        s_redParticles = Host.Asset(() => Make("Red Particles").AddComponent<ParticleSystem>().gameObject);
        // Two debris prefabs, Plank and Barrel, each returned as its Floater. The array becomes
        // every boat's _floatsam field.
        s_debris = new[] { Host.Asset(() => Debris("Plank")), Host.Asset(() => Debris("Barrel")) };
        // Three boats as children of one Fleet root, 6 units apart in x at z = -9. Cloning the
        // root clones all three, with each boat's internal references remapped to its own copies.
        s_fleet = Host.Asset(() =>
        {
            var fleet = Make("Fleet");
            Boat(fleet.transform, new Vector3(-6, 0, -9));
            Boat(fleet.transform, new Vector3(0, 0, -9));
            Boat(fleet.transform, new Vector3(6, 0, -9));
            return fleet;
        });

        // Registering only stores each builder under its name; nothing is built here.
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("SeaScene", SeaScene);
        Host.RegisterScene("LevelSupportScene", LevelSupportScene);
        Host.RegisterScene("Level1", Level1);
        Host.RegisterScene("Level2", Level2);
        // The load is queued and happens at the end of the next Host.Frame, which is why
        // Program.Start runs two frames before printing labels.
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    static void MainMenu()
    {
        new GameObject("Scene Controller Request").AddComponent<RequestSceneController>();
        // Each Filename must match a name registered in Setup, since a load looks up its builder
        // by that exact name.
        var levels = Add<LevelList>(Make("Levels"), "_levels", new[]
        {
            new LevelList.LevelInfo { Title = "Harbour", Filename = "Level1", Screenshot = new Sprite("harbour screenshot") },
            new LevelList.LevelInfo { Title = "Minefield", Filename = "Level2", Screenshot = new Sprite("minefield screenshot") },
        });
        var scroll = Make("Level Scroll View");
        Add<LevelScrollView>(scroll, "_levelList", levels, "_levelDetailParent", Make("Content", scroll.transform).transform,
            "_levelDetailPrefab", s_levelDetail);
    }

    static LevelDetailView LevelDetail()
    {
        var view = Make("Level Detail");
        // Title and High score start empty and the screenshot has no sprite, so
        // Program.ShowLabels, which skips empty values it has not seen before, prints nothing for
        // them at first.
        var detail = Add<LevelDetailView>(view, "_titleLabel", Label(view.transform, "Title", ""),
            "_screenshot", Make("Screenshot", view.transform).AddComponent<Image>(), "_scoreLabel", Label(view.transform, "High score", ""));
        // The click listener targets the view's own LevelDetailView. A clone copies persistent
        // listeners with their targets remapped, so each cloned entry calls LoadLevel on its own
        // copy, not on the prefab.
        view.AddComponent<Button>().onClick.AddPersistentListener(detail, "LoadLevel");
        return detail;
    }

    static void SeaScene()
    {
        // The curve rises from 0 at time 0 to 1 at 0.5 and falls back to 0 at 1: a single hump.
        Add<WaterManager>(Make("Water"), "_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
            "waveWidth", 2f, "waveSpeed", 3f, "decayRate", 1f);
        Add<WaterPlane>(Make("Water Plane"), "_width", 30f, "_height", 24f, "_rowCount", 16, "_colCount", 12);
        // Program.Tap reaches the pointer-over-UI flag through EventSystem.current, and this is
        // the only scene that makes an EventSystem.
        Make("Event System").AddComponent<EventSystem>();
    }

    static void LevelSupportScene()
    {
        // The main camera starts 20 units above the origin, over the rocks, boats and escape
        // points, which all lie at y = 0.
        var view = Make("Main Camera", null, new Vector3(0, 20, 0));
        var camera = view.AddComponent<Camera>();
        camera.isMain = true;
        Add<flyCamera>(view, "rotationY", -90f);
        var score = Make("Score Manager").AddComponent<ScoreManager>();
        // Touch controls get the camera and three prefabs by reference; the prefabs stay out of
        // the scene until cloned.
        Add<TouchControls>(Make("Touch Controls"), "_camera", camera, "_powerMeter", s_powerMeter, "_auraRing", s_aura, "_trident", s_trident);

        var hud = Make("HUD");
        // Each HUD label starts as its format string with {0}, and ShowLabels prints that text as
        // it stands until a script replaces it.
        Add<DestroyedText>(hud, "_destroyedText", Label(hud.transform, "Destroyed", "Destroyed: {0}"));
        Add<CompletedText>(hud, "_completedText", Label(hud.transform, "Escaped", "Escaped: {0}"));
        Add<NumWavesText>(hud, "_numWavesText", Label(hud.transform, "Splashes", "Splashes: {0}"));
        var spawner = Add<SpawnGameOverPanelWhenGameEnds>(hud, "_gameOverPanelPrefab", s_gameOverPanel);
        // The end-of-game event reaches the spawner by method name, so the spawner must keep a
        // method called GameOverHandler. Host.Send skips a missing method without any error.
        score.OnEndGame.AddPersistentListener(spawner, "GameOverHandler");
        var quit = Button(hud.transform, "Quit");
        quit.onClick.AddPersistentListener(quit.gameObject.AddComponent<QuitButton>(), "Quit");
    }

    static GameOverPanel GameOverPanel()
    {
        var root = Make("Game Over");
        // The panel is returned as its GameOverPanel component, so the spawner's
        // _gameOverPanelPrefab field holds the component. Cloning it brings the whole Game Over
        // tree along and returns the copied component.
        var panel = Add<GameOverPanel>(root,
            "_shipsDestroyedText", Label(root.transform, "Ships destroyed", "Ships destroyed: {0}"),
            "_shipsEscapedText", Label(root.transform, "Ships escaped", "Ships escaped: {0}"),
            "_splashesMadeText", Label(root.transform, "Splashes made", "Splashes made: {0}"),
            "_ratingText", Label(root.transform, "Rating", "Rating: {0}"),
            "_totalPointsText", Label(root.transform, "Total points", "Total points: {0}"),
            "responseA", new AudioClip("rating A"), "responseB", new AudioClip("rating B"),
            "responseC", new AudioClip("rating C"), "responseD", new AudioClip("rating D"));
        var menu = Button(root.transform, "Main Menu");
        menu.onClick.AddPersistentListener(menu.gameObject.AddComponent<GoToMainMenu>(), "Go");
        return panel;
    }

    static void Level1()
    {
        // Level1 opens on a tutorial; the fleet appears only when the tutorial completes.
        var panel = Make("Tutorial Panel");
        var tutorial = Add<Tutorial>(panel, "_tutorialLabel", Label(panel.transform, "Tutorial", ""), "_tutorialPages", new[]
        {
            new Tutorial.TutorialPage { TutorialText = "Boats are sailing for the escape point." },
            new Tutorial.TutorialPage { TutorialText = "Hold on the sea and let go to raise a wave." },
            new Tutorial.TutorialPage { TutorialText = "Push them onto the rocks!" },
        });
        Button(panel.transform, "Continue").onClick.AddPersistentListener(tutorial, "ContinueTutorial");
        Button(panel.transform, "Skip").onClick.AddPersistentListener(tutorial, "SkipTutorial");
        var level = Make("Level");
        // Both listeners hang on OnTutorialComplete and run in the order added. DestroyObject's
        // HandleDestroy, aimed at the panel, comes first, then SpawnPrefab's DoSpawnPrefab with
        // the fleet prefab.
        tutorial.OnTutorialComplete.AddPersistentListener(Add<DestroyObject>(level, "_objectToDestroy", panel), "HandleDestroy");
        tutorial.OnTutorialComplete.AddPersistentListener(Add<SpawnPrefab>(level, "_prefabToSpawn", s_fleet), "DoSpawnPrefab");
        // Two rocks at x = ±5 and one at (2.2, 0, -3) lie between the fleet's start line at z = -9
        // and the escape point at z = 10.
        Rock(new Vector3(-5, 0, 2));
        Rock(new Vector3(5, 0, 2));
        Rock(new Vector3(2.2f, 0, -3));
        EscapePoint(new Vector3(0, 0, 10));
    }

    static void Level2()
    {
        // Level2 builds its boats straight into the scene rather than through the fleet prefab, so
        // they are live from the load on.
        Boat(null, new Vector3(-5, 0, -9));
        Boat(null, new Vector3(5, 0, -9));
        Rock(new Vector3(4.5f, 0, 2));
        // The mine lies 1.5 units in z ahead of the left boat at (-5, 0, -9).
        var mine = Make("Mine", null, new Vector3(-5, 0, -7.5f));
        Add<Rigidbody>(mine, "drag", 1f);
        Add<SphereCollider>(mine, "radius", 0.5f);
        mine.AddComponent<Floater>();
        Add<Smash>(mine, "_smashType", Smash.SmashType.Bomb);
        EscapePoint(new Vector3(0, 0, 10));
    }

    /// <summary>A boat that sails for the escape point, facing it at the start.</summary>
    static void Boat(Transform parent, Vector3 position)
    {
        var boat = Make("Boat", parent, position);
        // In Unity's convention a -90 yaw turns local +x toward world +z, where both levels put
        // the escape point. The sensor, placed 1.5 units along local x, therefore sits ahead of
        // the boat.
        boat.transform.localRotation = Quaternion.Euler(0, -90, 0);
        var body = Add<Rigidbody>(boat, "drag", 0.5f);
        Add<SphereCollider>(boat, "radius", 0.6f);
        // The hull is a separate child handed to BoatState. redParticles is the shared prefab, not
        // a copy.
        var state = Add<BoatState>(boat, "_scoreValue", 100, "_missPenalty", 50, "_boatPoly", Make("Hull", boat.transform),
            "redParticles", s_redParticles);
        Add<Floater>(boat, "_waveForce", 10f);
        var sensor = Make("Sensor", boat.transform, new Vector3(1.5f, 0, 0));
        // As a trigger, the sensor reports overlaps without colliding; it is handed to
        // BoatPathing.
        Add<SphereCollider>(sensor, "isTrigger", true, "radius", 1.2f);
        Add<BoatPathing>(boat, "sensor", sensor.AddComponent<DangerSensor>());
        Add<Smash>(boat, "_smashType", Smash.SmashType.Ship, "boatState", state);
        // BoatDeathSound hears every state change through this listener and holds the sinking
        // clip.
        state.OnStateChanged.AddPersistentListener(Add<BoatDeathSound>(boat, "noise", new AudioClip("boat sinking")), "HandleBoatStateChanged");
        // Every boat points at the same two debris prefabs. A clone of a boat keeps these
        // references unchanged, because the prefabs lie outside the cloned tree.
        Add<SpawnRandomFloatsamWhenBoatDestroyed>(boat, "_floatsam", s_debris, "_boatState", state);
    }

    static Floater Debris(string name)
    {
        var debris = Make(name);
        var body = Add<Rigidbody>(debris, "drag", 1f);
        Add<SphereCollider>(debris, "radius", 0.3f);
        var floater = Add<Floater>(debris, "_waveForce", 10f);
        // The debris hands its own Rigidbody to AttractToBoat, with a 6-unit radius and a strength
        // of 8.
        Add<AttractToBoat>(debris, "_attractionRadius", 6f, "_forceStrength", 8f, "_rigidbody", body);
        Add<Smash>(debris, "_smashType", Smash.SmashType.Floatsam);
        return floater;
    }

    static void Rock(Vector3 position)
    {
        var rock = Make("Rock", null, position);
        Add<SphereCollider>(rock, "radius", 1f);
        Add<Smash>(rock, "_smashType", Smash.SmashType.Land);
    }

    static void EscapePoint(Vector3 position)
    {
        var escape = Make("Escape Point", null, position);
        Add<SphereCollider>(escape, "isTrigger", true, "radius", 1.5f);
        escape.AddComponent<EscapePoint>();
    }

    /// <summary>
    /// Sets the parent without keeping world position, then sets the local position; with no
    /// parent, the position is in world space.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent, false);
        made.transform.localPosition = position;
        return made;
    }

    /// <summary>Adds a component and sets its serialized fields from name and value pairs.</summary>
    static T Add<T>(GameObject target, params object[] fields) where T : Component
    {
        // Pairs are read as a name, then a value. Host.Set searches the component's class and its
        // bases for the field, public or private, and throws MissingFieldException on a name it
        // cannot find, so a misspelled field fails at once.
        var component = target.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    static Text Label(Transform parent, string name, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(Transform parent, string caption)
    {
        // The clickable object is named after its caption plus " Button", and the caption lives on
        // a child Text. Program.Press finds that Text by caption and walks up through the parents
        // to reach this Button.
        var button = Make(caption + " Button", parent);
        Label(button.transform, "Button", caption);
        return button.AddComponent<Button>();
    }
}
