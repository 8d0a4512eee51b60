using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's host afresh in this process, runs its commands and returns what it printed.
/// </summary>
public class Run
{
    public Host Host;
    public string PrefsFile;

    public Run(string prefsFile = null, int seed = 1)
    {
        Engine.Reset();
        ResetStatics();
        UnityEngine.Random.InitState(seed);
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Do(() => Host = new Host(PrefsFile));
    }

    static List<KeyValuePair<FieldInfo, object>> initial;

    /// <summary>The engine and the game keep static state: it goes back to what a new process has.</summary>
    static void ResetStatics()
    {
        if (initial == null)
        {
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(GameMaster).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()).Where(t => !t.Name.Contains('<')))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) initial.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
            }
        }
        foreach (KeyValuePair<FieldInfo, object> f in initial)
        {
            f.Key.SetValue(null, f.Value);
            if (f.Value != null && !(f.Value is Array)) f.Value.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.Value, null);
        }
    }

    static string Do(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); }
        finally { Console.SetOut(old); }
        Assert.Empty(Engine.Errors);
        return sw.ToString();
    }

    /// <summary>Runs the commands, one a line, as the program reads them.</summary>
    public string Cmd(string commands)
    {
        return Do(() => { foreach (string line in commands.Split('\n')) Host.Execute(line.Trim()); });
    }

    /// <summary>The menu after the first load and its reload.</summary>
    public static Run AtMenu(string prefsFile = null, int seed = 1)
    {
        Run run = new Run(prefsFile, seed);
        run.Cmd("wait 0.5");
        return run;
    }

    /// <summary>A one- or two-player round past its countdown.</summary>
    public static Run InRound(string start = "StartGameP1", int seed = 1)
    {
        Run run = AtMenu(null, seed);
        run.Cmd("click GameMaster." + start + "\nwait 1.5");
        return run;
    }

    public static GameObject Obj(string name) { return Engine.Objects.First(g => g.name == name); }
    public static bool Shown(string name) { return Obj(name).activeInHierarchy; }
    public static Rigidbody2D Body(string name) { return Obj(name).GetComponent<Rigidbody2D>(); }
    public static Vector3 Pos(string name) { return Obj(name).transform.position; }
    public static void Place(string name, float x, float y = 0f) { Obj(name).transform.position = new Vector3(x, y, 0f); Body(name).velocity = Vector2.zero; }
}
