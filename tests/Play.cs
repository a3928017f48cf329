using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Play.RemoveSaved]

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

    /// <summary>Starts from nothing saved, with Global as a new process has it.</summary>
    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".txt"));
        File.Delete(PlayerPrefs.FilePath);
        Engine.Reset();
        // The game's tables start as a new process has them: loading appends to them. Global's
        // other fields keep what they had, so a page visit and a test's paid purchase are undone.
        Global.chapterInfoList.Clear();
        Localize.textTipList.Clear();
        Localize.textUnitCommentList.Clear();
        Global.LikeFacebookPage = false;
        IABAndroid.PayNextPurchase = false;
    }

    /// <summary>Removes the saved file when each test ends.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RemoveSavedAttribute : BeforeAfterTestAttribute
    {
        public override void After(MethodInfo test) { File.Delete(PlayerPrefs.FilePath); }
    }

    /// <summary>A saved key, "_S" in it standing for the slot's suffix.</summary>
    public static int Saved(string key, int slot = 0) { return PlayerPrefs.GetInt(key.Replace("_S", "_in_slot_0" + slot)); }

    /// <summary>The output from the last scene shown on.</summary>
    public static string Last(string output) { return output.Substring(output.LastIndexOf("Scene: ")); }

    /// <summary>Boots through InitializeScene and LoadingScene to the title screen.</summary>
    public static string Boot(string commands)
    {
        return Run("InitializeScene", "wait 5\n" + commands);
    }
}
