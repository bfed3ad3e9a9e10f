// Test helper: the scene as the example builds it, the server stand-in on a free loopback port,
// fresh engine, ad SDK, PlayerPrefs and script statics for each test, and the log lines of the run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

public static class Scene
{
    public static readonly int Port;
    public static readonly List<string> Log = new List<string>();
    static readonly List<(FieldInfo field, object value)> statics = new List<(FieldInfo, object)>();

    static Scene()
    {
        Port = GameServerHost.Start(0);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port + "/");
        Environment.SetEnvironmentVariable("UNITY_HOST_ALIASES", "ads-config.example=127.0.0.1:" + Port);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", "start"));
        Application.logMessageReceived += (text, trace, type) => { lock (Log) Log.Add((type == LogType.Error || type == LogType.Exception ? "[Error] " : "") + text); };
        foreach (var type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral) statics.Add((f, f.GetValue(null)));
        }
    }

    /// <summary>Fresh state: no objects, no timers, an empty PlayerPrefs folder, the scripts' statics as at start.</summary>
    public static void Reset()
    {
        EngineLoop.Reset();
        AnyThinkAds.Api.ATStandIn.Reset();
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        PlayerPrefs.Reload();
        foreach (var (f, value) in statics)
        {
            if (!f.IsInitOnly && f.FieldType.Assembly == typeof(GameManager).Assembly && !f.FieldType.IsValueType) { f.SetValue(null, null); continue; }
            if (f.GetValue(null) is IList list && !(list is Array) && list != value) { f.SetValue(null, value); continue; }
            if (f.GetValue(null) is IDictionary d && ReferenceEquals(d, value)) { d.Clear(); continue; }
            if (f.GetValue(null) is IList l && !(l is Array) && ReferenceEquals(l, value)) { l.Clear(); continue; }
            if (!f.IsInitOnly) f.SetValue(null, value);
        }
        lock (Log) Log.Clear();
    }

    /// <summary>A restart: fresh engine and statics on the same data folder, and the scene built again.</summary>
    public static void Restart()
    {
        string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        PlayerPrefs.Reload();
        Example.SceneBuilder.Build();
    }

    /// <summary>Builds the scene as the example does and runs its first frame: a first run registers.</summary>
    public static GameObject Load()
    {
        Reset();
        var root = Example.SceneBuilder.Build();
        EngineLoop.RunFrame();
        return root;
    }

    /// <summary>Loads, lets the loading bar fill, and logs in through the login screen: level 1 starts.</summary>
    public static GameObject LoadAndLogin()
    {
        var root = Load();
        Wait(5.5f);
        Run("toggle Canvas/WXLoadingUI/toggle on");
        Run("click Canvas/WXLoadingUI/wxBtn");
        Wait(2);
        return root;
    }

    public static void Wait(float seconds) => EngineLoop.RunFor(seconds);

    /// <summary>An example command (click, type, toggle, wait, show, call, send) and one frame.</summary>
    public static string Run(string command)
    {
        var result = Example.Program.Run(command);
        Assert.False(result.StartsWith("!"), result);
        return result;
    }

    public static GameObject Find(string path) => Example.SceneBuilder.Find(path);
    public static T Get<T>(string path) => Find(path).GetComponent<T>();
    public static bool Logged(string part) { lock (Log) return Log.Any(l => l.Contains(part)); }
    public static string[] Errors { get { lock (Log) return Log.Where(l => l.StartsWith("[Error]") || l.Contains("Exception")).ToArray(); } }
}
