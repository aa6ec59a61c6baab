// Drives the host's scenes as a player does, from a clean state: the scripts share static state, so
// the tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    public Commands Commands { get; private set; }

    /// <summary>Fresh PlayerPrefs with the given keys (ints, or strings), GlobalData as at start, a fixed seed; then "Main" loads.</summary>
    public Play(params (string key, object value)[] prefs)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "stickman-tests-prefs.txt"));
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
        {
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
        }
        UnityEngine.Random.InitState(7);
        Launch();
    }

    static readonly FieldInfo[] fields = typeof(GlobalData).GetFields(BindingFlags.Public | BindingFlags.Static);
    static readonly object[] initial = fields.Select(f => Copy(f.GetValue(null))).ToArray();

    static object Copy(object value) => value is Array a ? a.Clone() : value is List<int> l ? new List<int>(l) : value;

    /// <summary>A new launch: the statics start over and "Main" loads with what PlayerPrefs kept.</summary>
    public void Launch()
    {
        for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, Copy(initial[i]));
        Time.timeScale = 1;
        Commands = new Commands(output);
    }

    /// <summary>Prefs of a player past the tutorial whose daily reward of today is claimed.</summary>
    public static (string, object)[] Veteran(params (string, object)[] more)
    {
        var today = DateTime.Now;
        var prefs = new (string, object)[] { ("TutorialStage", 3), ("isFirstStart", 0), ("Day", today.Day), ("Month", today.Month), ("Year", today.Year), ("OpenedDays0", 1) };
        var all = new (string, object)[prefs.Length + more.Length];
        prefs.CopyTo(all, 0);
        more.CopyTo(all, prefs.Length);
        return all;
    }

    /// <summary>Runs each line as typed into the host; returns what the host printed.</summary>
    public string Do(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) Commands.Execute(line);
        return output.ToString();
    }

    public void Wait(float seconds) => Commands.Wait(seconds);

    public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static GameObject Obj(string name) => Commands.Find(name);

    public static bool Shown(string name) => Commands.Find(name).activeInHierarchy;

    public static object Show(string path) => Commands.Show(path);

    /// <summary>From the menu's Play to the running "Game" scene; the seed picks the level (7: B4, 1: A1).</summary>
    public void ToBattle(int seed = 7)
    {
        Wait(6);
        UnityEngine.Random.InitState(seed);
        Do("tap Main.StartLoading");
        Wait(7.5f);
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>No script threw.</summary>
    public void Dispose()
    {
        var errors = PlayerLoop.Errors.ToArray();
        PlayerLoop.Errors.Clear();
        Assert.Empty(errors);
    }
}
