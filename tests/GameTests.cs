/*
 * Drives the game's scene through its host in xUnit facts. The constructor points persistent data
 * at a temp folder and resets the frame rate, time scale, engine, PlayerPrefs and the store
 * initialiser's static flag before it starts listening to the log. Dispose stops listening, clears
 * the engine and fails the test if any error was logged. Each fact builds the scene, advances game
 * time with Engine.Run, feeds touches through EasyTouch or calls components directly, and checks
 * component state and counts of log lines. All of this state is static, so parallel runs are
 * turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using GooglePlayGames.Native;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene afresh, as a new launch would, and drives it with the
/// engine's host calls. Nothing may log an error.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// OnLog files each message in one of these lists: Dispose requires _errors to be empty, and
    /// Count searches _log.
    /// </summary>
    private readonly List<string> _log = new List<string>();
    private readonly List<string> _errors = new List<string>();

    public GameTests()
    {
        // A fixed folder; the share test reads its image back from here.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "runner-game-tests");
        // Application's settings are static, so without this the 1 that one test sets would reach
        // the next test.
        Application.targetFrameRate = -1;
        Time.timeScale = 1;
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        // This private static flag survives the previous test in the same process; clearing it
        // lets this build initialise the store again.
        typeof(SoomlaInitializator).GetField("_alreadyInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Clear();
        // A failing assert here fails the test that just ran, even when its own asserts passed.
        Assert.Empty(_errors);
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        (type == LogType.Error ? _errors : _log).Add(message);
    }

    private static GameManager Game
    {
        get { return Singleton<GameManager>.Instance; }
    }

    /// <summary>
    /// One 1/60 s frame follows the build, so the scene has run once before the test acts.
    /// </summary>
    private static void Build(bool autoPassing = false)
    {
        Scene.Build(autoPassing);
        Engine.Run(1f / 60);
    }

    private static void StartRun()
    {
        Object.FindObjectOfType<StartButton>().OnClick();
    }

    private static void Tap()
    {
        EasyTouch.Press(null, Vector3.zero);
        EasyTouch.Release(Vector3.zero);
    }

    /// <summary>
    /// A run that clears the first obstacle, takes its prize and dies at the next one.
    /// </summary>
    private static void RunScoringOne()
    {
        StartRun();
        Engine.Run(0.5f);
        Tap();
        Engine.Run(3.5f);
    }

    /// <summary>
    /// PlayerPrefs read again from their file, as at the next launch.
    /// </summary>
    private static void Relaunch()
    {
        Engine.Clear();
        // Engine.Clear first removes the old scene, so Build makes the only one.
        typeof(PlayerPrefs).GetField("_values", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Build();
    }

    private int Count(string logged)
    {
        // A substring match, so one line counts toward every pattern it contains.
        return _log.Count(l => l.Contains(logged));
    }

    [Fact]
    public void TapJumpsTheHeroOnceWithinJumpTime()
    {
        Build();
        StartRun();
        // The tap comes 0.2 s into the run, and 0.3 s later the hero is above y 1.
        Engine.Run(0.2f);
        Tap();
        Engine.Run(0.3f);
        Assert.True(Character.Instance.GetPosition().y > 1);
        // A second tap while still in the air plays no second jump sound, so the count stays 1.
        Tap();
        Engine.Run(0.3f);
        Assert.Equal(1, Count("sound: Hero plays"));
    }

    [Fact]
    public void ObstacleKillsTheHeroAndShowsTheResult()
    {
        Build();
        StartRun();
        // With no tap, the run is over by 1.5 s.
        Engine.Run(1.5f);

        Assert.Equal(Character.StateOption.Hide, Character.Instance.State);
        Assert.False(GameManager.IsPlay);
        Assert.True(Game.DeadCharacter.IsVisible);
        // The camera has zoomed below size 4, and the panel shows score 0, best 0 and the best
        // label.
        Assert.True(Object.FindObjectOfType<GameCamera>().GetComponent<Camera>().orthographicSize < 4);
        var panel = Object.FindObjectOfType<Panel>();
        Assert.True(panel.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("0", panel.Score.text);
        Assert.Equal("0", panel.BestScore.text);
        Assert.True(panel.BestLabel.activeSelf);

        // The dead body is still shown 4.8 s after the start (1.5 + 3.3) and gone by 5.0 s.
        Engine.Run(3.3f);
        Assert.True(Game.DeadCharacter.IsVisible);
        Engine.Run(0.2f);
        Assert.False(Game.DeadCharacter.IsVisible);
    }

    [Fact]
    public void PassingAPrizeScoresOne()
    {
        Build();
        StartRun();
        // A tap at 0.5 s, then 1 s more, is enough to take the first prize.
        Engine.Run(0.5f);
        Tap();
        Engine.Run(1f);

        Assert.Equal(1, Game.Score);
        var indicator = Object.FindObjectOfType<ScoreIndicator>();
        Assert.Equal("1", indicator.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(indicator.GetComponent<Animator>().GetBool("ScoreAdd"));
    }

    [Fact]
    public void BestScoreIsKeptAndPosted()
    {
        Build();
        RunScoringOne();
        // First run: score 1 beats the empty record, shows the new-best label and posts 1 to the
        // leaderboard once.
        Assert.True(Game.NewBest);
        Assert.True(Object.FindObjectOfType<Panel>().NewBestLabel.activeSelf);
        Assert.Equal(1, Count("leaderboard: best_scores got score 1"));

        // The second run ties the record at 1, and a tie is not a new best.
        RunScoringOne();
        Assert.Equal(1, Game.Score);
        Assert.False(Game.NewBest);

        Relaunch();
        // The record of 1 is read back from the saved prefs.
        Assert.Equal(1, Singleton<LevelManager>.Instance.Score.Record);
    }

    [Fact]
    public void StartAgainGivesFreshPiecesTheEdgeAndNewColours()
    {
        Build();
        RunScoringOne();
        // Kept so the test can check that the next run destroys them.
        var oldTriggers = Object.FindObjectsOfType<JumpTrigger>();

        StartRun();
        Engine.Run(0.1f);
        // A destroyed Object converts to false. The new run has three prizes and puts the edge
        // marker at x 7.
        Assert.All(oldTriggers, t => Assert.False(t));
        Assert.Equal(3, Object.FindObjectsOfType<Prize>().Length);
        var edge = Object.FindObjectOfType<EdgeOfBestScore>();
        Assert.Equal(7, edge.transform.position.x);

        // One frame of 0.7 s leaves the fade a third done; its last frame overshoots the end.
        var style = Singleton<ColorStyle>.Instance;
        // With every component at 0, the value after one frame is t times the target, so dividing
        // by t gives back the target the finished fade must reach.
        style.BgColor = style.FgColor = new HSBColor(0, 0, 0);
        Application.targetFrameRate = 1;
        Time.timeScale = 0.7f;
        var start = Time.time;
        StartRun();
        Engine.Run(1);
        var t = (Time.time - start) / 3f;
        HSBColor bg = style.BgColor, fg = style.FgColor;
        // Starting again also destroyed the earlier edge marker.
        Assert.False(edge);

        // Four more seconds finish the fade. The camera background and both materials must then
        // show the final colours.
        Engine.Run(4);
        Assert.Equal(bg.b / t, style.BgColor.b, 4);
        Assert.Equal(bg.s / t, style.BgColor.s, 4);
        Assert.Equal(fg.b / t, style.FgColor.b, 4);
        Assert.Equal((Color)style.BgColor, Object.FindObjectOfType<GameCamera>().GetComponent<Camera>().backgroundColor);
        Assert.Equal((Color)style.FgColor, style.FgMaterial.color);
        Assert.Equal((Color)style.FgColor, style.NinjaMaterial.color);
    }

    [Fact]
    public void AutoPassingClearsObstaclesAndBuildsTheLine()
    {
        Build();
        // Without autoPassing there is no Passing component; the engine is cleared before the
        // scene is built again with it on.
        Assert.Null(Object.FindObjectOfType<Passing>());
        Engine.Clear();

        Build(true);
        StartRun();
        // With autoPassing the hero is still running after 4 s, has scored at least 2, and the
        // line holds 2000 points, some above y 2.
        Engine.Run(4);
        Assert.Equal(Character.StateOption.Run, Character.Instance.State);
        Assert.True(Game.Score >= 2);
        var line = Object.FindObjectOfType<Passing>().GetComponent<LineRenderer>();
        Assert.Equal(2000, line.Positions.Length);
        Assert.Contains(line.Positions, p => p.y > 2);
    }

    [Fact]
    public void ShareWritesAPngAndSendsTheMessage()
    {
        Build();
        RunScoringOne();
        Object.FindObjectOfType<Panel>().ShareScreenshot();

        var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "MyShraingImage.png"));
        // The PNG signature comes first, then at byte 16 the IHDR width and height as big-endian
        // ints: 64 by 36.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
        Assert.Equal(new byte[] { 0, 0, 0, 64, 0, 0, 0, 36 }, png.Skip(16).Take(8));
        // The chunk after IHDR starts at byte 33 (8 signature bytes plus 25 for IHDR); its data
        // follows its length and type fields, at byte 41.
        var idatLength = (png[33] << 24) | (png[34] << 16) | (png[35] << 8) | png[36];
        var pixels = new MemoryStream();
        new ZLibStream(new MemoryStream(png, 41, idatLength), CompressionMode.Decompress).CopyTo(pixels);
        // Each row is one filter byte plus 3 bytes per pixel: (64 * 3 + 1) * 36 = 6948 bytes.
        Assert.Equal((64 * 3 + 1) * 36, pixels.Length);
        Assert.Equal(1, Count("EXTRA_TEXT, I scored 1 in this runner, and my best is 1."));
        Assert.Equal(1, Count("startActivity"));
    }

    [Fact]
    public void OptionsAreKeptAndReachTheListener()
    {
        // The 0.5 set before the build is overwritten, so the scene sets the listener to 1 with
        // the prefs deleted.
        AudioListener.volume = 0.5f;
        Build();
        Assert.Equal(1f, AudioListener.volume);

        var options = Object.FindObjectOfType<GameOptions>();
        // Muting gives 0 but keeps 0.3, as unmuting after the relaunch shows.
        options.GlobalVolumeWrapper = 0.3f;
        Assert.Equal(0.3f, AudioListener.volume);
        options.GlobalMuteWrapper = true;
        Assert.Equal(0f, AudioListener.volume);
        options.VibrationWrapper = true;

        Relaunch();
        // Mute and vibration come back from the prefs, and unmuting restores the stored 0.3.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(GameOptions.Vibration);
        GameOptions.GlobalMute = false;
        Assert.Equal(0.3f, AudioListener.volume);
    }

    [Fact]
    public void OptionsAnnounceOnlyChangedValues()
    {
        Build();
        var options = Object.FindObjectOfType<GameOptions>();
        var heard = new List<string>();
        options.OnGlobalVolumeChange.AddListener(v => heard.Add("volume " + v));
        options.OnGlobalMuteChange.AddListener(m => heard.Add("mute " + m));
        options.OnVibrationChange.AddListener(v => heard.Add("vibration " + v));
        Action<float> onVolume = v => heard.Add("static volume " + v);
        GameOptions.On_GlobalVolumeChange += onVolume;

        // Volume 1 and mute false match the built scene, so they announce nothing, and the
        // repeated 0.5 and true are silent too.
        GameOptions.GlobalVolume = 1f;
        GameOptions.GlobalMute = false;
        GameOptions.GlobalVolume = 0.5f;
        GameOptions.GlobalVolume = 0.5f;
        GameOptions.Vibration = true;
        GameOptions.Vibration = true;
        // The static event outlives the scene, so the handler is removed before the next test.
        GameOptions.On_GlobalVolumeChange -= onVolume;

        // For the same change, the static event is heard before the component's event.
        Assert.Equal(new[] { "static volume 0.5", "volume 0.5", "vibration True" }, heard);
    }

    [Fact]
    public void NoAdsPurchaseStaysUnpaidUntilPaid()
    {
        Build();
        var purchase = Object.FindObjectOfType<Purchase>();
        // The first purchase is logged as unpaid and reports no completion.
        purchase.Bue();
        Assert.Equal(1, Count("store: buying no_ads (com.fennomex.jumper.removeads): unpaid"));
        Assert.Equal(0, Count("Purchase / no_ads / Completed"));

        // Paid is static; the finally restores it even if the purchase throws.
        SoomlaStore.Paid = true;
        try
        {
            purchase.Bue();
        }
        finally
        {
            SoomlaStore.Paid = false;
        }
        Assert.Equal(1, Count("analytics: Purchase / no_ads / Completed / 0"));
    }

    [Fact]
    public void RateAndLeaderboardButtons()
    {
        Build();
        Object.FindObjectOfType<Rate>().Click();
        Assert.Equal(1, Count("profile: app rating page opened"));

        Object.FindObjectOfType<RatingButtonController>().OnClick();
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(1, Count("leaderboard: showing best_scores"));
    }

    [Fact]
    public void SwipeMovesTheCarouselOnePageAndButtonsStopAtTheEnds()
    {
        Build();
        var carousel = Object.FindObjectOfType<Carousel>();
        carousel.transform.localScale = new Vector3(2, 2, 1);

        // 16 world units at scale 2 are 8 local units: past half of the first 10-unit page.
        EasyTouch.Press(carousel.Pages[0].GameObject, Vector3.zero);
        Engine.Run(0.1f);
        EasyTouch.Move(new Vector3(-16, 0));
        // The page follows the finger: -16 world units at scale 2 are -8 local.
        Assert.Equal(-8, carousel.Pages[0].GameObject.transform.localPosition.x, 4);
        Engine.Run(0.1f);
        EasyTouch.Release(new Vector3(-16, 0));
        // After the release the carousel is on page 1, and 2 s let it settle at local x 0.
        Engine.Run(2);
        Assert.Equal(1, carousel.CurrectPageId);
        Assert.Equal(0, carousel.Pages[1].GameObject.transform.localPosition.x, 2);

        // From page 1, two Next calls stop at page 2, and three Prev calls stop at page 0.
        carousel.Next();
        carousel.Next();
        Assert.Equal(2, carousel.CurrectPageId);
        carousel.Prev();
        carousel.Prev();
        carousel.Prev();
        Assert.Equal(0, carousel.CurrectPageId);
    }

    [Fact]
    public void TouchDragsTheBodyOnTheSpring()
    {
        Build();
        var crate = Object.FindObjectOfType<Rigidbody>();
        var dragger = Object.FindObjectOfType<Dragger>();
        EasyTouch.Press(crate.gameObject, crate.transform.position);
        Engine.Run(0.1f);
        EasyTouch.Move(new Vector3(2, 3));
        // Pressing the crate connects the dragger's spring to it, and the dragger follows the
        // touch to (2, 3).
        Assert.Same(crate, dragger.GetComponent<SpringJoint>().connectedBody);
        Assert.Equal(new Vector3(2, 3), dragger.transform.position);

        EasyTouch.Release(new Vector3(2, 3));
        Assert.Null(dragger.GetComponent<SpringJoint>().connectedBody);

        // Press, move and release with no frame between them, and a null second argument, still
        // leave the spring free.
        EasyTouch.Press(crate.gameObject, crate.transform.position);
        EasyTouch.Move(new Vector3(4, 1));
        EasyTouch.Release(new Vector3(4, 1), null);
        Assert.Null(dragger.GetComponent<SpringJoint>().connectedBody);
    }

    [Fact]
    public void TapSendsTheFsmEvent()
    {
        Build();
        Tap();
        Assert.Equal(1, Count("fsm: TapEvents got Tap"));
    }

    [Fact]
    public void FpsLimiterSetsTheFrameRate()
    {
        // Scene.Build is called without Build's frame, so the target is set before any frame runs;
        // after two half-second runs each frame is 1/30 s.
        Scene.Build();
        Object.FindObjectOfType<FPSLimiter>().TragetFPS = 30;
        Engine.Run(0.5f);
        Engine.Run(0.5f);
        Assert.Equal(1f / 30, Time.deltaTime, 5);
    }

    [Fact]
    public void ExceptionThrowerCallsNativeTwoSecondsAfterStart()
    {
        Build();
        // Build has already run 1/60 s, so this reaches about 1.92 s with no call; 0.2 s more
        // passes 2 s.
        Engine.Run(1.9f);
        Assert.Equal(0, Count("native: com.example.untitled3.test.AS()"));
        Engine.Run(0.2f);
        Assert.Equal(1, Count("native: com.example.untitled3.test.AS()"));
    }

    [Fact]
    public void RagdollImpactsAreThrottled()
    {
        Build();
        StartRun();
        // The run ends at 1.5 s, as in the obstacle test; the ragdoll root gets the collision
        // messages.
        Engine.Run(1.5f);
        var body = Game.DeadCharacter.Root;
        var particles = Game.DeadCharacter.ImpactParticles.GetComponent<ParticleSystem>();
        var before = Count("sound: Ragdoll plays Impact");

        var hit = new Collision2D { relativeVelocity = new Vector2(0, 10), contacts = new[] { new ContactPoint2D { point = new Vector2(1, 2), normal = new Vector2(0, 1) } } };
        // An enter and a stay in the same frame give one impact sound and one emission, at the
        // contact point (1, 2).
        body.SendMessage("OnCollisionEnter2D", hit);
        body.SendMessage("OnCollisionStay2D", hit);
        Engine.Run(1f / 60);
        Assert.Equal(before + 1, Count("sound: Ragdoll plays Impact"));
        Assert.Equal(1, particles.Emitted);
        Assert.Equal(new Vector3(1, 2), particles.transform.position);

        Engine.Run(0.2f);
        // A slower hit 0.2 s later, with no contacts, adds no sound.
        body.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0, -2) });
        Assert.Equal(before + 1, Count("sound: Ragdoll plays Impact"));
    }

    [Fact]
    public void UnsupportedAppStateClientThrowsItsMessage()
    {
        // Needs no scene: both state calls throw NotImplementedException carrying the message the
        // client was made with.
        var client = new UnsupportedAppStateClient("no app state here");
        Assert.Equal("no app state here", Assert.Throws<NotImplementedException>(() => client.LoadState(0, null)).Message);
        Assert.Equal("no app state here", Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[0], null)).Message);
    }

    [Fact]
    public void TryJumpReturnCodes()
    {
        Build();
        var character = Character.Instance;
        // Before the run starts TryJump gives -1; after one jump 0, after two 4, and 1 while play
        // is off.
        Assert.Equal(-1, character.TryJump());

        StartRun();
        character.Jump();
        Assert.Equal(0, character.TryJump());
        character.Jump();
        Assert.Equal(4, character.TryJump());
        GameManager.IsPlay = false;
        Assert.Equal(1, character.TryJump());
        GameManager.IsPlay = true;

        // After 0.3 s, one more jump makes TryJump give 3.
        Engine.Run(0.3f);
        character.Jump();
        Assert.Equal(3, character.TryJump());
    }

    [Fact]
    public void TooCloseIsOneStepOfTravel()
    {
        var passing = new GameObject("Passing").AddComponent<Passing>();
        // With 10 and 0.02 one step covers 0.2, so a gap of 0.1 is too close and 0.3 is not; with
        // the first two swapped and a negative third, it is still too close.
        Assert.True(passing.TooClose(10f, 10.1f, 10f, 0.02f));
        Assert.True(passing.TooClose(10.1f, 10f, -10f, 0.02f));
        Assert.False(passing.TooClose(10f, 10.3f, 10f, 0.02f));
    }
}
