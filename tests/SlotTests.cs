/*
 * Drives the slot scene that a fresh boot and a tap on the title reach. Tests seed PlayerPrefs
 * before Slot boots, so the scene reads them as saved data on load. The first group covers the
 * player's jobs: showing slots, starting or continuing campaign and survival, deleting, the
 * achievement list, purchases, restore, the Facebook offer and leaving. The second group covers
 * the rules those jobs rest on. Per-slot keys end in "_in_slot_0" plus the slot number, written by
 * Save and read back with Play.Saved. Assertions read printed output, usually cut by Last or After
 * to the slot scene's part, and the state left in Global and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The slot scene as the start command reaches it: boot, a tap on the title, then the
/// player's commands.</summary>
public class SlotTests
{
    public SlotTests()
    {
        // Fresh deletes the prefs file, so the keys a test seeds are the only saved data its boot
        // sees.
        Play.Fresh();
    }

    /// <summary>
    /// Only valid while the slot scene is current; the cast throws on any other controller.
    /// </summary>
    static SlotSceneController S { get { return (SlotSceneController)Global.sceneController; } }

    /// <summary>Boots, taps the title once its prompt is up, and runs the commands in the slot scene.</summary>
    static string Slot(string commands) { return Play.Boot("wait 4\ntap\nwait 3\n" + commands); }

    /// <summary>
    /// Drops the boot and title output; if the slot scene was never reached, IndexOf gives -1 and
    /// Substring throws.
    /// </summary>
    static string After(string output) { return output.Substring(output.IndexOf("Scene: SlotScene")); }

    /// <summary>
    /// For example, Save(0, "total_money", 1234) writes total_money_in_slot_00 = 1234.
    /// </summary>
    static void Save(int slot, string key, int value) { PlayerPrefs.SetInt(key + "_in_slot_0" + slot, value); }


    // ---- Jobs ----

    [Fact]
    public void BothSlotsShowTheirSavedData()
    {
        // Stage index 5 prints as day "-6" and the default chapter index 0 as chapter 1, both
        // shown one-based.
        Save(0, "current_stage_idx", 5);
        // 3725 s is 1 h, 2 min and 5 s, hence "01:02:05".
        PlayerPrefs.SetFloat("total_play_time_in_slot_00", 3725f);
        PlayerPrefs.SetInt("total_gold_bar_count", 7);
        Save(1, "current_stage_idx", 0);
        Save(1, "best_kills_count", 321);
        string shown = Last(Slot("show"));
        Assert.Contains("chapterNumberLabels[0]: " + Localize.textSlotChapter + " 1", shown);
        Assert.Contains("stageNumberLabels[0]: " + Localize.textSlotDay + "-6", shown);
        Assert.Contains("timeLabels[0]: 01:02:05", shown);
        Assert.Contains("goldBarCountLabels[0]: 7", shown);
        Assert.Contains("bestKillsCountLabel: 321 Kills", shown);
        // Each slot has a stage key, so neither shows the new-game text.
        Assert.DoesNotContain("newGameTexts", shown);
    }

    [Fact]
    public void ANewCampaignGameSavesTheStartingInventoryAndOpensBattle()
    {
        // Slot 0 has no saved stage, so it offers a new game; the tap saves the starting inventory
        // and opens BattleScene within 2 s.
        string output = Slot("show\nclick OnSlotButtonClicked 0\nwait 2");
        Assert.Contains("newGameTexts[0]: " + Localize.textSlotNewGame, output);
        Assert.Contains("Scene: BattleScene", output);
        Assert.Equal(0, Saved("current_chapter_idx_S"));
        Assert.Equal(0, Saved("current_stage_idx_S"));
        // Weapons 00_00 and 01_00 are owned and 02_00 is not; the unowned weapon's equip level is
        // saved as -1.
        Assert.Equal(new[] { 1, 1, 0 }, new[] { "00_00", "01_00", "02_00" }.Select(w => Saved("have_weapon_" + w + "_S")));
        Assert.Equal(-1, Saved("equip_weapon_level_02_S"));
        Assert.Equal(Global.weaponMaxAmmoCounts[1, 0], Saved("have_weapon_ammo_count_01_S"));
        Assert.Equal(Global.supportMaxAmmoCounts[0], Saved("have_support_ammo_count_00_S"));
        Assert.Equal(Global.trapInitialCounts[1], Saved("have_trap_ammo_count_01_S"));
        Assert.Equal(Global.maxBaseHps[0], PlayerPrefs.GetFloat("remain_base_hp_in_slot_00"));
    }

    [Fact]
    public void ContinuingACampaignSlotLoadsItIntoGlobalAndOpensTheStore()
    {
        Save(0, "current_stage_idx", 5);
        Save(0, "total_money", 1234);
        Save(0, "total_spin_coin_count", 4);
        Save(0, "have_weapon_02_01", 1);
        Save(0, "have_trap_ammo_count_00", 9);
        Slot("click OnSlotButtonClicked 0");
        // One tuple compare checks that all five seeded values were loaded into Global.
        Assert.Equal((0, 5, 1234, 4, 9), (Global.currentSlotIdx, Global.currentStageIdxs[0], Global.totalMoneys[0], Global.totalSpinTokenCounts[0], Global.haveTrapAmmoCounts[0]));
        Assert.True(Global.haveWeapons[2, 1]);
        Assert.Contains("Scene: StoreScene", Play.Then("wait 2"));
    }

    [Fact]
    public void ANewSurvivalRunSavesTheSurvivalInventoryAndOpensBattle()
    {
        // Survival's slot only takes the tap once this key is 1.
        PlayerPrefs.SetInt("survival_mode_unlocked", 1);
        string output = Slot("click OnSlotButtonClicked 1\nwait 2");
        Assert.Contains("Scene: BattleScene", output);
        // Slot 1 makes Saved read keys ending in "_in_slot_01".
        Assert.Equal(Global.initialSurvivalMoney, Saved("total_money_S", 1));
        Assert.Equal(1, Saved("have_weapon_05_02_S", 1));
        Assert.Equal(0, Saved("have_support_ammo_count_00_S", 1));
        Assert.Equal(Global.trapInitialCounts[0], Saved("have_trap_ammo_count_00_S", 1));
    }

    [Fact]
    public void DeleteAsksNoClosesAndYesEmptiesTheSlot()
    {
        Save(0, "current_stage_idx", 5);
        // Money is seeded so the check after deletion can show it survives.
        Save(0, "total_money", 1234);
        string asked = Last(Slot("click OnDeleteButtonClicked 0\nshow"));
        Assert.Contains("askDeleteText: " + Localize.textSlotAskDelete, asked);
        string kept = Last(Play.Then("click OnDeleteNoButtonClicked\nshow"));
        Assert.DoesNotContain("askDeleteText", kept);
        Assert.Contains("chapterNumberLabels[0]", kept);
        string deleted = Last(Play.Then("click OnDeleteButtonClicked 0\nclick OnDeleteYesButtonClicked\nshow"));
        Assert.DoesNotContain("askDeleteText", deleted);
        Assert.Contains("newGameTexts[0]: " + Localize.textSlotNewGame, deleted);
        // Deleting removes the stage key, so the slot shows as a new game.
        Assert.False(PlayerPrefs.HasKey("current_stage_idx_in_slot_00"));
        Assert.Equal(1234, Saved("total_money_S")); // only the stage key goes
    }

    [Fact]
    public void TheAchievementListShowsProgressAndRewardsAndBackClosesIt()
    {
        // Kills of 120 show as progress against entry 10 of the to-do list. Achievement 09 is
        // marked achieved, so no progress line ends with its amount.
        PlayerPrefs.SetInt("total_kills_count", 120);
        PlayerPrefs.SetInt("is_achieved_09", 1); // TotalKills5000: achieved, so no progress
        string list = Last(Slot("click OnAchievementsButtonClicked\nshow"));
        // 23 achievements are listed, and all but one carry a gold reward.
        Assert.Equal(23, list.Split("AchievementTitleLabel: ").Length - 1);
        Assert.Equal(22, list.Split("AchievementGoldValueLabel: + ").Length - 1); // none for CompleteAllMissions
        Assert.Contains("AchievementProgressLabel: " + Localize.textSlotProgress + " : 120 / " + Global.achievementToDoAmountList[10], list);
        // Carriage returns are removed so the "\n" ending matches whatever line endings were
        // printed.
        Assert.DoesNotContain(" : 120 / " + Global.achievementToDoAmountList[9] + "\n", list.Replace("\r", ""));
        Assert.Contains("AchievementTitleLabel: " + Global.achievementTitleList[22], list);
        Assert.DoesNotContain("Achievement", Last(Play.Then("click OnAchievementBackButtonClicked\nshow")));
    }

    [Fact]
    public void AnUnpaidSurvivalPurchaseUnlocksNothingAndAPaidOneUnlocksTheSlot()
    {
        // Fresh leaves PayNextPurchase false, so the purchase goes unpaid: the lock filter is
        // lifted and survival stays locked.
        string output = Slot("click OnPurchaseSurvivalUnlockButtonClicked\nshow");
        Assert.DoesNotContain("no AndroidManager", output);
        Assert.False(S.inAppLockFilter.active);
        Assert.False(PlayerPrefs.HasKey("survival_mode_unlocked"));
        Assert.Contains("purchaseSurvivalUnlockLabel", Last(output));

        // Makes the next purchase paid, which unlocks survival and hides the purchase label.
        IABAndroid.PayNextPurchase = true;
        string shown = Last(Play.Then("click OnPurchaseSurvivalUnlockButtonClicked\nshow"));
        Assert.Equal(1, PlayerPrefs.GetInt("survival_mode_unlocked"));
        Assert.False(S.inAppLockFilter.active);
        Assert.DoesNotContain("purchaseSurvivalUnlockLabel", shown);
        Assert.Contains("Scene: BattleScene", Play.Then("click OnSlotButtonClicked 1\nwait 2"));
    }

    [Fact]
    public void RestoreAsksBillingAndItsAnswerLiftsTheLockFilter()
    {
        // After the restore request, the lock filter ends up off again.
        string output = Slot("click OnRestoreButtonClicked");
        Assert.DoesNotContain("no AndroidManager", output);
        Assert.False(S.inAppLockFilter.active);
        Assert.Contains("Scene: TitleScene", Play.Then("back\nwait 2")); // the back key works again
    }

    [Fact]
    public void TheFacebookOfferCancelsOrVisitsThePageForItsGoldAndBanner()
    {
        // is_achieved_00 is unset, so the button opens the offer instead of the page.
        string offer = Last(Slot("click OnFacebookLinkButtonClicked\nshow"));
        Assert.Contains("facebookPageLinkVisitText: " + Localize.textBattleSNSVisit, offer);
        string output = Play.Then("click OnFacebookPageLinkCancelButtonClicked\nshow");
        Assert.DoesNotContain("facebookPageLink", Last(output));
        Assert.DoesNotContain("OpenURL", output);

        output = Play.Then("click OnFacebookLinkButtonClicked\nclick OnFacebookPageLinkVisitButtonClicked\nwait 0.5\nshow");
        // Gold starts at nothing saved, so the total shown after the visit equals this reward.
        int reward = Global.achievementRewardAmountList[0];
        Assert.Contains("OpenURL: " + Global.FacebookPageLink, output);
        string shown = Last(output);
        Assert.Contains("messageLabel: [#ffae00]< " + Global.achievementTitleList[0] + " >", shown);
        Assert.Contains("goldAmountLabel: + " + reward, shown);
        Assert.Contains("totalGoldBarCountLabel: " + reward, shown);
        Assert.DoesNotContain("facebookPageLink", shown);
        Assert.Equal((1, reward), (PlayerPrefs.GetInt("is_achieved_00"), PlayerPrefs.GetInt("total_gold_bar_count")));
    }

    [Fact]
    public void BackAndToTitleOpenTitleAndResetClearsAllAndQuits()
    {
        Save(0, "current_stage_idx", 5);
        // Each Slot call reboots in the same process; the prefs file persists between them until
        // Reset empties it.
        Assert.Contains("Scene: TitleScene", Slot("back\nwait 2"));
        Assert.Contains("Scene: TitleScene", Slot("click OnToTitleButtonClicked\nwait 2"));
        string output = Slot("click OnResetButtonClicked\nwait 1");
        Assert.Contains("Application.Quit", output);
        Assert.True(Engine.QuitRequested);
        // Reset leaves the prefs file blank and requests a quit.
        Assert.Empty(File.ReadAllText(PlayerPrefs.FilePath).Trim());
    }

    // ---- Rules the jobs rest on ----

    [Fact]
    public void ALockedSurvivalSlotAndAFinishedCampaignSlotRefuseTheTap()
    {
        Save(0, "current_stage_idx", 5);
        // With chapter index 1, slot 0 prints allMissionCompletedText instead of a stage label and
        // does not open battle or the store.
        Save(0, "current_chapter_idx", 1);
        string output = After(Slot("show\nclick OnSlotButtonClicked 0\nclick OnSlotButtonClicked 1\nwait 2.5"));
        Assert.Contains("allMissionCompletedText", output);
        Assert.DoesNotContain("stageNumberLabels[0]", output);
        Assert.Contains("Not clickable: slotButtons[1]", output);
        Assert.DoesNotContain("Scene: BattleScene", output);
        Assert.DoesNotContain("Scene: StoreScene", output);
        // The refused survival tap writes no survival save.
        Assert.False(PlayerPrefs.HasKey("current_stage_idx_in_slot_01"));
    }

    [Fact]
    public void ATrapShootingStageGoesStraightToBattle()
    {
        string path = Path.Combine(Engine.ResourcesRoot, "GameInfos", "stage_order");
        // The stage index is looked up in the real stage_order data: the first trap_shooting stage
        // of chapter 0.
        var stages = JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty("chapters")[0].GetProperty("stages").EnumerateArray().ToList();
        Save(0, "current_stage_idx", stages.FindIndex(s => s.GetProperty("stage_type").GetString() == "trap_shooting"));
        string output = Slot("click OnSlotButtonClicked 0\nwait 2");
        Assert.Contains("Scene: BattleScene", output);
        // That stage skips the store that continuing a slot opens otherwise.
        Assert.DoesNotContain("Scene: StoreScene", output);
    }

    [Fact]
    public void TheBackKeyIsIgnoredWhileThePanelAsksAndAnEarnedFacebookRewardIsNotGivenTwice()
    {
        Save(0, "current_stage_idx", 5);
        PlayerPrefs.SetInt("is_achieved_00", 1);
        PlayerPrefs.SetInt("total_gold_bar_count", 5);
        // The back key is pressed while the delete panel asks and is ignored. With the achievement
        // already had, the link goes straight to the page, and the gold stays at the seeded 5.
        string output = Slot("click OnDeleteButtonClicked 0\nback\nwait 2\nclick OnFacebookLinkButtonClicked\nwait 0.5\nshow");
        Assert.DoesNotContain("Scene: TitleScene", After(output));
        Assert.Contains("OpenURL: " + Global.FacebookPageLink, output); // straight to the page, no offer
        Assert.DoesNotContain("facebookPageLinkVisitText", Last(output));
        Assert.Equal(5, PlayerPrefs.GetInt("total_gold_bar_count"));
    }
}
