/*
 * Drives the game in-process from InitializeScene through LoadingScene to the title screen. It
 * checks the billing flag, the toast, the scene switches, the loaded tables, the language and
 * sound settings, and the title's tap and quit panel. Each run goes through Play, which captures
 * what the game prints, and assertions read that output plus Global and Localize. Tests that
 * change process-wide state (environment variables, Engine.ResourcesRoot) restore it in finally
 * blocks, because later tests in the same process read it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test starts with no saved prefs and with
    /// empty tables that loading would otherwise append to a second time.
    /// </summary>
    public BootTests() { Play.Fresh(); }

    [Fact]
    public void BootSetsUpBillingShowsTheToastAndOpensLoading()
    {
        // A 0.1 s run is far short of the 5 s Boot waits, so it shows InitializeScene's own work
        // and its switch to LoadingScene.
        string output = Play.Run("InitializeScene", "wait 0.1");
        Assert.True(Global.InAppBillingSupported);
        Assert.Contains("Toast: " + Global.ScreenAdjustmentText, output);
        Assert.Contains("Scene: LoadingScene", output);
    }

    [Fact]
    public void LoadingFillsTheTablesAppliesTheSoundSettingsAndOpensTitle()
    {
        // Set before boot so loading reads 0 from prefs, stores it in Global.bgmVolume and applies
        // it to every bgm audio source.
        PlayerPrefs.SetInt("bgm_volume", 0);
        string output = Play.Boot("");
        Assert.Contains("Scene: TitleScene", output);
        Assert.Equal(Global.LanguageTypes.EN, Global.currentLanguageType);
        Assert.False(string.IsNullOrEmpty(Localize.textTitleTouchToStart));
        Assert.True(Global.chapterInfoList[0].stageInfoList.Count >= 80);
        Assert.False(string.IsNullOrEmpty(Global.chapterInfoList[0].title));
        Assert.Equal(0, Global.bgmVolume);
        Assert.All(Global.soundManager.bgmAudioSources, s => Assert.Equal(0f, s.volume));
    }

    [Fact]
    public void AKoreanLocaleLoadsTheKoreanTexts()
    {
        string english = null;
        Play.Boot("");
        english = Localize.textTitleTouchToStart;
        // Both are saved so the finally block can put them back. LC_ALL is cleared because under
        // POSIX locale rules it takes precedence over LANG.
        string lang = Environment.GetEnvironmentVariable("LANG"), all = Environment.GetEnvironmentVariable("LC_ALL");
        try
        {
            Environment.SetEnvironmentVariable("LC_ALL", null);
            Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
            // A second Run restarts from InitializeScene in the same process, so loading runs
            // again under the Korean locale; 10 s covers the way to the title.
            Assert.Contains("Scene: TitleScene", Play.Run("InitializeScene", "wait 10"));
            Assert.Equal(Global.LanguageTypes.KR, Global.currentLanguageType);
            Assert.NotEqual(english, Localize.textTitleTouchToStart);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", lang);
            Environment.SetEnvironmentVariable("LC_ALL", all);
        }
    }

    [Fact]
    public void ADataFileWithAMissingKeyStopsLoading()
    {
        // A uniquely named temp copy of GameInfos lets one file be damaged without touching the
        // real data.
        string root = Engine.ResourcesRoot, copy = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(copy, "GameInfos"));
        foreach (string file in Directory.GetFiles(Path.Combine(root, "GameInfos")))
            File.Copy(file, Path.Combine(copy, "GameInfos", Path.GetFileName(file)));
        string info = Path.Combine(copy, "GameInfos", "localization_info");
        // Renaming the key keeps the file's shape but leaves no "alert_ok" entry for the loader to
        // find.
        File.WriteAllText(info, File.ReadAllText(info).Replace("\"alert_ok\"", "\"alert_okay\""));
        try
        {
            // The before action runs after Program.Start and before the commands, so loading reads
            // the copy; exceptionsExpected keeps Run from failing on the exception.
            string output = Play.Run("InitializeScene", "wait 10", () => Engine.ResourcesRoot = copy, exceptionsExpected: true);
            Assert.Single(Engine.Exceptions);
            Assert.Contains("LoadingSceneController", Engine.Exceptions[0]);
            Assert.DoesNotContain("Scene: TitleScene", output);
        }
        finally { Engine.ResourcesRoot = root; }
    }

    [Fact]
    public void TitleShowsTheTitleThenTouchToStartAndATapOpensTheSlotScene()
    {
        // Half a second past boot the title is still hidden; after two more seconds it shows, and
        // the touch-to-start prompt needs two seconds beyond that.
        Play.Boot("wait 0.5");
        TitleSceneController title = (TitleSceneController)Global.sceneController;
        Assert.True(title.title.IsHidden());
        Play.Then("wait 2");
        Assert.False(title.title.IsHidden());
        Assert.DoesNotContain("touchToStartText", Play.Then("show"));
        Assert.Contains("touchToStartText: " + Localize.textTitleTouchToStart, Play.Then("wait 2\nshow"));
        // The tap's fade has disabled the start button: it starts no second one.
        Assert.Contains("Not clickable: startButton", Play.Then("tap\nclick OnStartButtonClicked"));
        Assert.Contains("Scene: SlotScene", Play.Then("wait 2"));
    }

    [Fact]
    public void TheBackKeyOpensTheQuitPanelNoClosesItAndYesQuits()
    {
        // The back key opens the quit panel and sets Time.timeScale to 0; No closes it and sets it
        // back to 1.
        string output = Play.Boot("wait 1\nback\nshow");
        Assert.Contains("askQuitText: " + Localize.textTitleAskQuit, output);
        Assert.Equal(0f, Time.timeScale);
        output = Play.Boot("wait 1\nback\nclick OnQuitNoButtonClicked\nshow");
        Assert.DoesNotContain("askQuitText", output);
        Assert.Equal(1f, Time.timeScale);
        // A tap on the open panel (its No button) does not start the game.
        output = Play.Boot("wait 5\nback\ntap\nclick OnQuitNoButtonClicked\nwait 3\nshow");
        Assert.DoesNotContain("Scene: SlotScene", output);
        // Last keeps only what followed the final scene line, so the prompt is checked on the
        // title still showing.
        Assert.Contains("touchToStartText", Play.Last(output));
        // Yes sets Engine.QuitRequested and prints the Application.Quit line.
        output = Play.Boot("wait 1\nback\nclick OnQuitYesButtonClicked\nwait 5");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("Application.Quit", output);
    }

    [Fact]
    public void TheScenesNothingLoadsRunTheirOwnCode()
    {
        // A scene can be started by name without loading; IntroScene prints its movie and reaches
        // TitleScene within 0.04 s.
        string output = Play.Run("IntroScene", "wait 0.04");
        Assert.Contains("Movie: WatchTower.mp4", output);
        Assert.Contains("Scene: TitleScene", output);
        Play.Run("ChapterScene", "wait 0.1");
        Assert.IsType<ChapterSceneController>(Global.sceneController);
        Play.Run("PerformanceTestScene", "wait 0.1");
        Assert.Equal(0.5f, ((PerformanceTestSceneController)UnityEngine.Object.FindObjectOfType(typeof(PerformanceTestSceneController))).testSlider.Value);
    }
}
