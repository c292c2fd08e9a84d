/*
 * Drives the example host through the menu and races with xUnit, checking labels, positions and
 * the lines printed on standard output. The constructor gives each test an empty save folder,
 * captures output, resets the static input and Shared values and rebuilds the menu, because the
 * host, the engine and Console are all static. For the same reason tests run one at a time.
 * Helpers open a race, run frames until a condition holds and force a crash.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using FileHandling;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on the example host's menu with a clean save, and reads what a player would
/// see or hear from standard output.
/// </summary>
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // persistentDataPath reads GAME_SAVE_DIR on every call, so a fresh temporary folder per
        // test keeps one test's saved level from reaching another.
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(output);
        Console.SetError(TextWriter.Null);
        // Static values outlive a test, so they are set back before the menu builds.
        Shared.gameLevel = 1;
        Shared.gameState = -1;
        Input.acceleration = new Vector3();
        // This clears a touch that was still held when an earlier test ended.
        Input.Touch(false);
        Program.Start();
    }

    /// <summary>
    /// This counts whole lines equal to the text; TrimEnd drops a trailing carriage return where
    /// lines end in CRLF.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l.TrimEnd() == line);

    /// <summary>
    /// This throws when the object is hidden, since Find then gives null.
    /// </summary>
    static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

    static GameObject[] Cars => Program.cars.carArray1.Concat(Program.cars.carArray2).ToArray();

    static void Save(int level)
    {
        FileIO.SetInt("Level", level);
        FileIO.Flush();
    }

    /// <summary>Runs frames until done holds, for that many frames at the most.</summary>
    static void RunUntil(Func<bool> done, int frames)
    {
        // The loop stops early once done holds but never fails on its own; callers assert
        // afterwards.
        for (int frame = 0; frame < frames && !done(); frame++)
            Engine.Frame();
    }

    /// <summary>Runs frames until the object of that name shows, for a race's length at the most.</summary>
    static void RunUntilShown(string name)
    {
        // 6000 frames of 0.02 seconds each is 120 seconds.
        RunUntil(() => GameObject.Find(name), 6000);
        Assert.True(GameObject.Find(name));
    }

    /// <summary>Opens the race at the level, with the player's car off the road, clear of traffic.</summary>
    static void Race(int level)
    {
        Save(level);
        Program.Click("BTNPlay");
        Program.Click("Level" + level);
        // The lanes lie between x -1.85 and 1.85, so at x -5 the player's box never meets traffic.
        Program.player.transform.position = new Vector3(-5, -3.5f, 0);
    }

    /// <summary>Runs until a car is on the road, then puts the player's car on it.</summary>
    static void Crash()
    {
        // Cars at y 7 or above count as not yet on the road; 500 frames is 10 seconds.
        RunUntil(() => Cars.Any(c => c.transform.position.y < 7), 500);
        Program.player.transform.position = Cars.First(c => c.transform.position.y < 7).transform.position;
        // With the player at the car's exact position the boxes overlap, so this frame's physics
        // sends OnCollisionEnter.
        Engine.Frame();
    }

    [Fact]
    public void SavedValueComesBackInANewRunAndAKeyNeverSavedGivesTheDefault()
    {
        Save(4);
        // The collectible load context gets its own copy of FileIO with an empty unsaved
        // dictionary, so GetInt has to read 4 from the file, as a new run would.
        var newRun = new AssemblyLoadContext("new run", true).LoadFromAssemblyPath(typeof(FileIO).Assembly.Location);
        var getInt = newRun.GetType("FileHandling.FileIO").GetMethod("GetInt");
        Assert.Equal(4, getInt.Invoke(null, new object[] { "Level", 1 }));
        Assert.Equal(7, getInt.Invoke(null, new object[] { "never saved", 7 }));
    }

    [Fact]
    public void MenuHidesTheLevelPanelUntilPlayIsClicked()
    {
        Assert.False(GameObject.Find("PanelLevel"));
        Program.Click("BTNPlay");
        Assert.True(GameObject.Find("PanelLevel"));
        // Exactly one analytics line is expected, so a click reports once.
        Assert.Equal(1, Count("analytics: PlayBTN Clicked"));
    }

    [Fact]
    public void LevelsAboveTheSavedOneAreLockedAndTheRestStartTheirRace()
    {
        Save(3);
        Program.Click("BTNPlay");
        var level4 = GameObject.Find("Level4").GetComponent<UIImageButton>();
        Assert.Equal(("lock", "lock"), (level4.normalSprite, level4.target.spriteName));
        Assert.Equal("level3", GameObject.Find("Level3").GetComponent<UISprite>().spriteName);
        // A locked level stays on the menu when clicked.
        Program.Click("Level4");
        Assert.Equal(0, Program.scene);
        Program.Click("Level3");
        Assert.Equal((1, "3", "89"), (Program.scene, Label("LevelTxt"), Label("Text2")));
    }

    [Fact]
    public void RaceCountsDownAndSendsTrafficDownTheFourLanes()
    {
        Race(1);
        Assert.Equal(1, Count("sound: play engine"));
        Assert.True(GameObject.Find("LevelStart"));
        // After 1.1 seconds the start panel is gone and Text2 reads 99. Ten seconds later it reads
        // 89 or 90, so it counts down about one per second.
        Engine.Run(1.1);
        Assert.False(GameObject.Find("LevelStart"));
        Assert.Equal("99", Label("Text2"));
        float offset = Program.road.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y;
        Engine.Run(10);
        Assert.InRange(int.Parse(Label("Text2")), 89, 90);
        Assert.NotEqual(offset, Program.road.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y);
        var lanes = new System.Collections.Generic.HashSet<float>();
        // This samples once a second for up to 80 seconds, until four distinct x positions have
        // been seen and some car has passed below y -3.
        for (int second = 0; second < 80 && (lanes.Count < 4 || !Cars.Any(c => c.transform.position.y < -3)); second++)
        {
            // Only cars below y 7.5 add their x to the lanes seen.
            lanes.UnionWith(Cars.Where(c => c.transform.position.y < 7.5f).Select(c => c.transform.position.x));
            Engine.Run(1);
        }
        Assert.Equal(new[] { -1.85f, -0.7f, 0.7f, 1.85f }, lanes.OrderBy(x => x));
        Assert.True(int.Parse(Label("carCounter")) > 2);
        Assert.Contains(Cars, c => c.transform.position.y < -3);
    }

    [Fact]
    public void HeldTouchBoostsRoadTrafficAndEngineUpToTheCapAndReleaseReturnsToBase()
    {
        Race(1);
        Engine.Run(4);
        // Once the countdown is over, this waits for a carArray1 car to pass below y 7.5 so its
        // movement per frame can be measured.
        RunUntil(() => Program.cars.carArray1.Any(c => c.transform.position.y < 7.5f), 2000);
        var car = Program.cars.carArray1.First(c => c.transform.position.y < 7.5f);
        // This runs one frame and returns how far the chosen car moved along y in it.
        float Moved() { float y = car.transform.position.y; Engine.Frame(); return Math.Abs(y - car.transform.position.y); }
        var road = Program.road.GetComponent<RoadScroller>();
        var engine = Program.sound.GetComponent<AudioSource>();
        (float speed, float moved, float pitch) cruise = (road.speed, Moved(), engine.pitch);
        Input.Touch(true);
        Engine.Run(1);
        // After one second held, the road speed is within 0.006 to 0.0068, traffic moves over
        // three times as far per frame, and pitch passes 1.4. One more second leaves the speed
        // unchanged, so it is capped.
        float cap = road.speed;
        Assert.InRange(cap, 0.006f, 0.0068f);
        Assert.True(Moved() > 3 * cruise.moved);
        Assert.True(engine.pitch > 1.4f);
        Engine.Run(1);
        Assert.Equal(cap, road.speed);
        Input.Touch(false);
        // 1.5 seconds after release, speed, traffic movement and pitch are back to the cruise
        // values within small tolerances.
        Engine.Run(1.5);
        Assert.Equal(cruise.speed, road.speed, 0.0001f);
        Assert.Equal(cruise.moved, Moved(), 0.001f);
        Assert.Equal(cruise.pitch, engine.pitch, 0.03f);
    }

    [Fact]
    public void TiltPastTheDeadZoneOrTheArrowsPushAndTurnTheCar()
    {
        Race(1);
        Engine.Run(1.1);
        var body = Program.player.GetComponent<Rigidbody>();
        // This sets the tilt, runs one frame and returns the change in the car's x velocity.
        float Push(float tilt)
        {
            Input.acceleration = new Vector3(tilt, 0, 0);
            float before = body.velocity.x;
            Engine.Frame();
            return body.velocity.x - before;
        }
        float Turn() => Program.player.transform.localRotation.eulerAngles.z;
        // A tilt of -0.5 pushes left and turns the car to 10 degrees; 0.5 pushes right and turns
        // it to -10, read back unnormalized.
        Assert.True(Push(-0.5f) < 0);
        Assert.Equal(10, Turn(), 0.001f);
        Assert.True(Push(0.5f) > 0);
        Assert.Equal(-10, Turn(), 0.001f);
        // A tilt of 0.004 either way pushes nothing and straightens the car: a dead zone around
        // zero.
        Assert.Equal(0, Push(0.004f));
        Assert.Equal(0, Push(-0.004f));
        Assert.Equal(0, Turn());
        float fullTilt = Push(1);
        // The tilt goes back to 0 first, so only the arrow buttons act; each click changes x
        // velocity by exactly one full-tilt push, negative for left.
        Push(0);
        float before = body.velocity.x;
        Program.Click("BTNLeft");
        Assert.Equal(-fullTilt, body.velocity.x - before, 0.0001f);
        before = body.velocity.x;
        Program.Click("BTNRight");
        Assert.Equal(fullTilt, body.velocity.x - before, 0.0001f);
        // At x 0.5 the warning panel shows, and at x -0.5 it hides again.
        Program.player.transform.position = new Vector3(0.5f, -3.5f, 0);
        Engine.Frame();
        Assert.True(GameObject.Find("WaringPanel"));
        Program.player.transform.position = new Vector3(-0.5f, -3.5f, 0);
        Engine.Frame();
        Assert.False(GameObject.Find("WaringPanel"));
    }

    [Fact]
    public void CrashEndsTheRace()
    {
        Race(1);
        Crash();
        // One crash stops the engine sound, plays the fire sound and shows one interstitial, each
        // exactly once.
        Assert.Equal(1, Count("sound: stop engine"));
        Assert.Equal(1, Count("sound: once fire"));
        Assert.Equal(1, Count("ad: interstitial YOUR_AD_UNIT_ID shown"));
        float x = Program.player.transform.position.x;
        // After 3.1 seconds the game-over panel has reached the origin and the player's car sits
        // at y -7. The car counter then stops changing.
        Engine.Run(3.1);
        Assert.Equal(new Vector3(0, 0, 0), Program.gameOver.transform.position);
        Assert.Equal(-7, Program.player.transform.position.y);
        string cars = Label("carCounter");
        Engine.Run(10);
        Assert.Equal(cars, Label("carCounter"));
    }

    [Fact]
    public void TimeRunningOutFailsTheLevelAndLoadsItAgain()
    {
        Race(1);
        RunUntilShown("LevelFailed");
        // Fewer than 70 cars are counted before the level fails.
        Assert.True(int.Parse(Label("carCounter")) < 70);
        Assert.Equal(1, Count("ad: interstitial YOUR_AD_UNIT_ID shown"));
        Assert.Equal(1, Count("analytics: level 1 Failed"));
        // The failed panel still shows at 2.9 seconds. By 3.1 seconds the same level has loaded
        // again and its start has been logged a second time.
        Engine.Run(2.9);
        Assert.True(GameObject.Find("LevelFailed"));
        Engine.Run(0.2);
        Assert.Equal(2, Count("analytics: Playing game 1"));
        Assert.True(GameObject.Find("LevelStart"));
    }

    [Fact]
    public void PassingALevelRaisesTheSavedLevelOnlyAboveItAndLoadsTheNext()
    {
        Race(1);
        Shared.gameLevel = 10;
        // The first pair passes level 10 with 1 saved and expects 11 stored. The second, with 13
        // saved, expects 13 kept, since a higher saved level is not lowered.
        foreach (var (saved, after) in new[] { (1, 11), (13, 13) })
        {
            Save(saved);
            int level = Shared.gameLevel;
            Program.Click("BTNReplay");
            // Replay builds a new player at the origin, so it is moved off the road again.
            Program.player.transform.position = new Vector3(-5, -3.5f, 0);
            RunUntilShown("LevelComplete");
            Assert.Equal(1, Count("analytics: level " + level + " Passed"));
            // 3.1 seconds after the complete panel, the next level has loaded with LevelTxt at
            // level plus 1, and the save holds the expected value.
            Engine.Run(3.1);
            Assert.Equal(after, FileIO.GetInt("Level", 1));
            Assert.Equal("" + (level + 1), Label("LevelTxt"));
        }
    }

    [Fact]
    public void GameOverButtonsGoToTheMenuOrReplayTheSameLevel()
    {
        Race(2);
        Program.Click("BTNReplay");
        // Replay keeps level 2 and logs its start a second time; Menu then goes back to scene 0.
        Assert.Equal((1, "2"), (Program.scene, Label("LevelTxt")));
        Assert.Equal(2, Count("analytics: Playing game 2"));
        Program.Click("BTNMenu");
        Assert.Equal(0, Program.scene);
    }

    [Fact]
    public void RateUsAndMoreGamesOpenTheirStorePages()
    {
        Program.Click("RateUs");
        Program.Click("MoreBTN");
        // Each button opens its page once and logs its own analytics line once.
        Assert.Equal(1, Count("url: https://play.google.com/store/apps/details?id=com.example.racinggame"));
        Assert.Equal(1, Count("analytics: Rate Us Clicked"));
        Assert.Equal(1, Count("url: https://play.google.com/store/apps/details?id=com.example.moregames"));
        Assert.Equal(1, Count("analytics: More Games Clicked"));
    }

    [Fact]
    public void JumpSoundRepeatsWhileTheGameSoundIsOnAndStopsAtACrash()
    {
        Race(1);
        Engine.Run(2);
        int jumps = Count("sound: once jump");
        // At least two jump sounds are expected in two seconds of racing.
        Assert.True(jumps >= 2);
        Crash();
        // Counting after the crash means sounds from the crash frame itself don't matter; none may
        // follow in the next two seconds.
        jumps = Count("sound: once jump");
        Engine.Run(2);
        Assert.Equal(jumps, Count("sound: once jump"));
    }
}
