// The example host: does the part of the Unity editor and player that the scripts need. It builds
// the two scenes in code (the real scenes and art can't be had: sprites and sounds are blank
// placeholders), then takes typed commands and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the current scene's objects in static fields. Menu and Race refill them each time Engine
/// builds their scene, and Screen reads only the ones that belong to the current scene number.
/// </summary>
public static class Program
{
    /// <summary>
    /// This is 0 after Menu builds and 1 after Race builds; Screen picks its last part by it, and
    /// tests compare against it.
    /// </summary>
    public static int scene;
    /// <summary>
    /// Only Menu fills levels, so during a race it still holds the destroyed menu buttons; Screen
    /// reads it only while scene is 0.
    /// </summary>
    public static List<GameObject> panels, labels, levels;
    public static GameObject player, road, sound, gameOver;
    public static CarManager cars;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Splitting into at most two parts keeps everything after the first word as the
            // argument: for "wait 1.5" it is "1.5". A blank line leaves no words, so
            // FirstOrDefault gives null and the default case runs.
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words.FirstOrDefault())
            {
                case "click":
                    if (!Click(argument))
                        Console.WriteLine("no shown object is named " + argument);
                    break;
                case "tilt":
                    // Only x is set. Parsing uses the invariant culture, so "0.5" reads the same
                    // on any machine, and text that is not a number throws and ends the loop.
                    Input.acceleration = new Vector3(float.Parse(argument, CultureInfo.InvariantCulture), 0, 0);
                    break;
                case "press":
                case "release":
                    Input.Touch(words[0] == "press");
                    break;
                case "wait":
                    // Engine.Run rounds to whole 0.02-second frames, so "wait 1" runs 50 frames.
                    // For "wait 0.01" the ratio is 0.5, which Math.Round takes to the even 0, so
                    // no frame runs.
                    Engine.Run(double.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("commands: click NAME, tilt X, press, release, wait SECONDS");
                    // This skips the screen print; every known command prints the screen,
                    // including a failed click.
                    continue;
            }
            Console.WriteLine(Screen());
        }
    }

    /// <summary>Registers the two scenes and opens the menu.</summary>
    public static void Start()
    {
        Engine.RegisterScene(0, Menu);
        Engine.RegisterScene(1, Race);
        Application.LoadLevel(0);
        // LoadLevel only marks the scene as pending. The first frame therefore ends by destroying
        // all objects and building the menu, and the second runs the menu's Start methods; calling
        // Start again throws the old scene away the same way.
        Engine.Run(2 * Engine.Step);
    }

    /// <summary>
    /// Taps the shown object of that name as NGUI does, then runs two frames: one for a scene that
    /// the tap loads, one for that scene's Start.
    /// </summary>
    public static bool Click(string name)
    {
        var target = GameObject.Find(name);
        // Find only sees objects shown in the hierarchy, so a level button under a hidden
        // PanelLevel is not found and the click fails.
        if (!target)
            return false;
        target.SendMessage("OnClick");
        Engine.Run(2 * Engine.Step);
        return true;
    }

    public static string Screen()
    {
        // With the level panel open this reads "scene 0 | shown: PanelLevel | levels: " followed
        // by the nine sprite names. A label whose text was never set prints its name and a space.
        var shown = new List<string> { "scene " + scene, "shown: " + string.Join(" ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)) };
        shown.AddRange(labels.Select(l => l.name + " " + l.GetComponent<UILabel>().text));
        if (scene == 0)
            shown.Add("levels: " + string.Join(" ", levels.Select(l => l.GetComponent<UISprite>().spriteName)));
        else
            shown.Add(FormattableString.Invariant($"car x {player.transform.position.x:0.00} y {player.transform.position.y:0.00} rotation {player.transform.localRotation.eulerAngles.z:0} | road {road.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y:0.000} | pitch {sound.GetComponent<AudioSource>().pitch:0.00} | game over panel y {gameOver.transform.position.y:0.0}"));
        return string.Join(" | ", shown);
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        return made;
    }

    static GameObject Button(string name, GameObject parent = null)
    {
        var button = Make(name, "Untagged", parent);
        button.AddComponent<ButtonClicks>();
        return button;
    }

    static void Menu()
    {
        scene = 0;
        Make("GoogleAnalytics").AddComponent<GoogleAnalytics>();
        Button("BTNPlay");
        var panel = Button("PanelLevel");
        panels = new List<GameObject> { panel };
        labels = new List<GameObject>();
        levels = new List<GameObject>();
        for (int i = 1; i <= 9; i++)
        {
            // ButtonClicks is added before UIImageButton and UISprite, so any Awake or OnEnable it
            // has runs before they exist. Its Start runs on the next frame, after both sprite
            // names are set to "level" plus the number.
            var level = Button("Level" + i, panel);
            var image = level.AddComponent<UIImageButton>();
            image.target = level.AddComponent<UISprite>();
            image.normalSprite = image.target.spriteName = "level" + i;
            levels.Add(level);
        }
        Button("RateUs");
        Button("MoreBTN");
    }

    static GameObject Car(string name, float turn)
    {
        var car = Make(name);
        car.transform.localRotation = Quaternion.Euler(0, 0, turn);
        // These cars have no Rigidbody, so physics never moves them; only the player's body
        // detects overlapping their 0.6 by 1.2 boxes.
        car.AddComponent<Collider>().size = new Vector2(0.6f, 1.2f);
        return car;
    }

    static GameObject Label(string name)
    {
        var label = Make(name);
        label.AddComponent<UILabel>();
        // This adds to the current labels list, so labels must be reset before any Label call, as
        // Race does just ahead of its calls.
        labels.Add(label);
        return label;
    }

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static void Race()
    {
        scene = 1;
        Make("GoogleAnalytics").AddComponent<GoogleAnalytics>();
        player = Make("Player", "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>().size = new Vector2(0.6f, 1.2f);
        player.AddComponent<PlayerController>();
        Make("GameController").AddComponent<GameController>();
        panels = new List<GameObject> { Make("LevelStart", "levelStart"), Make("LevelComplete", "levelComplete"), Make("LevelFailed", "levelFailed"), Make("WaringPanel", "WaringPanel") };
        road = Make("Road", "Road");
        road.AddComponent<Renderer>();
        road.AddComponent<RoadScroller>();
        sound = Make("SoundManager", "SoundManager");
        sound.AddComponent<AudioSource>().clip = Clip("engine", 2);
        sound.AddComponent<EngineSound>();
        var effects = sound.AddComponent<SoundScript>();
        effects.fireSound = Clip("fire", 1);
        effects.jumpSound = Clip("jump", 1);
        gameOver = Make("GameOverPanel", "GameOverPanel");
        gameOver.transform.position = new Vector3(0, 10, 0);
        Button("BTNMenu", gameOver);
        Button("BTNReplay", gameOver);
        Button("BTNLeft");
        Button("BTNRight");
        labels = new List<GameObject>();
        // CarManager is added before its cars and labels are set, so any Awake or OnEnable it has
        // sees them as null. Its Start runs on the next frame, after the lines below.
        cars = Make("CarManager").AddComponent<CarManager>();
        cars.carArray1 = Enumerable.Range(1, 8).Select(i => Car("Car" + i, 0)).ToArray();
        cars.carArray2 = Enumerable.Range(1, 8).Select(i => Car("Oncoming" + i, 180)).ToArray();
        cars.Text2 = Label("Text2");
        cars.LevelTxt = Label("LevelTxt");
        cars.carCounter = Label("carCounter");
    }
}
