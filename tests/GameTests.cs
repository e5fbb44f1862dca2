/*
 * Tests the game end to end through Program: each test captures console output, loads a scene by
 * name and feeds it groups of lines, each a time in seconds optionally followed by inputs held for
 * that time. Assertions then read scene state through FindObjectOfType and search the captured
 * text. The line groups build on each other: TitleLines gets past the title, PourLines completes a
 * pour and ThrowLines lands a glass, so a later group only works after the earlier ones have run
 * in that order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene that example/ builds and plays typed lines, as the start command does.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Waits 2 s, presses Throw for 0.1 s as the key that leaves the title, then waits 2 s more;
    /// the first test checks that this leaves the camera on the orbit pivot and a pour running.
    /// </summary>
    static readonly string[] TitleLines = { "2", "0.1 Throw", "2" };
    // Tilts the glass 40 degrees, pours to the top and waits until throwing starts.
    static readonly string[] PourLines = { "1 Horizontal=1", "6 Throw", "4" };
    // Holds Throw for 1 s and releases: the glass lands on the nearer table.
    static readonly string[] ThrowLines = { "1 Throw", "0.1", "4" };

    /// <summary>
    /// xUnit creates a new GameTests instance for each test, so every test gets its own empty
    /// writer.
    /// </summary>
    StringWriter _output = new StringWriter();

    void Start(string scene, params string[][] lines)
    {
        // Redirecting before Load means text printed while the scene starts is captured as well.
        Console.SetOut(_output);
        Program.Load(scene);
        foreach (var group in lines) Play(group);
    }

    static void Play(params string[] lines)
    {
        foreach (var line in lines) Program.Play(line);
    }

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// The tests read icon 2 after the first pour and throw, so the first glass of a game is shown
    /// on that icon.
    /// </summary>
    static BeerImage Icon(int index) => Find<BeerPanel>().GetComponentsInChildren<BeerImage>()[index];

    [Fact]
    public void AnyKeyMovesTheCameraIntoTheOrbitAndStartsThePour()
    {
        Start("Game", TitleLines);

        var camera = Camera.main.transform;
        var pivot = Find<Title>().CameraPivot;
        Assert.Equal(Vector3.zero, camera.localPosition);
        Assert.Equal(Quaternion.identity, camera.localRotation);
        Assert.Equal(pivot.rotation, camera.rotation);
        Assert.InRange(Camera.main.fieldOfView, 59.5f, 60f);
        Assert.NotNull(Find<BeerGame>());
    }

    [Fact]
    public void APourIsScoredShownAndHandedToTheThrow()
    {
        Start("Game", TitleLines, PourLines);

        float score = BeerGame.sLastBeerScore;
        // The shown text rounds up, so a score of 87.2 must appear as "88%".
        Assert.InRange(score, 80f, 95f);
        Assert.Contains(Mathf.Ceil(score) + "%", _output.ToString());
        // The icon's fill is the score as a fraction, e.g. 87.2 gives 0.872.
        Assert.Equal(score / 100f, Icon(2).Beer.fillAmount);
        Assert.Null(Find<BeerGame>());
        Assert.NotNull(Find<ScoreKeeper>());
        Assert.Equal(score, Find<BarKeeperThrow>().BeerQuality);
    }

    [Fact]
    public void TheSplitStaysWithinItsBoundsAndTheGlassSnapsBackFromNear360()
    {
        // Values below the lower bound give 0, values above the upper bound give 1, and equal
        // bounds give 1. 22.5 lies (22.5 + 10) / 65 = 0.5 of the way from -10 to 55.
        Assert.Equal(0f, BeerGame.faktorAusProzentualenAnteilen(-10, 55, -20));
        Assert.Equal(1f, BeerGame.faktorAusProzentualenAnteilen(-10, 55, 60));
        Assert.Equal(1f, BeerGame.faktorAusProzentualenAnteilen(5, 5, 5));
        Assert.Equal(0.5f, BeerGame.faktorAusProzentualenAnteilen(-10, 55, 22.5f));

        Start("Game", TitleLines);
        var glass = Find<BeerGlass>();
        // -5° reads back as 355°. One 0.02 s frame later the glass sits at MinAngle, so an angle
        // near 360 is treated as below the minimum.
        glass.transform.eulerAngles = new Vector3(0, 0, -5);
        Assert.Equal(355f, glass.CurrentAngle, 3);
        Play("0.02");
        Assert.Equal(glass.MinAngle, glass.CurrentAngle);
    }

    [Fact]
    public void AGlassThatLandsOnATableScoresAndIsChecked()
    {
        Start("Game", TitleLines, PourLines, ThrowLines);

        Assert.Contains("Orb hits table!", _output.ToString());
        Assert.True(Icon(2).Check.activeSelf);
        // The table score is the pour score truncated, e.g. 87.2 counts as 87.
        Assert.Equal((int)BeerGame.sLastBeerScore, Find<ScoreKeeper>().Score);
        // Once it has landed the glass has no renderers left, and after a further 5 s the object
        // itself is gone.
        Assert.Empty(Find<OrbitalObject>().GetComponentsInChildren<MeshRenderer>());
        Play("5");
        Assert.Null(Find<OrbitalObject>());
    }

    [Fact]
    public void AGlassThatMissesIsCrossedAndScoresNothing()
    {
        // The extra second of Horizontal=1 turns the aim, so the glass misses every table.
        Start("Game", TitleLines, PourLines, new[] { "1 Horizontal=1" }, ThrowLines);

        Assert.Contains("Orb hits planet!", _output.ToString());
        Assert.True(Icon(2).Cross.activeSelf);
        Assert.False(Icon(2).Check.activeSelf);
        Assert.Equal(0, Find<ScoreKeeper>().Score);
    }

    [Fact]
    public void TheArcEndsWhereTheGlassComesDown()
    {
        Start("Game", TitleLines, PourLines, new[] { "1 Horizontal=-1", "1.5 Throw" });
        var arc = Find<BarKeeperThrow>().GetComponent<LineRenderer>();
        Vector3 end = arc.GetPosition(arc.positionCount - 1);

        Play("0.1", "5");
        Assert.Contains("Orb hits planet!", _output.ToString());
        // The last arc point must be within one unit of where the glass lands.
        Assert.InRange((Find<OrbitalObject>().transform.position - end).magnitude, 0f, 1f);
    }

    [Fact]
    public void TheLastGlassEndsTheGameAndAKeyStartsANewOne()
    {
        Start("Game", TitleLines, PourLines, ThrowLines);
        int score = (int)BeerGame.sLastBeerScore;
        // Each extra round starts with a Throw press and a 1 s wait and aims away before throwing,
        // so only the first glass scores.
        for (int round = 0; round < 2; round++) {
            Play("0.1 Throw", "1");
            Play(PourLines);
            Play("1 Horizontal=1");
            Play(ThrowLines);
        }
        Play("0.1 Throw");
        Assert.Contains("Game over! Score: " + score, _output.ToString());

        // After 2.1 s a press starts a new game; the new score counts only its own pour and two
        // glasses remain, so both counters were reset.
        Play("2.1", "0.1 Throw");
        Play(TitleLines);
        Play(PourLines);
        Play(ThrowLines);
        Assert.Equal((int)BeerGame.sLastBeerScore, Find<ScoreKeeper>().Score);
        Assert.Equal(2, Find<BeerPanel>().RemainingBeers);
    }

    [Fact]
    public void AThrowPressInTheFrameOfTheLaunchDoesNotStartTheNextRound()
    {
        Start("Game", TitleLines, PourLines);
        // At a sensitivity of 100 a 0.02 s press already launches, so the second press falls right
        // after the launch; BeerGame staying absent shows that press opened no new round.
        Find<BarKeeperThrow>().AimStrengthSensitivity = 100;

        Play("0.02 Throw");
        Assert.NotNull(Find<OrbitalObject>());
        Play("0.02 Throw");
        Assert.Null(Find<BeerGame>());
    }

    [Fact]
    public void AliensLeaveAfterTheirStayAndAreSeatedAgainEvery10Seconds()
    {
        // Tables are empty at 20.1 s and 29.9 s and one is occupied at 30.3 s, so a seating falls
        // between 29.9 and 30.3 s.
        Start("Game", new[] { "20.1" });
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Table>(), table => table.IsOccupied);

        Play("9.8");
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Table>(), table => table.IsOccupied);
        Play("0.4");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Table>(), table => table.IsOccupied);
        Assert.NotNull(Find<CameraFacingBillboard>());
    }

    [Fact]
    public void DraggingTurnsTheCameraAndTheBillboardsFaceIt()
    {
        // A 60-pixel drag to the right must yaw the pivot by 60°.
        Start("Game", TitleLines, new[] { "0.1 mouse=100,100", "0.1 mouse=160,100" });

        Transform pivot = Find<OrbitCamera>().transform;
        Assert.Equal(60f, pivot.eulerAngles.y, 3);
        Vector3 facing = Find<CameraFacingBillboard>().transform.rotation * Vector3.forward;
        Assert.InRange((facing - Camera.main.transform.rotation * Vector3.forward).magnitude, 0f, 1e-4f);
    }

    [Fact]
    public void ThePitchStopsAtTheLongitudeLimit()
    {
        Start("Game", new[] { "3 CamVertical=1" });

        var orbit = Find<OrbitCamera>();
        // Pitching up wraps below zero, so the limit reads as 360 minus LongitudeLimit.
        Assert.Equal(360f - orbit.LongitudeLimit, orbit.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void TheArrowKeysSpinTheWheelAndItsMotionIsClamped()
    {
        Start("Wheel", new[] { "1 UpArrow" });
        // One second of UpArrow prints a motion amount of 0.25; two seconds of DownArrow must then
        // drive it below zero.
        Assert.Contains("_MotionAmount 0.25", _output.ToString());

        Play("2 DownArrow");
        Assert.True(Find<ExampleWheelController>().motionVectorRenderer.material.GetFloat("_MotionAmount") < 0);
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderAndDestroysThemOnDispose()
    {
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");

        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        // An empty shader name throws. After Dispose the cached material reads as destroyed, and
        // Get makes a fresh one.
        Assert.Throws<ArgumentException>(() => factory.Get(""));
        factory.Dispose();
        Assert.False(bloom);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
