// Test helper: starts the game as the start does (its layouts, MainUI first), from fresh statics, as
// on a new launch, and an empty PlayerPrefs store; commands go through the start's own handler.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static StringWriter Output;
    public static string Log => Output.ToString();
    public static string Image => "file://" + Path.Combine(AppContext.BaseDirectory, "ad.png");
    public const string OwnApp = "https://play.google.com/store/apps/details?id=com.example.game";

    /// <summary>A new launch with nothing loaded; setup runs before anything starts.</summary>
    public static void Launch(Action setup = null)
    {
        var types = new[] { typeof(GameController).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
            .Where(t => !t.IsGenericTypeDefinition).Append(typeof(Singleton<GameController>));
        foreach (var type in types)
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            // Runs the static initialisers again (ConstructorInfo.Invoke would not), as a new process would.
            if (type.TypeInitializer != null)
                unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
        }
        PlayerPrefs.DeleteAll();
        Output = new StringWriter();
        Console.SetOut(Output);
        Layouts.Register();
        setup?.Invoke();
    }

    /// <summary>A new launch at the main menu.</summary>
    public static void Start(Action setup = null)
    {
        Launch(setup);
        SceneManager.LoadScene("MainUI");
        Engine.Run(0.1f);
    }

    /// <summary>Straight into a mission, as the menus leave GameController.</summary>
    public static void Mission(string mode, int level = 0, Action setup = null)
    {
        Start(setup);
        Singleton<GameController>.Instance.SelectedMissionMode = mode;
        Singleton<GameController>.Instance.SelectedLevel = level;
        SceneManager.LoadScene("MainSceneNew");
        Engine.Run(0.1f);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
        Xunit.Assert.DoesNotContain("Exception:", Log);
    }

    /// <summary>The newest active component of type T: the panel on top.</summary>
    public static T Top<T>() where T : Component => (T)Program.Newest(typeof(T));

    public static GameObject Named(string name) => Engine.Objects.LastOrDefault(g => g.name == name);

    public static int Coins => PlayerPrefs.GetInt("TotalCoins");
    public static int MediKits => PlayerPrefs.GetInt("mediKitPack");

    public static string Ad(string name, string image = null, string bundle = null) =>
        "<Game><URL>" + (image ?? Image) + "</URL><Bundle>" + (bundle ?? "store://" + name) + "</Bundle><Name>" + name + "</Name></Game>";

    /// <summary>Puts a feed in place of the shipped Resources/AdsData.</summary>
    public static void Feed(int listLimit, string featured, params string[] all) =>
        Resources.Register("AdsData", new TextAsset("<AdsCompaign><ListLimit>" + listLimit + "</ListLimit><FeatureGames>" + featured
            + "</FeatureGames><AllGames>" + string.Concat(all) + "</AllGames></AdsCompaign>"));
}
