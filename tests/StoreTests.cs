/*
 * Drives the store scene with scripted command strings and checks what it prints, shows and saves.
 * Each test seeds slot 00 in PlayerPrefs through Seed, boots with Play.Boot and runs taps, clicks,
 * waits and shows through Play.Then. It then asserts on the printed lines, on the panels of the
 * current StoreSceneController and on stored prefs. Open bundles these steps in a fixed order:
 * seed, boot, run an optional hook on loaded data, take the route from the title to the store,
 * then run the commands.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The store between campaign stages, opened as the start command does: boot, a tap on
/// the title, a saved campaign slot continued in the slot scene.</summary>
public class StoreTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Play.Fresh runs before every test.
    /// </summary>
    public StoreTests() { Play.Fresh(); }

    /// <summary>
    /// The cast throws unless the current scene controller is the store's, so use this only after
    /// Open has reached the store.
    /// </summary>
    static StoreSceneController S { get { return (StoreSceneController)Global.sceneController; } }

    /// <summary>
    /// Slot keys get the "_in_slot_00" suffix, so Set("total_money", 1234) writes
    /// "total_money_in_slot_00".
    /// </summary>
    static void Set(string key, int value) { PlayerPrefs.SetInt(key + "_in_slot_00", value); }

    /// <summary>A campaign slot at stage 2 (which goes through the store): Rifle and Sniper Rifle
    /// owned and equipped, 1 bombing, 3 mines, 1 TNT, base level 1 of 6 at 700 HP.</summary>
    static void Seed(int money, int gold, int tokens)
    {
        // Clears global keys too, such as the gold bar count and achievement flags, so no test
        // inherits them from another.
        PlayerPrefs.DeleteAll();
        Set("current_chapter_idx", 0);
        // Index 1 in chapter 0 is the second stage, the one the summary calls stage 2.
        Set("current_stage_idx", 1);
        Set("total_money", money);
        Set("total_spin_coin_count", tokens);
        // The gold bar count is global rather than per slot, so it is written without the slot
        // suffix.
        PlayerPrefs.SetInt("total_gold_bar_count", gold);
        for (int w = 0; w < 6; w++)
        {
            // The D2 format gives keys such as "have_weapon_01_00". Only weapons 0 and 1 are
            // owned.
            Set("have_weapon_" + w.ToString("D2") + "_00", w < 2 ? 1 : 0);
            // Level 0 marks an equipped weapon at its base level and -1 an unequipped one; the
            // unequip test expects exactly -1.
            Set("equip_weapon_level_" + w.ToString("D2"), w < 2 ? 0 : -1);
            // Rifle ammo is 300, Sniper Rifle ammo 40, and the rest have none.
            Set("have_weapon_ammo_count_" + w.ToString("D2"), w == 0 ? 300 : w == 1 ? 40 : 0);
        }
        Set("have_support_ammo_count_00", 1);
        Set("have_trap_ammo_count_00", 3);
        Set("have_trap_ammo_count_01", 1);
        // The base HP is stored as a float, and the store shows it as 700/1000.
        PlayerPrefs.SetFloat("remain_base_hp_in_slot_00", 700f);
    }

    /// <summary>
    /// Continue is kept separate so a test can re-enter the store from the slot scene without
    /// tapping the title again.
    /// </summary>
    const string Continue = "click OnSlotButtonClicked 0\nwait 4\n", ToStore = "tap\nwait 3\n" + Continue;

    /// <summary>Seeds the slot, boots, runs the data change given (after the data files are
    /// loaded), continues the slot into the store and runs the commands.</summary>
    static string Open(string commands, int money = 5000, int gold = 10, int tokens = 0, Action loaded = null)
    {
        Seed(money, gold, tokens);
        Play.Boot("wait 6");
        // Runs after the boot wait, once the data tables exist, so a hook can read or change
        // Global arrays before the store opens.
        loaded?.Invoke();
        return Play.Then(ToStore + commands);
    }

    /// <summary>What the last command printed from its last "Scene:" line on (the last show).</summary>

    static bool Shown(GameObject panel) { return panel.transform.localPosition.x == 0; }

    /// <summary>The texts of the shown labels of that name, in the cards' order.</summary>
    static string[] Cards(string shown, string label)
    {
        // Keeps the lines whose trimmed text starts with "label:" and takes the piece after the
        // first ": ". For example, "  ammoCountLabel: 3" gives "3". Any text after a second ": "
        // in the line is dropped.
        return shown.Split('\n').Where(l => l.Trim().StartsWith(label + ":")).Select(l => l.Split(": ")[1].Trim()).ToArray();
    }

    // ---- Jobs ----

    [Fact]
    public void OpeningLoadsTheSlotsInventoryAndWithoutTokensShowsTheStore()
    {
        // With no tokens, continuing lands on the store panel, not the gamble panel.
        string shown = Last(Open("show\nclick OnTabButtonClicked 1\nshow", money: 1234, gold: 7));
        Assert.Contains("Scene: StoreScene", shown);
        Assert.Contains("totalMoneyLabel: 1234", shown);
        Assert.Contains("totalGoldBarCountLabel: 7", shown);
        Assert.Contains("baseHpLabel: 700/1000", shown);
        Assert.Contains("itemTitleLabel: " + Global.trapNames[0], shown);
        // These are the first four stock counts on tab 1, read from the seeded support and trap
        // counts.
        Assert.Equal(new[] { "3", "1", "1", "0" }, Cards(shown, "ammoCountLabel").Take(4));
        Assert.True(Shown(S.storePanel));
        Assert.False(Shown(S.gamblePanel));
    }

    [Fact]
    public void ASpinSpendsATokenStopsOnATouchGivesItsItemAndContinueOpensTheStore()
    {
        // Money is the only item on the wheel.
        string output = Open("show", money: 100, tokens: 1, loaded: () =>
        {
            // Zeroing every count and then setting Money to 1 leaves Money as the only item the
            // wheel can land on.
            Array.Clear(Global.spinItemCounts, 0, Global.spinItemCounts.Length);
            Global.spinItemCounts[(int)Global.SpinItemTypes.Money] = 1;
        });
        Assert.True(Shown(S.gamblePanel));
        Assert.Contains("remainCoinsLabel: 0", Last(output));
        // The token is already spent when the gamble panel opens, before any tap.
        Assert.Equal(0, Saved("total_spin_coin_count_S"));

        output = Last(Play.Then("tap\nwait 1.5\nshow"));
        Assert.Contains("earnedSpinItemLabel: " + Global.spinItemNames[1] + " " + Localize.textStoreGambleEarnedComment, output);
        // Money rises from the seeded 100 by the amount listed at index 1 of spinItemAmounts.
        Assert.Equal(100 + Global.spinItemAmounts[1], Saved("total_money_S"));

        // The short wait lets the panels move before their positions are checked.
        Play.Then("click OnSpinResultContinueButton_Clicked\nwait 0.1");
        Assert.True(Shown(S.storePanel));
        Assert.False(Shown(S.gamblePanel));
    }

    [Fact]
    public void TabsShowOnePanelAtATimeAndTheOpenTabCannotBePressedAgain()
    {
        string output = Open("click OnTabButtonClicked 0\nclick OnTabButtonClicked 2\nshow");
        // Tab 0 is open on arrival, so the click on it is refused and printed as not clickable.
        Assert.Contains("Not clickable: tabButtons[0]", output);
        string shown = Last(output);
        Assert.Contains("itemTitleLabel: " + Global.maintainNames[0], shown);
        Assert.DoesNotContain("weaponNameLabel", shown);
        Assert.DoesNotContain("itemTitleLabel: " + Global.trapNames[0], shown);
        // Exactly one entry of tabPanels is active, the one for the last tab pressed.
        Assert.Equal(new[] { false, false, true, false }, S.tabPanels.Select(p => p.active));
        Play.Then("click OnTabButtonClicked 3\nclick OnTabButtonClicked 1");
        Assert.Equal(new[] { false, true, false, false }, S.tabPanels.Select(p => p.active));
    }

    [Fact]
    public void AWeaponIsBoughtStockedUnequippedEquippedAndUpgraded()
    {
        // Shotgun: 2000 money, 12 shells for 60; Shotgun II: 4000 money.
        string output = Open("click OnWeaponCategoryButtonClicked 2\nclick OnWeaponBuyButtonClicked\nclick OnAmmoBuyButtonClicked\nshow", money: 10000);
        // After the weapon and one ammo purchase, the count is 24, and money is 10000 - 2000 - 60
        // = 7940.
        Assert.Contains("weaponNameLabel: Shotgun", Last(output));
        Assert.Contains("ammoCountLabel: 24", Last(output));
        Assert.Equal(1, Saved("have_weapon_02_00_S"));
        Assert.Equal(24, Saved("have_weapon_ammo_count_02_S"));
        Assert.Equal(10000 - 2000 - 60, Saved("total_money_S"));

        Play.Then("click OnUnEquipButtonClicked");
        // Unequipping writes -1, and equipping again restores level 0.
        Assert.Equal(-1, Saved("equip_weapon_level_02_S"));
        Play.Then("click OnEquipButtonClicked\nclick OnShowUpgradePanelButtonClicked");
        Assert.Equal(0, Saved("equip_weapon_level_02_S"));
        Assert.True(Shown(S.upgradePanel));
        Assert.Equal("Shotgun II", S.upgradeNameLabel.Text);

        Play.Then("click OnUpgradePanelUpgradeButtonClicked");
        // The upgrade adds the owned flag for level 01, moves the equip level to 1, costs 4000
        // (leaving 3940) and closes the panel.
        Assert.Equal(1, Saved("have_weapon_02_01_S"));
        Assert.Equal(1, Saved("equip_weapon_level_02_S"));
        Assert.Equal(10000 - 2000 - 60 - 4000, Saved("total_money_S"));
        Assert.False(Shown(S.upgradePanel));
    }

    [Fact]
    public void SupportsAreBoughtWithGoldTrapsWithMoneyAndAssistancesWithTheirAchievement()
    {
        // The reward is read inside the hook because the achievement table exists only after the
        // data files are loaded.
        int reward = 0;
        Open("click OnTabButtonClicked 1\nclick OnBuySupportAmmoButtonClicked 0\nclick OnBuyTrapAmmoButtonClicked 1\nclick OnBuyAssistanceButtonClicked 0\nwait 0.5",
            money: 1000, gold: 40, loaded: () => reward = Global.achievementRewardAmountList[(int)Global.AchievementTypes.AutoReloadBought]);
        // The support and trap stocks each go up by one from the seeded 1, and money drops by 500.
        Assert.Equal(2, Saved("have_support_ammo_count_00_S"));
        Assert.Equal(2, Saved("have_trap_ammo_count_01_S"));
        Assert.Equal(1000 - 500, Saved("total_money_S"));
        Assert.Equal(1, Saved("have_assistance_00_S"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_achieved_" + ((int)Global.AchievementTypes.AutoReloadBought).ToString("D2")));
        // Gold goes from 40 down by 5 and 30, then up by the reward paid for the achievement.
        Assert.Equal(40 - 5 - 30 + reward, PlayerPrefs.GetInt("total_gold_bar_count"));
        Assert.Contains("goldAmountLabel: + " + reward, Last(Play.Then("show")));
    }

    [Fact]
    public void MaintenanceRepairsTheBaseAndUpgradesItsLevel()
    {
        Open("click OnTabButtonClicked 2\nclick OnBuyMaintainAmmoButtonClicked 0", money: 5000);
        // A repair raises the base from 700 to 800 and costs 200.
        Assert.Equal(800f, PlayerPrefs.GetFloat("remain_base_hp_in_slot_00"));
        // The upgrade also recovers the base to its new maximum.
        string shown = Last(Play.Then("click OnBuyMaintainAmmoButtonClicked 1\nshow"));
        // The level-1 upgrade costs 1500 and sets the base to the new maximum of 1300. That leaves
        // 5000 - 200 - 1500 = 3300 money.
        Assert.Equal(1300f, PlayerPrefs.GetFloat("remain_base_hp_in_slot_00"));
        Assert.Equal(1, Saved("base_hp_level_S"));
        Assert.Equal(5000 - 200 - 1500, Saved("total_money_S"));
        Assert.Contains("baseHpLabel: 1300/1300", shown);
        Assert.Equal("2", Cards(shown, "ammoCountLabel")[1]);
    }

    [Fact]
    public void AnInAppPackIsCreditedOnlyWhenTheBillingAnswersPaid()
    {
        Open("click OnTabButtonClicked 3\nclick OnBuyInAppItemButtonClicked 1", gold: 5);
        // Without a paid answer from the billing, the gold count stays at the seeded 5 and the
        // lock filter does not stay on.
        Assert.Equal(5, Global.totalGoldBarCount);
        Assert.False(S.inAppLockFilter.active);

        IABAndroid.PayNextPurchase = true;
        Play.Then("click OnBuyInAppItemButtonClicked 1\nclick OnBuyInAppItemButtonClicked 0");
        // After both purchases, only 20 gold has been added and money stays at 5000.
        Assert.Equal(5 + 20, PlayerPrefs.GetInt("total_gold_bar_count"));
        Assert.Equal(5000, Saved("total_money_S"));
        Assert.False(S.inAppLockFilter.active);
    }

    [Fact]
    public void DoneOpensTheBattleExitTheTitleAndBackTheSlotScene()
    {
        // Each Open seeds and boots anew, so the three exits start from the same store.
        Assert.Contains("Scene: BattleScene", Open("click OnDoneButtonClicked\nwait 1.5"));
        Assert.Contains("Scene: TitleScene", Open("click OnExitButtonClicked\nwait 1.5"));
        Assert.Contains("Scene: SlotScene", Open("back\nwait 1.5"));
    }

    // ---- Rules ----

    [Fact]
    public void TheResultIsTheItemTheStripStopsOnAndNeitherATouchOffTheStripNorBackStopsIt()
    {
        // Empty commands with one token leave the test on the spinning gamble panel.
        Open("", tokens: 1);
        float x = S.spinMover.transform.localPosition.x;
        // The tap at 400,50 misses the strip, and back is ignored. So there is no result, the
        // scene is still the store and the strip has kept moving.
        string output = Play.Then("tap 400 50\nback\nwait 1.5\nshow");
        Assert.DoesNotContain("earnedSpinItemLabel", Last(output));
        Assert.Equal("StoreScene", Engine.LoadedLevel);
        Assert.NotEqual(x, S.spinMover.transform.localPosition.x);

        output = Last(Play.Then("tap\nwait 1.5\nshow"));
        // The stopped item is the one child whose world x lies within 1 of 0. Single throws if
        // none or several qualify.
        SpinItem stopped = S.spinMover.transform.Cast<Transform>().Select(t => t.GetComponent<SpinItem>())
            .Single(i => Mathf.Abs(i.transform.position.x) < 1);
        Assert.Contains("earnedSpinItemLabel: " + Global.spinItemNames[(int)stopped.Type], output);
    }

    [Fact]
    public void TryAgainGivesTheTokenBackAndContinueSpinsAgain()
    {
        Open("tap\nwait 1.5", tokens: 1, loaded: () =>
        {
            Array.Clear(Global.spinItemCounts, 0, Global.spinItemCounts.Length);
            Global.spinItemCounts[(int)Global.SpinItemTypes.TryAgain] = 1;
        });
        // Landing on Try Again returns the spent token, so the count is back at 1.
        Assert.Equal(1, Saved("total_spin_coin_count_S"));
        Assert.Contains("remainCoinsLabel: 1", Last(Play.Then("show")));
        Play.Then("click OnSpinResultContinueButton_Clicked\nwait 0.1");
        Assert.True(Shown(S.gamblePanel));
        Assert.False(S.spinResultPanel.active);
        // Continue spends the returned token on a new spin, so the result panel hides and the
        // count drops to 0.
        Assert.Equal(0, Saved("total_spin_coin_count_S"));
    }

    [Fact]
    public void AWeaponPricedInGoldIsPaidInGoldAndNothingIsTakenWhenShort()
    {
        // Rocket Launcher: 30 gold bars.
        Open("click OnWeaponCategoryButtonClicked 5\nclick OnWeaponBuyButtonClicked", money: 50000, gold: 29);
        // With 29 bars against a price of 30, the purchase is refused and nothing is deducted.
        Assert.Equal(0, Saved("have_weapon_05_00_S"));
        Assert.Equal(29, PlayerPrefs.GetInt("total_gold_bar_count"));

        Open("click OnWeaponCategoryButtonClicked 5\nclick OnWeaponBuyButtonClicked", money: 50000, gold: 31);
        Assert.Equal(1, Saved("have_weapon_05_00_S"));
        // With 31 bars, 30 are paid and 1 is left, while the 50000 money is untouched.
        Assert.Equal(1, PlayerPrefs.GetInt("total_gold_bar_count"));
        Assert.Equal(50000, Saved("total_money_S"));
    }

    [Fact]
    public void DoneWithNoWeaponEquippedShowsTheAlertInsteadOfTheBattle()
    {
        // Both seeded weapons are unequipped before Done, so no weapon is left equipped.
        string output = Open("click OnUnEquipButtonClicked\nclick OnWeaponCategoryButtonClicked 1\nclick OnUnEquipButtonClicked\nclick OnDoneButtonClicked\nwait 2\nshow");
        Assert.DoesNotContain("Scene: BattleScene", output);
        Assert.Contains("equipAlertText: " + Localize.textStoreAtLeastOneWeaponEquipAlert, Last(output));
        // OK closes the alert, and the alert text no longer appears.
        Assert.DoesNotContain("equipAlertText", Last(Play.Then("click OnEquipAlertOKButtonClicked\nshow")));
    }

    [Fact]
    public void AFullStockCannotBeBoughtAndPurchasesShowAgainWhenTheStoreIsOpenedAnew()
    {
        // Nuke stock max is 1; the second buy is refused by its disabled button.
        string output = Open("click OnTabButtonClicked 1\nclick OnBuySupportAmmoButtonClicked 1\nclick OnBuySupportAmmoButtonClicked 1\nclick OnBuyAssistanceButtonClicked 1", gold: 100);
        // After one Nuke, the stock is at its maximum of 1, so the buy button is disabled for the
        // second click.
        Assert.Contains("Not clickable: buyButton", output);
        Assert.Equal(1, Saved("have_support_ammo_count_01_S"));
        int gold = PlayerPrefs.GetInt("total_gold_bar_count");

        // Going back to the slot scene and continuing again reloads the saved slot. The stocks and
        // gold bought before therefore show again.
        string shown = Last(Play.Then("back\nwait 3\n" + Continue + "click OnTabButtonClicked 1\nshow"));
        Assert.Equal(new[] { "3", "1", "1", "1" }, Cards(shown, "ammoCountLabel").Take(4));
        Assert.Contains("totalGoldBarCountLabel: " + gold, shown);
        Assert.Contains("priceLabel: " + Global.assistancePrices[0], shown);
        // The price of assistance 0 is still shown, but no price label shows the price of the
        // assistance just bought.
        Assert.DoesNotContain("priceLabel: " + Global.assistancePrices[1], shown);
    }

    [Fact]
    public void TheLastBaseUpgradeGivesFullUpgradeBaseAndThenShowsMax()
    {
        Seed(20000, 0, 0);
        // Seeded at level 4, one upgrade reaches level 5, and the second click is refused.
        Set("base_hp_level", 4);
        Play.Boot("wait 6");
        string output = Play.Then(ToStore + "click OnTabButtonClicked 2\nclick OnBuyMaintainAmmoButtonClicked 1\nclick OnBuyMaintainAmmoButtonClicked 1\nshow");
        Assert.Equal(5, Saved("base_hp_level_S"));
        // The single upgrade is charged at index 4 of baseHpUpgradePrices.
        Assert.Equal(20000 - Global.baseHpUpgradePrices[4], Saved("total_money_S"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_achieved_" + ((int)Global.AchievementTypes.FullUpgradeBase).ToString("D2")));
        Assert.Contains("Not clickable: buyButton", output);
        // Once the base is fully upgraded, the unit label on the second maintenance card reads the
        // Max text.
        Assert.Equal(Localize.textStoreMax, Cards(Last(output), "ammoUnitCountLabel")[1]);
    }
}
