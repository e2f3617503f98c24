using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes in the engine stand-in: loads a scene, presses buttons, steps frames.
/// The stand-in is one static world, so the tests run one after another.
/// </summary>
static class Play
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "platform-game-tests", "Assets");

    /// <summary>
    /// A fresh world with the example's scenes, the given pads and a fixed random seed; loads scene.
    /// </summary>
    public static void Start(string scene, int pads = 4)
    {
        Host.Reset();
        Random.seed = 1;
        Input.PadCount = pads;
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
        Directory.CreateDirectory(Path.Combine(DataPath, "xml"));
        Application.dataPath = DataPath;
        Scenes.LogOn = false;
        Scenes.Register();
        Host.LoadScene(scene);
    }

    /// <summary>
    /// Loads a match (see LoadMatch) and waits until the delayed ManualStart has started it and
    /// input is unfrozen.
    /// </summary>
    public static void Match(int king, int goal, params string[] colours)
    {
        LoadMatch(king, goal, colours);
        Wait(4.1f);
    }

    /// <summary>
    /// Writes a match file for one player per colour (controller slot, head and Nr all i), points
    /// currentGame.xml at it and loads Level1, without stepping a frame.
    /// </summary>
    public static void LoadMatch(int king, int goal, params string[] colours)
    {
        Start("MainMenue");
        string players = string.Concat(colours.Select((colour, i) =>
            "<Player Nr=\"" + i + "\"><Controller_ID>" + i + "</Controller_ID><Name>P" + i + "</Name><Color>" + colour +
            "</Color><HeadID>" + i + "</HeadID><BodyID>0</BodyID></Player>"));
        File.WriteAllText(Path.Combine(DataPath, "xml", "Match.xml"),
            "<Match><MainInfo><PlayerCount>" + colours.Length + "</PlayerCount><GameMode>Chase</GameMode><WayToWin>Score</WayToWin><Goal>" +
            goal + "</Goal><KingNr>" + king + "</KingNr></MainInfo><PlayerInfo>" + players + "</PlayerInfo></Match>");
        File.WriteAllText(Path.Combine(DataPath, "xml", "currentGame.xml"), "<currentGame><MainInfo>Match</MainInfo></currentGame>");
        Host.LoadScene("Level1");
    }

    /// <summary>
    /// Runs the steps and answers the errors logged meanwhile; the stand-in logs a script's exception as Unity does.
    /// </summary>
    public static string[] Errors(System.Action steps)
    {
        return Output(steps).Where(line => line.StartsWith("Error:")).ToArray();
    }

    /// <summary>
    /// Runs the steps and answers the lines written to the console meanwhile.
    /// </summary>
    public static string[] Output(System.Action steps)
    {
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            steps();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return output.ToString().Split(System.Environment.NewLine);
    }

    public static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    public static void Frame()
    {
        Host.Step(Program.FrameTime);
    }

    /// <summary>
    /// Presses a button or key for one frame, then releases it for one frame.
    /// </summary>
    public static void Tap(params string[] names)
    {
        foreach (string name in names)
        {
            Input.Press(name);
        }
        Frame();
        foreach (string name in names)
        {
            Input.Release(name);
        }
        Frame();
    }

    /// <summary>
    /// Holds an axis at value for the given time, then lets it go back to 0.
    /// </summary>
    public static void Hold(string axis, float value, float seconds)
    {
        Input.SetAxis(axis, value);
        Wait(seconds);
        Input.SetAxis(axis, 0);
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static Game Game
    {
        get { return Get<Game>("Systems"); }
    }

    public static ComGameStats Stats
    {
        get { return Get<ComGameStats>("GameManager"); }
    }

    /// <summary>
    /// The playerBody of each match player, in player order.
    /// </summary>
    public static GameObject[] Players
    {
        get { return Stats.playerStatsHolder; }
    }

    /// <summary>
    /// Puts a player down at x on the platform row (y 1.5 stands on it) and lets it settle.
    /// </summary>
    public static void Place(GameObject player, float x, float y = 1.5f)
    {
        player.transform.position = new Vector3(x, y, 0);
        player.GetComponent<ComMovement>().oldMoveVector = Vector3.zero;
    }
}
