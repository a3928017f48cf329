using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;
using static Battle;
using static Play;

/// <summary>BattleScene's modes: the pause panel and its settings, the first stage's tutorial and
/// the survival run (slot 1), each reached from the start command.</summary>
public class BattleModesTests
{
    public BattleModesTests() { Play.Fresh(); }

    static string Printed { get { return output.ToString(); } }

    /// <summary>A saved slot at the stage: rifle and sniper rifle at level 0, full base; the
    /// tutorial played.</summary>
    static void SaveSlot(int slot, int stage, int bestKills = 0)
    {
        Battle.SaveSlot(slot, stage, 1000, 40, ("best_kills_count_S", bestKills), ("survival_mode_unlocked", 1));
    }

    /// <summary>Aims at the head of the enemy nearest the base, leading it by the second the shot
    /// waits for the spread to close, and fires; false if no enemy is in range.</summary>
    static bool ShootNearest()
    {
        EnemyController e = Alive.Where(u => (Head(u) - Hero.position).magnitude < 190).OrderByDescending(u => u.transform.position.x).FirstOrDefault();
        if (e == null) return false;
        FieldInfo move = typeof(EntityController).GetField("moveVect", BindingFlags.Instance | BindingFlags.NonPublic);
        float at = Time.time + 1;
        AimAt(() => Head(e) + (Vector3)move.GetValue(e) * (at - Time.time));
        Program.Wait(Math.Max(0, at - Time.time));
        Do("click OnTriggerButtonPressed");
        return true;
    }

    /// <summary>Waits for the tutorial's step to show its text, and sees it wait for the action.</summary>
    static void Step(string text)
    {
        Assert.True(Until(() => Scene.tutorialText.Text == text, 60));
        Do("wait 1");
        Assert.Equal(text, Scene.tutorialText.Text);
    }

    [Fact]
    public void PauseStopsTimeItsTogglesAndSliderAreSavedAndUsedAndTheBackKeyTogglesIt()
    {
        SaveSlot(0, 1);
        FromStart(0);
        Fight();
        Assert.True(Until(() => Alive.Any(), 8));
        Do("click OnPauseButtonClicked");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Scene.pausePanel.active);
        Assert.Contains("pauseResumeText: " + Localize.textBattleResume, Show());
        Vector3[] at = Alive.Select(e => e.transform.position).ToArray();
        Do("wait 2");
        Assert.Equal(at, Alive.Select(e => e.transform.position));

        // Each toggle goes from On (nothing saved) to Off, and is saved.
        Do("click OnBgmButtonClicked\nclick OnFxButtonClicked\nclick OnVibrateButtonClicked");
        Assert.All(new[] { Scene.bgmButton, Scene.fxButton, Scene.vibrateButton }, t => Assert.Equal("Off", t.StateName));
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("bgm_volume"), PlayerPrefs.GetInt("fx_volume"), PlayerPrefs.GetInt("is_vibrate")));
        Assert.All(Global.soundManager.bgmAudioSources, a => Assert.Equal(0, a.volume));
        Assert.False(Global.isVibrate);

        // The slider's value is saved on resume, and a slow swipe turns the aim at its rate.
        Do("slide 0.3\nclick OnResumeButtonClicked");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Scene.pausePanel.active);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("swipe_rate_sensitivity"));
        float yaw = Hero.eulerAngles.y;
        Do("swipe -30 0");
        Assert.Equal(Mathf.Repeat(yaw - 2 * 6 / Global.ppiRate * Mathf.Lerp(Global.minSlowSwipeRate, Global.maxSlowSwipeRate, 0.3f), 360), Hero.eulerAngles.y, 2);
        Do("wait 1");
        Assert.NotEqual(at, Alive.Select(e => e.transform.position));

        // The back key opens the panel, with the saved settings, and closes it.
        Do("back");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Scene.pausePanel.active);
        Assert.Equal(("Off", "Off", "Off"), (Scene.bgmButton.StateName, Scene.fxButton.StateName, Scene.vibrateButton.StateName));
        Assert.Equal(0.3f, Scene.swipeRateSensitivitySlider.Value);
        Do("back");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Scene.pausePanel.active);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheFirstStageOfANewGameWalksThroughTheTutorialThenIsAPlainBattle()
    {
        FromStart(0);
        Assert.True(Until(() => Scene.state == States.BattleTutorial, 10));
        Assert.True(Scene.helpBattlePanels[2].active);
        Step(Localize.textTutorialAimAndShotEnemyText);
        // The reload step comes once the magazine is empty, the TNT step once every ghoul is dead.
        while (Global.remainWeaponAmmoCount > 0)
            if (!ShootNearest()) Do("click OnTriggerButtonPressed\nwait 0.3");
        Step(Localize.textTutorialReloadAndShotEnemyText);
        Do("click OnReloadAmmoButtonClicked\nwait 3");
        Assert.Equal(30, Global.remainWeaponAmmoCount);
        while (Alive.Any(e => e.unitType == Global.UnitTypes.Ghoul))
            if (!ShootNearest()) Do("wait 0.5");

        // The TNT step stops time until the TNT is set off near the Tron; the nuke step until the
        // extra Block Buster is called.
        Step(Localize.textTutorialTriggerTntText);
        Assert.Equal(0, Time.timeScale);
        Do("click OnTntButtonClicked\nwait 0.1");
        Assert.Empty(Global.tntControllerList);
        Assert.Equal(1, Time.timeScale);
        Step(Localize.textTutorialCallBlockBusterText);
        Assert.Equal(Global.supportMaxAmmoCounts[1] + 1, Global.haveSupportAmmoCounts[1]);
        Do("click OnSupportButtonClicked 1\nwait 0.1");
        Assert.Equal(Global.supportMaxAmmoCounts[1], Global.haveSupportAmmoCounts[1]);

        Step(Localize.textTutorialChangeNextWeaponText);
        Do("click OnNextWeaponButtonClicked");
        Assert.Equal(Global.WeaponTypes.SniperRifle, Global.currentWeaponType);
        Step(Localize.textTutorialChangePreviousWeaponText);
        Do("click OnPrevWeaponButtonClicked");
        Assert.Equal(Global.WeaponTypes.Rifle, Global.currentWeaponType);
        Step(Localize.textTutorialUsePauseText);
        Assert.False(PlayerPrefs.HasKey("is_tutorial_played"));
        Do("click OnPauseButtonClicked\nclick OnResumeButtonClicked\nwait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("is_tutorial_played"));
        Assert.False(Scene.helpBattlePanels[2].active);
        Assert.Equal(States.Battle, Scene.state);
        Assert.Contains("tutorialText: " + Localize.textTutorialGoodLuckText, Show());

        // Opened anew, the stage is a plain battle.
        Do("click OnPauseButtonClicked\nclick OnRestartButtonClicked\nwait 10");
        Assert.Equal(States.Battle, Scene.state);
        Assert.DoesNotContain("tutorialText", Show());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASurvivalRunCountsKillsAgainstTheBestEndsInScoreWhenTheBaseFallsAndRetries()
    {
        PlayerPrefs.SetInt("survival_mode_unlocked", 1);
        FromStart(1);
        Assert.Equal(States.BoobyTrap, Scene.state);
        Assert.Contains("bestRecordLabel: BEST RECORD : 0 Kills", Show());
        // The waves are those of stages 20 to 79 of each chapter, shuffled.
        List<WaveInfo> pool = Global.chapterInfoList.SelectMany(c => c.stageInfoList.Skip(20).Take(60)).SelectMany(st => st.waveInfoList).ToList();
        List<WaveInfo> waves = Global.currentStageInfo.waveInfoList;
        Assert.Equal(pool.Count, waves.Count);
        Assert.True(waves.All(pool.Contains) && !waves.SequenceEqual(pool));

        Fight();
        Assert.True(Until(() => ShootNearest() && Global.enemyUnitControllerList.Count(e => e.isDead) > 0, 30));
        Do("wait 0.2");
        int kills = (int)Hidden("totalKillsCountInCurrentStage").GetValue(Scene);
        string shown = Show();
        Assert.Contains("currentRecordLabel: " + kills + " Kills", shown);
        Assert.Contains("bestRecordLabel: BEST RECORD : NEW BEST !", shown);

        // The base falls: the run ends in Score, not in game over, and its kills are the best.
        Assert.True(Until(() => Scene.state != States.Battle, 150));
        Assert.Equal(States.Score, Scene.state);
        Do("wait 3");
        shown = Show();
        Assert.Contains("scoreLabels[0]: " + kills, shown);
        Assert.Contains("resultSurvivalRetryText: " + Localize.textBattleTryAgain, shown);
        Assert.Contains("resultContinueText: " + Localize.textBattleExit, shown);
        Assert.Equal(kills, PlayerPrefs.GetInt("best_kills_count_in_slot_01"));

        BattleSceneController run = Scene;
        Do("click OnSurvivalRertyButtoonClicked\nwait 4");
        Assert.NotSame(run, Scene);
        Assert.Equal(States.BoobyTrap, Scene.state);
        Assert.Contains("bestRecordLabel: BEST RECORD : " + kills + " Kills", Show());
        Assert.Equal(1000, Global.remainBaseHp);
        Assert.Empty(Engine.Exceptions);
    }

    // The rules these rest on.

    [Fact]
    public void PauseIsRefusedDuringTrapPlacementAndRestartAndExitLeaveWithTimeRunning()
    {
        SaveSlot(0, 1);
        FromStart(0);
        Do("click OnPauseButtonClicked");
        Assert.False(Scene.pausePanel.active);
        Assert.Equal(1, Time.timeScale);

        Fight();
        BattleSceneController first = Scene;
        Do("click OnPauseButtonClicked\nclick OnRestartButtonClicked\nwait 8");
        Assert.NotSame(first, Scene);
        Assert.Equal(States.BoobyTrap, Scene.state);
        Assert.Equal(1, Time.timeScale);
        Fight();
        Do("click OnPauseButtonClicked\nclick OnExitButtonClicked\nwait 3");
        Assert.Equal("SlotScene", Engine.LoadedLevel);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBackKeyDuringTrapPlacementLeavesToTheStoreOrFromSurvivalToTheSlotScene()
    {
        foreach (int slot in new[] { 0, 1 })
        {
            Play.Fresh();
            SaveSlot(slot, 1);
            FromStart(slot);
            Assert.Equal(States.BoobyTrap, Scene.state);
            Do("back");
            Assert.False(Scene.pausePanel.active);
            Do("wait 3");
            Assert.Equal(slot == 0 ? "StoreScene" : "SlotScene", Engine.LoadedLevel);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ATutorialLeftBeforeItsEndIsNotSavedSoTheStageOpensInItAgain()
    {
        FromStart(0);
        Assert.True(Until(() => Scene.state == States.BattleTutorial, 10));
        Do("click OnPauseButtonClicked\nclick OnExitButtonClicked\nwait 3");
        Assert.Equal("SlotScene", Engine.LoadedLevel);
        Assert.False(PlayerPrefs.HasKey("is_tutorial_played"));
        Do("click OnSlotButtonClicked 0\nwait 12");
        Assert.Equal(States.BattleTutorial, Scene.state);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpentSurvivalWavesAreShuffledAgainAndContinueOpensTheSlotSceneKeepingAHigherBest()
    {
        SaveSlot(1, 0, bestKills: 500);
        PlayerPrefs.SetFloat("remain_base_hp_in_slot_01", 5);
        FromStart(1);
        Assert.Contains("bestRecordLabel: BEST RECORD : 500 Kills", Show());
        Fight();
        // Play would reach the last wave only after every wave of stages 20 to 79 (many minutes of
        // game time, longer than a base holds), so the wave index is set to it; past it the list
        // starts over in a new order.
        FieldInfo wave = Hidden("currentWaveIdx");
        List<WaveInfo> before = Global.currentStageInfo.waveInfoList.ToList();
        wave.SetValue(Scene, before.Count);
        Do("wait 0.1");
        Assert.Equal(0, wave.GetValue(Scene));
        List<WaveInfo> after = Global.currentStageInfo.waveInfoList;
        Assert.False(after.SequenceEqual(before));
        Assert.Equal(before.OrderBy(w => w.GetHashCode()), after.OrderBy(w => w.GetHashCode()));
        Assert.True(Until(() => Alive.Any(), 10));

        // The first blow ends the run; fewer kills than the best leave it, and Continue leaves
        // for the slot scene (not the Facebook-page panel, which is the campaign's).
        Assert.True(Until(() => Scene.state == States.Score, 90));
        Do("wait 3\nclick OnContinueButtonClicked\nwait 3\nshow");
        Assert.Equal("SlotScene", Engine.LoadedLevel);
        Assert.Equal(500, PlayerPrefs.GetInt("best_kills_count_in_slot_01"));
        Assert.Contains("bestKillsCountLabel: 500 Kills", Printed);
        Assert.Empty(Engine.Exceptions);
    }
}
