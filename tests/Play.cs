using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program as a player would: the host's scenes, its commands, the engine stand-in's
/// frames. Each test starts a fresh run with its own PlayerPrefs file.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory("game-tests").FullName;
    readonly string home = Directory.GetCurrentDirectory();

    protected Play()
    {
        Directory.SetCurrentDirectory(folder);
        PlayerPrefs.path = Path.Combine(folder, "PlayerPrefs.txt");
        Scenes.Register();
        Start("Title");
    }

    /// <summary>A new run of the program on the same save, as `dotnet run` again.</summary>
    protected void Start(string scene)
    {
        // A new process: GameState's statics start afresh.
        foreach (FieldInfo f in typeof(GameState).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral))
            f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
        typeof(GameState).TypeInitializer.Invoke(null, null);
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        EngineLoop.LoadScene(scene);
        Run("frames 1");
    }

    protected string Run(params string[] lines) => string.Join("\n", lines.Select(Commands.Run).Where(s => s.Length > 0));

    protected string Show() => Run("show");

    protected static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    protected static MapHandler Map => Get<MapHandler>("MapHandler");
    protected static int Tokens() => Get<PlayerHandler>("PlayerHandler").CountItem(Constant.ITEM_TOKEN);

    /// <summary>Begin on the title, the intro as Moon named Ada, until the player can walk at (120,120).</summary>
    protected void NewGame()
    {
        Run("press TitleHandler.Play", "frames 2", "key Space", "frames 2", "press IntroHandler.ChooseMoon",
            "type IntroHandler.nameField Ada", "press IntroHandler.Continue", "frames 30", "key Space", "frames 200");
        Assert.False(GameObject.Find("IntroHandler"));
    }

    /// <summary>Saves from the menu.</summary>
    protected void Save() => Run("press GameHandler.ToggleMenu", "press GameHandler.Save");

    /// <summary>Opens the bag and uses its n-th stack.</summary>
    protected void Use(int n) => Run("press GameHandler.ToggleBag", "press BagSlotHandler#" + n + ".Use", "frames 2");

    /// <summary>From the start: the bucket (139,119), then digs up the treasure at (141,119).</summary>
    protected void DigTreasure()
    {
        Walk("Right", 19);
        Walk("Down");
        Walk("Up");
        Walk("Right", 2);
        Walk("Down");
        Use(1);
    }

    /// <summary>Arrow keys, one tile each: e.g. Walk("Right", 3) then Walk("Up").</summary>
    protected void Walk(string direction, int steps = 1)
    {
        for (int i = 0; i < steps; i++) Run("key " + direction + "Arrow", "frames 24");
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }
}
