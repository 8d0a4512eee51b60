using System;
using System.IO;
using System.Linq;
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
        // The engine and the game keep static state, as a new process would have it.
        foreach (Type t in typeof(GameMaster).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()))
            if (!t.Name.Contains('<') && !t.IsGenericTypeDefinition) t.TypeInitializer?.Invoke(null, null);
        UnityEngine.Random.InitState(seed);
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Do(() => Host = new Host(PrefsFile));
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
        run.Cmd("click GameMaster." + start + "\nwait 1.2");
        return run;
    }

    public static GameObject Obj(string name) { return Engine.Objects.First(g => g.name == name); }
    public static bool Shown(string name) { return Obj(name).activeInHierarchy; }
}
