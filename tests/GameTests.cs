/*
 * Plays the game end to end in xUnit facts. Each test resets the host and sends Console output
 * into a buffer, then starts the program, optionally as a touch device. From there it either feeds
 * command lines through Play or sets Input fields and steps Host.Frame itself, and checks the
 * printed text and the objects found in Host.Objects. Start and Play return only the text printed
 * since the last read, so each assertion sees just the output of its own step. Console.Out and the
 * host are shared by the whole process, so the assembly attribute turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scenes and input lines, and reads what a player would see:
/// the labels and sounds it prints, and the objects in the scene.
/// </summary>
public class GameTests : IDisposable
{
    readonly StringWriter _output = new StringWriter();
    /// <summary>
    /// Kept so Dispose can put the real console writer back after the test has redirected it.
    /// </summary>
    readonly TextWriter _console = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for every fact, so each test starts from a freshly reset host
    /// and an empty buffer.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        Console.SetOut(_output);
    }

    public void Dispose() => Console.SetOut(_console);

    string Start(bool touch = false)
    {
        Program.Start(touch);
        return Take();
    }

    string Play(params string[] lines)
    {
        foreach (var line in lines)
            Program.Play(line);
        return Take();
    }

    /// <summary>
    /// Clearing the builder after reading means the next Start or Play returns only what was
    /// printed after this call.
    /// </summary>
    string Take()
    {
        var text = _output.ToString();
        _output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// Matches the full object name, so copies must be looked up with their "(Clone)" suffix.
    /// </summary>
    static List<GameObject> Named(string name) => Host.Objects.Where(g => g.name == name).ToList();
    /// <summary>
    /// Single throws unless exactly one object has the name, so this also asserts that the object
    /// is unique.
    /// </summary>
    static T One<T>(string name) => Named(name).Single().GetComponent<T>();

    // Screen pixel (600, 300) is 7.7 units right of the middle of the camera's view of the sea.
    const string Right = "600 300";

    [Fact]
    public void MenuListsEachLevelWithItsScreenshotAndHighScore()
    {
        var menu = Start();
        Assert.Contains("Title: Harbour\n", menu);
        Assert.Contains("Title: Minefield\n", menu);
        Assert.Contains("Screenshot: harbour screenshot\n", menu);
        Assert.Equal(2, menu.Split('\n').Count(l => l == "High score: 0"));
    }

    [Fact]
    public void ChoosingALevelLoadsItOverTheSupportSceneAndTheSeaWithOneSceneController()
    {
        Start();
        Assert.True(SceneManager.GetSceneByName("SeaScene") != default(Scene));
        Play("press Minefield");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        foreach (var scene in new[] { "LevelSupportScene", "SeaScene" })
            Assert.True(SceneManager.GetSceneByName(scene) != default(Scene));
        // Going back to the menu and loading another level must not leave a second controller or a
        // second water object behind.
        Play("press Quit", "press Harbour");
        Assert.Single(Named("SceneController - Singleton"));
        Assert.Single(Named("Water"));
    }

    [Fact]
    public void TutorialShowsItsPagesThenContinuePastTheLastRemovesItAndSpawnsTheBoats()
    {
        Start();
        Assert.Contains("Tutorial: Boats are sailing", Play("press Harbour"));
        Assert.Contains("Tutorial: Hold on the sea", Play("press Continue"));
        Assert.Contains("Tutorial: Push them", Play("press Continue"));
        Assert.Empty(Named("Boat"));
        Play("press Continue");
        Assert.Empty(Named("Tutorial Panel"));
        Assert.Equal(3, Named("Boat").Count);
    }

    [Fact]
    public void SkipCompletesTheTutorialAtOnce()
    {
        Start();
        Play("press Harbour", "press Skip");
        Assert.Empty(Named("Tutorial Panel"));
        Assert.Equal(3, Named("Boat").Count);
    }

    [Fact]
    public void HoldingGrowsThePowerMeterAndReleasingRaisesAWaveWithAuraAndTrident()
    {
        Start();
        Play("press Minefield");
        // Drives the mouse path directly instead of a tap line, so the meter can be read on each
        // frame of the hold.
        Input.mousePosition = new Vector3(600, 300, 0);
        Input.mouseHeld = true;
        Host.Frame();
        var meter = One<Light>("Power Meter(Clone)");
        Assert.Equal(2, meter.intensity);
        // The first frame, these 25 and the frame that moves the pointer make the 27 frames held
        // that the aura comment below counts as 0.54 s.
        for (int i = 0; i < 25; i++)
            Host.Frame();
        Assert.Equal(3, meter.intensity, 2);
        Assert.Equal(60, meter.spotAngle, 1);
        Assert.Equal(7.7f, meter.transform.position.x, 1);
        // Pixel 400 is the middle of the 800 pixel wide screen, so the meter following the pointer
        // lands at x 0.
        Input.mousePosition = new Vector3(400, 300, 0);
        Host.Frame();
        Assert.Equal(0, meter.transform.position.x, 1);
        Assert.Equal(5, meter.transform.position.y, 1);
        Input.mouseHeld = false;
        Host.Frame();
        Assert.Contains("Splashes: Splashes: 1", Play("wait 0.02"));
        // The meter was destroyed on release, and Object's bool conversion reads a destroyed
        // object as false.
        Assert.False(meter);
        // The wave's magnitude, 1 + 3 per second held, is the aura's height: 0.54 s gives 2.62.
        Assert.Equal(2.62f, One<Transform>("Aura(Clone)").position.y, 2);
        Assert.Single(Named("Trident(Clone)"));
        Play("wait 3", $"tap {Right} 3");
        Assert.Equal(6, One<Transform>("Aura(Clone)").position.y, 2);
        // A desktop player on Linux takes the mouse too.
        Application.isEditor = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Play("wait 3");
        Input.mouseHeld = true;
        Host.Frame();
        Input.mouseHeld = false;
        Host.Frame();
        Assert.Contains("Splashes: Splashes: 3", Play("wait 0.02"));
    }

    [Fact]
    public void TouchesRaiseWavesOnATouchDeviceAndTheMouseDoesNot()
    {
        Start(touch: true);
        Play("press Minefield");
        // On a touch device a mouse hold and release must raise no meter; only the tap line below
        // makes a wave.
        Input.mouseHeld = true;
        Host.Frame();
        Input.mouseHeld = false;
        Host.Frame();
        Assert.Empty(Named("Power Meter(Clone)"));
        var splash = Play($"tap {Right} 0.5");
        Assert.Contains("sound: trident", splash);
        Assert.Contains("Splashes: Splashes: 1", splash);
    }

    [Fact]
    public void AReleaseOverTheUIRaisesNoWave()
    {
        Start();
        Play("press Minefield");
        // The trailing "ui" word makes the tap release over the UI, so no splash is counted and
        // none of the wave's objects appear.
        Assert.DoesNotContain("Splashes", Play($"tap {Right} 0.5 ui"));
        Assert.Empty(Named("Power Meter(Clone)"));
        Assert.Empty(Named("Aura(Clone)"));
        Assert.Empty(Named("Trident(Clone)"));
    }

    [Fact]
    public void WavesTravelOutAsFadingRingsThatTheWaterPlaneAndTheFloatersFollow()
    {
        Start();
        // A half second hold raises a wave of magnitude 2.5 at (-1.5, -7.5), beside the middle boat.
        Play("press Harbour", "press Skip", "tap 361 105 0.5");
        var water = SingletonBehaviour<WaterManager>.Instance;
        // Samples the wave height along +x at the given distance from the wave's centre.
        float Height(float distance) => water.GetWaveResult(new Vector2(-1.5f + distance, -7.5f)).Height;
        var boat = Named("Boat")[1].transform;
        float lowestUp = 1, highest = 0;
        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Host.Frame();
                lowestUp = Math.Min(lowestUp, boat.up.y);
                highest = Math.Max(highest, boat.position.y);
            }
        }
        // After 25 frames the peak is 1.5 units out and 2 high; after 50 it is 3 out and 1.5 high,
        // while the centre and the old peak are flat, so the ring both travels and fades.
        Frames(25);
        Assert.Equal(0, Height(0));
        Assert.Equal(2, Height(1.5f), 1);
        Frames(25);
        Assert.Equal(0, Height(1.5f));
        Assert.Equal(1.5f, Height(3), 1);
        // The tracked extremes show that the middle boat rose above 0.5 and tilted until its up
        // vector's y fell below 0.9, and its velocity shows the wave pushed it along +x.
        Assert.True(highest > 0.5f && lowestUp < 0.9f);
        Assert.True(boat.GetComponent<Rigidbody>().velocity.x > 0.5f);

        var mesh = One<MeshFilter>("Water Plane").mesh;
        Assert.Equal(16 * 12, mesh.vertices.Length);
        // The plane covers the camera's view: vertex (0, 0) is the view's bottom left corner.
        Assert.Equal(-15.4f, mesh.vertices[0].x, 1);
        Assert.Equal(-11.5f, mesh.vertices[0].z, 1);
        Assert.Contains(mesh.vertices, v => v.y > 0);
        // Every vertex height must match the sampled wave at the vertex's x and z to three
        // decimals, so the plane follows the same wave the boats feel.
        Assert.All(mesh.vertices, v => Assert.Equal(water.GetWaveResult(new Vector2(v.x, v.z)).Height, v.y, 3));
        Play("wait 3.1");
        Assert.All(mesh.vertices, v => Assert.Equal(0, v.y));
    }

    [Fact]
    public void TheWaterPlaneCoversEveryCellOfItsUnequalGrid()
    {
        Start();
        var triangles = One<MeshFilter>("Water Plane").mesh.triangles;
        // Each triangle becomes its three indices sorted and joined, so the check does not depend
        // on winding order.
        var found = Enumerable.Range(0, triangles.Length / 3)
            .Select(t => string.Join(",", triangles.Skip(t * 3).Take(3).OrderBy(i => i))).ToHashSet();
        int rows = 16, cols = 12;
        for (int row = 0; row < rows - 1; row++)
            for (int col = 0; col < cols - 1; col++)
            {
                // Vertices run down a column first: index = row + col × rows. For row 0, col 0
                // this gives a = 0, b = 1, c = 16, d = 17, and the cell must appear as the
                // triangles "0,1,16" and "1,16,17".
                int a = row + col * rows, b = a + 1, c = a + rows, d = c + 1;
                Assert.Contains($"{a},{b},{c}", found);
                Assert.Contains($"{b},{c},{d}", found);
            }
    }

    [Fact]
    public void BoatsSailForTheEscapePointAtTheirTopSpeedAndEscape()
    {
        Start();
        Play("press Harbour", "press Skip", "wait 3");
        foreach (var boat in Named("Boat"))
        {
            // Moves the velocity into the boat's own axes; its local x is the sailing direction
            // checked against the top speed.
            var speed = boat.transform.InverseTransformDirection(boat.GetComponent<Rigidbody>().velocity).x;
            Assert.InRange(speed, 1.8f, 2.2f);
        }
        Assert.Contains("Escaped: Escaped: 3", Play("wait 10"));
        Assert.Empty(Named("Boat"));
    }

    [Fact]
    public void AShipThatHitsTheMineSinksLeavesDebrisAndIsGoneAfterAHundredSteps()
    {
        Start();
        Play("press Minefield");
        int steps = 0;
        string hit;
        // Steps 0.02 s at a time until the hit is printed, and fails if that takes 100 steps (2
        // s).
        while (!(hit = Play("wait 0.02")).Contains("Destroyed: Destroyed: 1"))
            Assert.True(++steps < 100);
        Assert.Contains("sound: boat sinking", hit);
        Assert.Single(Named("Red Particles(Clone)"));
        Assert.Empty(Named("Mine"));
        var hull = Named("Hull").First().transform;
        // Waits measured from the hit: no debris and a sunk hull at 0.26 s, and one piece at 0.30
        // s. At 1.9 s the hit boat still counts as a Boat, and it is gone only by 2.0 s, the
        // hundred 0.02 s steps of the name.
        Play("wait 0.26");
        Assert.Empty(Named("Plank(Clone)").Concat(Named("Barrel(Clone)")));
        Assert.True(hull.position.y < -0.7f);
        Play("wait 0.04");
        Assert.Single(Named("Plank(Clone)").Concat(Named("Barrel(Clone)")));
        Play("wait 1.6");
        Assert.Equal(2, Named("Boat").Count);
        Play("wait 0.1");
        Assert.Single(Named("Boat"));
    }

    [Fact]
    public void DebrisDriftsToTheNearestBoatAndBreaksAfterTwoSailingShipsHitIt()
    {
        Start();
        Play("press Harbour", "press Skip", "wait 0.1");
        var boats = Named("Boat");
        boats[0].transform.position = new Vector3(-5, 0, 2);
        Play("wait 0.4");
        var debris = Named("Plank(Clone)").Concat(Named("Barrel(Clone)")).Single();
        var body = debris.GetComponent<Rigidbody>();
        Play("wait 2");
        // Puts the debris 3 units on the -x side of the second boat with no speed, so the velocity
        // after 0.1 s comes only from its pull toward that boat.
        debris.transform.position = boats[1].transform.position - new Vector3(3, 0, 0);
        body.velocity = Vector3.zero;
        Play("wait 0.1");
        var toBoat = (boats[1].transform.position - debris.transform.position).normalized;
        Assert.True((body.velocity.normalized - toBoat).magnitude < 0.3f);
        // A ship made after the debris hears the contact first; its hit counts all the same.
        var late = UnityEngine.Object.Instantiate(boats[1]);
        late.transform.position = new Vector3(-3, 0, -10);
        foreach (var boat in new[] { late, boats[2] })
        {
            Assert.True(debris);
            debris.transform.position = boat.transform.position;
            // Zeroing the speed each time keeps the earlier drift from carrying the debris off the
            // ship before the contact.
            body.velocity = Vector3.zero;
            Assert.Contains("sound: boat sinking", Play("wait 0.04"));
        }
        Assert.False(debris);
    }

    [Fact]
    public void GameOverRatesThePlayKeepsTheHighScoreAndTheMenuShowsIt()
    {
        Start();
        Play("press Minefield");
        // In this level one ship is destroyed and one escapes with no splash, so 1 destroyed × 100
        // under the ×10 multiplier gives 1000.
        var over = Play("wait 12");
        foreach (var label in new[] { "Ships destroyed: 1", "Ships escaped: 1", "Splashes made: 0", "Rating: C", "Total points: 1000", "sound: rating C" })
            Assert.Contains(label, over);
        // Returning to the menu must show the kept score and remove the game over panel.
        Assert.Contains("High score: 1000", Play("press Main Menu"));
        Assert.Empty(Named("Game Over(Clone)"));
    }

    [Fact]
    public void RatingsPointsMultipliersAndOnlyAHigherScoreIsKept()
    {
        Start();
        Play("press Minefield");
        var score = SingletonBehaviour<ScoreManager>.Instance;
        // destroyed, escaped, splashes: rating and points (x10 under one splash a ship, x2 under two).
        foreach (var (destroyed, escaped, splashes, rating, points) in new[]
        {
            (2, 1, 5, "B", 400), (3, 0, 2, "A", 3000), (1, 1, 4, "C", 100), (0, 2, 0, "D", 0),
        })
        {
            // Raises the end of game directly with chosen counts. Points are 100 per destroyed
            // ship times the multiplier, with the splashes counted against destroyed plus escaped
            // ships. Worked examples: 2 destroyed with 5 splashes over 3 ships is under two per
            // ship, giving 200 × 2 = 400; 3 destroyed with 2 splashes over 3 ships is under one
            // per ship, giving 300 × 10 = 3000; 1 destroyed with 4 splashes over 2 ships is
            // exactly two per ship, giving 100.
            score.OnEndGame.Invoke(destroyed, escaped, splashes);
            var panel = Play("wait 0.02");
            Assert.Contains($"Rating: Rating: {rating}\n", panel);
            Assert.Contains($"Total points: Total points: {points}\n", panel);
            Assert.Contains($"sound: rating {rating}\n", panel);
        }
        // The best score is 3000 even though later rounds scored less, so a lower score never
        // replaces a higher one.
        Assert.Equal(3000, HighScoreManager.getScore("Level2"));
    }

    [Fact]
    public void FadedWavesAreRemovedAndNoMoreThanSixteenLive()
    {
        Start();
        Play("press Minefield");
        var water = SingletonBehaviour<WaterManager>.Instance;
        // Adds 17 waves directly; only 16 are counted, so the seventeenth is refused.
        for (int i = 0; i < 17; i++)
            water.AddWaveGenerator(1, new Vector2(i, 0));
        Assert.Contains("Splashes: Splashes: 16\n", Play("wait 0.5"));
        // With 16 waves still live a tap raises none; after they have faded the next tap is
        // accepted as the seventeenth splash.
        Assert.DoesNotContain("Splashes", Play($"tap {Right} 0.1"));
        Assert.Contains("Splashes: Splashes: 17\n", Play("wait 0.5", $"tap {Right} 0.1"));
    }

    [Fact]
    public void QuitOnTheHudGoesBackToTheMenu()
    {
        Start();
        Play("press Harbour");
        var menu = Play("press Quit");
        Assert.Contains("Title: Harbour", menu);
        Assert.Empty(Named("HUD"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CameraTurnsAndMovesWithinItsHeightLimitsAndTheTridentFacesIt()
    {
        Start();
        Play("press Minefield");
        var view = Named("Main Camera").Single().transform;
        Play("axis Mouse X 2");
        // The camera starts looking straight down, and a Mouse X of 2 turns it 10 degrees about
        // the world up axis.
        Assert.True(Quaternion.AngleAxis(10, Vector3.up) * Quaternion.AngleAxis(-90, Vector3.left) == view.rotation);
        Play("axis Mouse X -2", "axis Horizontal 3");
        Assert.Equal(3, view.position.x, 3);
        // The large inputs of 30 and -100 stop at heights 9 and 50, the limits the test's name
        // refers to.
        Play("axis Vertical 30");
        Assert.Equal(9, view.position.y, 3);
        Play("axis Vertical -100");
        Assert.Equal(50, view.position.y, 3);
        Play($"tap {Right} 0.1");
        var trident = Named("Trident(Clone)").Single().transform;
        var toTrident = (trident.position - view.position).normalized;
        // The trident must point from the camera toward itself, to within 1e-3.
        Assert.True((trident.forward - toTrident).magnitude < 1e-3f);
    }
}
