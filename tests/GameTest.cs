using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine with its own persistent data folder, standard output
// captured, the host's scene and commands.
public abstract class GameTest : IDisposable
{
    protected const string Shelf = "Canvas/ShelfPanel[3]";
    protected const string Tasks = "Canvas/TaskPanel/TaskParent/TaskItem(Clone)";
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Dir);
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(Dir, true);
    }

    protected static GameCore Core => GameCore.Instance;

    // The main scene as the program starts it, then the given game time. Task IDs given stand
    // for a saved day's tasks (they are read 0.3 s after the start).
    protected static void Start(float seconds = 1, params int[] tasks)
    {
        Scenes.BuildMain();
        Engine.Frame();
        foreach (int id in tasks)
        {
            Core.TaskSaveDatas.Add(new TaskSaveData { ID = id });
        }
        Engine.Advance(seconds);
    }

    // Host commands; returns their replies, failing on any complaint about a path or method.
    protected static string Run(params string[] lines)
    {
        var replies = new StringWriter();
        var commands = new Commands(replies);
        foreach (string line in lines)
        {
            commands.Execute(line);
        }
        Assert.DoesNotMatch("(?m)^(unknown|missing|no |bad )", replies.ToString());
        return replies.ToString().Trim();
    }

    protected static GameObject Find(string path) => Commands.Find(path) ?? throw new ArgumentException("no object " + path);

    protected static T Get<T>(string path) => Find(path).GetComponent<T>();

    protected static string Label(string path) => Get<Text>(path).text;

    // Labels under one parent, joined by spaces.
    protected static string Labels(string parent, params string[] names) => string.Join(" ", names.Select(n => Label(parent + "/" + n)));

    protected static int Children(string path) => Find(path).transform.childCount;

    protected SaveData Saved() => JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(Dir, "data.sav")));

    protected void Save(SaveData data) => File.WriteAllText(Path.Combine(Dir, "data.sav"), JsonUtility.ToJson(data));

    // Unlocked items plus lottery stock in twenties: each item draw adds exactly one.
    protected static int Gained() => Core.UnlockSnackItems.Count + Core.UnlockIcecreamItems.Count
        + (Core.SnacksStockItems.Sum(s => s.Count) + Core.IceCreamStockItems.Sum(s => s.Count)) / 20;

    protected static void NoErrors() => Assert.Empty(Engine.Exceptions);
}
