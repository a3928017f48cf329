using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game in this process from a scene, with saved data of the test's own, and
/// gives what it printed; fails on any exception the run printed.</summary>
public static class Play
{
    static StringWriter output;

    public static string Run(string scene, string commands, Action before = null, bool exceptionsExpected = false)
    {
        Engine.Output = output = new StringWriter();
        Program.Start(scene);
        before?.Invoke();
        Program.Run(new StringReader(commands));
        if (!exceptionsExpected) Assert.Empty(Engine.Exceptions);
        return output.ToString();
    }

    /// <summary>Goes on with the same run; gives all it printed so far.</summary>
    public static string Then(string commands)
    {
        Program.Run(new StringReader(commands));
        Assert.Empty(Engine.Exceptions);
        return output.ToString();
    }

    /// <summary>Starts from nothing saved.</summary>
    public static void Fresh()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
        Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", path);
        Engine.Reset();
        // The game's tables start as a new process has them: loading appends to them.
        typeof(Global).TypeInitializer.Invoke(null, null);
    }

    /// <summary>Boots through InitializeScene and LoadingScene to the title screen.</summary>
    public static string Boot(string commands)
    {
        return Run("InitializeScene", "wait 5\n" + commands);
    }
}
