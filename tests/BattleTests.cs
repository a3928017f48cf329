/*
 * Plays BattleScene campaign stages through the Play script commands and checks setup, enemy
 * marching, aiming, firing, reloading, weapon changes, base damage, scoring and defeat. The
 * results are compared with Global values, shown labels, private scene counters and saved
 * PlayerPrefs. The helpers build on one another: Clear checks a line to a point against other
 * enemies and barrels, Target picks the enemy furthest along x that has such a line, and ShootIn
 * leads that enemy by its private move vector before firing. Each test starts from Play.Fresh and
 * a saved slot, opens it with FromStart, and ends by asserting that no engine exception occurred.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;
using static Battle;
using static Play;

/// <summary>BattleScene: a campaign stage (chapter 0, stage 1: eight ghouls in one wave; stage 2: six
/// ghouls, then three bats; stage 7: two wizards, then ghouls) played with the hero, scored, or lost.</summary>
public class BattleTests
{
    public BattleTests() { Play.Fresh(); }

    static void Fire() { Do("click OnTriggerButtonPressed"); }

    /// <summary>Whether nothing else (another enemy, a barrel) stands near the line to the point.</summary>
    static bool Clear(EnemyController target, Vector3 point)
    {
        // Other enemies' colliders and every barrel body count as blockers, with a margin of 1.2;
        // the target's own colliders are left out so its body cannot block the point on it.
        return Battle.Clear(point, Alive.Where(e => e != target).SelectMany(e => e.colliders)
            .Concat(Global.barrelControllerList.Select(b => b.bodyCollider)).Select(c => c.bounds), 1.2f);
    }

    /// <summary>The nearest enemy to the base with a clear line to the point on it.</summary>
    static EnemyController Target(Func<EnemyController, Vector3> point, EnemyController not = null, float within = 180)
    {
        // Enemies farther from the hero than the limit (180 by default) are skipped, and
        // descending x puts the one nearest the base first. The result is null when no enemy has a
        // clear line.
        return Alive.Where(e => e != not && (point(e) - Hero.position).magnitude < within).OrderByDescending(e => e.transform.position.x)
            .FirstOrDefault(e => Clear(e, point(e)));
    }

    /// <summary>Aims at where the point on the enemy will be in the time given, and fires then if
    /// the line to it is still clear.</summary>
    static bool ShootIn(float seconds, EnemyController e, Func<EnemyController, Vector3> point)
    {
        // moveVect is private on EntityController, so it is read by reflection on each aim update.
        FieldInfo move = typeof(EntityController).GetField("moveVect", BindingFlags.Instance | BindingFlags.NonPublic);
        float at = Time.time + seconds;
        // The lead is the move vector times the seconds still left, for example 3 units at speed
        // 10 with 0.3 seconds left, and it shrinks to zero at the firing time.
        AimAt(() => point(e) + (Vector3)move.GetValue(e) * (at - Time.time));
        // Math.Max keeps the wait non-negative if aiming has already used up the lead time.
        Program.Wait(Math.Max(0, at - Time.time));
        // If another enemy or a barrel has moved into the line meanwhile, nothing is fired and
        // false is returned, so callers wait and retry.
        if (!Clear(e, point(e))) return false;
        Fire();
        return true;
    }

    [Fact]
    public void ACampaignStageIsSetUpItsWavesMarchAndTheHeroShootsThem()
    {
        // The slot is saved at stage index 2, which the label shows as day 3.
        SaveSlot(0, 2);
        FromStart(0);
        string shown = Show();
        Assert.Equal(States.BoobyTrap, Scene.state);
        Assert.Contains("stageNameLabel: " + Localize.textBattleDay + " 3", shown);
        // These are the rifle's 30-round magazine with 300 in all, and a full base of 1000.
        foreach (string hud in new[] { "remainAmmoCountLabel: 030", "totalAmmoCountLabel: /300", "weaponNameLabel: Rifle",
            "remainBaseHpLabel: 1000", "maxBaseHpLabel: / 1000" })
            Assert.Contains(hud, shown);
        Assert.Equal(Scene.heroBattlePointTransforms[0].position, Hero.position);
        Assert.Equal(Quaternion.LookRotation(Scene.defaultLookAtPointTransform.position - Hero.position).eulerAngles, Hero.eulerAngles);

        Fight();
        // The first wave of stage 2 is six ghouls.
        Assert.True(Until(() => Alive.Count() == 6, 8));
        Assert.All(Alive, e => Assert.InRange(e.transform.position.z, -40, 40));
        float[] xs = Alive.Select(e => e.transform.position.x).ToArray();
        Do("wait 3");
        // Zip pairs each enemy with its x three seconds earlier, and every x has grown, so the
        // march runs toward +x.
        Assert.All(Alive.Zip(xs), p => Assert.True(p.First.transform.position.x > p.Second));

        // The coin the second wave drops is picked up when shot.
        ItemController coin = null;
        // The coin is the first item in the list once the second wave drops it.
        Assert.True(Until(() => (coin = Global.itemControllerList.Cast<ItemController>().FirstOrDefault()) != null, 10));
        Assert.Contains("dropCoinText: ", Show());
        AimAt(() => coin.GetComponent<Collider>().bounds.center);
        Fire();
        Do("wait 0.1");
        // The private coin counter rises to 1 when the coin is shot.
        Assert.Equal(1, Field<int>("gainedCoinCountInCurrentStage"));
        Assert.Contains("earnedCoinText: " + Localize.textBattleEarnedCoin, Show());

        // A fast swipe left turns the aim by two fifths of it at the fast rate.
        float yaw = Hero.eulerAngles.y;
        Do("swipe -100 0");
        // The 100-pixel swipe enters the formula as 20, and 0.8 takes the place of the 0.3 that
        // the pause test saves.
        Assert.Equal(Mathf.Repeat(yaw - 2 * 20 / Global.ppiRate * Mathf.Lerp(Global.minFastSwipeRate, Global.maxFastSwipeRate, 0.8f), 360), Hero.eulerAngles.y, 2);

        // A body shot (the second round) wounds, and is not critical.
        EnemyController wounded = null;
        // This makes up to 40 tries: a target within 110 with a clear body line is shot 0.3
        // seconds ahead; on failure the reference is cleared and a second passes.
        for (int i = 0; i < 40 && wounded == null; i++)
            if ((wounded = Target(Body, null, 110)) == null || !ShootIn(0.3f, wounded, Body)) { wounded = null; Do("wait 1"); }
        // The coin took the first round, so after this body shot the rifle shows 28.
        Assert.Equal("028", Scene.remainAmmoCountLabel.Text);
        Assert.False(wounded.isDead);
        Assert.Equal(0, Field<int>("criticalHitCountInCurrentStage"));

        // Headshots kill at once and are critical; kills a second apart make combos.
        int headShots = Global.totalHeadShotCount, kills = Global.totalKillsCount;
        // The loop runs until at least one critical hit and a combo of two, or 40 tries.
        for (int i = 0; i < 40 && (Field<int>("criticalHitCountInCurrentStage") < 1 || Field<int>("maxComboCountInCurrentStage") < 2); i++)
        {
            EnemyController e = Target(Head, null, 110);
            int critical = Field<int>("criticalHitCountInCurrentStage");
            // A rise in critical hits after a shot means that target died by a headshot.
            if (e == null || !ShootIn(1, e, Head)) Do("wait 0.5");
            else if (Field<int>("criticalHitCountInCurrentStage") > critical)
                Assert.Equal(EnemyController.States.HeadShotDie, e.state);
        }
        Assert.True(Field<int>("criticalHitCountInCurrentStage") >= 1);
        Assert.Equal(headShots + Field<int>("criticalHitCountInCurrentStage"), Global.totalHeadShotCount);
        Assert.Equal(kills + Field<int>("totalKillsCountInCurrentStage"), Global.totalKillsCount);
        // Stage 2 has nine enemies (six ghouls and three bats), so stage kills equal nine minus
        // the living.
        Assert.Equal(9 - Alive.Count(), Field<int>("totalKillsCountInCurrentStage"));
        Assert.True(Field<int>("maxComboCountInCurrentStage") >= 2);
        Assert.Matches(@"comboCountLabels\[\d\]: [2-8]", Show());

        // An enemy at the base hits it: the HP falls by its blow (a ghoul's or a bat's), and the bar with it.
        Assert.True(Until(() => Global.remainBaseHp < 1000, 60, 0.02f));
        // The first drop equals exactly one blow, a ghoul's or a bat's attack power.
        Assert.Contains(1000 - Global.remainBaseHp, new[] { Global.UnitTypes.Ghoul, Global.UnitTypes.Bat }.Select(u => Global.unitAttackPowers[(int)u]));
        float min = Scene.minBaseHpPointTransform.position.x, max = Scene.maxBaseHpPointTransform.position.x;
        // The bar's x is interpolated by the HP fraction: at 990 HP it sits at min + 0.99·(max −
        // min).
        Assert.Equal(min + (max - min) * Global.remainBaseHp / 1000, Scene.baseHpBarTransform.position.x, 3);
        Assert.Contains("remainBaseHpLabel: " + (int)Global.remainBaseHp, Show());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWizardsFireballBurstsOnTheBaseAndHurtsIt()
    {
        SaveSlot(0, 7);
        FromStart(0);
        Fight();
        FireballWarheadController ball = null;
        Assert.True(Until(() => (ball = (FireballWarheadController)UnityEngine.Object.FindObjectOfType(typeof(FireballWarheadController))) != null, 90));
        float hp;
        // HP is sampled every 0.02 seconds until the fireball deactivates, so hp holds the value
        // from just before its burst.
        do { hp = Global.remainBaseHp; Program.Wait(0.02f); } while (ball.gameObject.active);
        // Its burst takes its damage off (ghouls at the base may strike in the same frame).
        float drop = hp - Global.remainBaseHp, burst = Global.warheadDamages[(int)Global.WarheadTypes.FireballWarhead];
        Assert.True(drop >= burst);
        // Any damage beyond the burst must be whole ghoul blows.
        Assert.Equal(0, (drop - burst) % Global.unitAttackPowers[(int)Global.UnitTypes.Ghoul]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SwipesAimWithinTheCameraLimitsAndNothingAimsOrFiresBeforePlay()
    {
        SaveSlot(0, 1);
        FromStart(0);
        // Before Fight, neither a swipe nor the trigger changes the aim or the ammo.
        Quaternion before = Hero.rotation;
        Do("swipe -200 0\nclick OnTriggerButtonPressed");
        Assert.Equal(before, Hero.rotation);
        Assert.Equal(30, Global.remainWeaponAmmoCount);

        Fight();
        Vector3 start = Hero.eulerAngles;
        // 0.8 selects the slow swipe rate between its minimum and maximum.
        float ppi = Global.ppiRate, slow = Mathf.Lerp(Global.minSlowSwipeRate, Global.maxSlowSwipeRate, 0.8f);
        Do("swipe -30 0");
        Assert.Equal(Mathf.Repeat(start.y - 2 * 6 / ppi * slow, 360), Hero.eulerAngles.y, 2);
        Do("swipe 0 -30");
        // A downward swipe raises the x angle by the same amount that a left swipe lowers the yaw.
        Assert.Equal(start.x + 2 * 6 / ppi * slow, Hero.eulerAngles.x, 2);
        // Eight large swipes push past both limits, so yaw and pitch stop at the second left and
        // up limit angles from the start.
        for (int i = 0; i < 8; i++) Do("swipe -400 400");
        Assert.Equal(Mathf.Repeat(start.y - Math.Abs(Global.battleCameraLeftLimitAngles[1]), 360), Hero.eulerAngles.y, 2);
        Assert.Equal(Mathf.Repeat(start.x - Math.Abs(Global.battleCameraUpLimitAngles[1]), 360), Hero.eulerAngles.x, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ReloadWeaponChangesTheSniperScopeAndNoAmmo()
    {
        SaveSlot(0, 1, sniperAmmo: 2);
        FromStart(0);
        Fight();
        // Three shots 0.2 seconds apart leave 27 in the magazine and 297 in all.
        Do("click OnTriggerButtonPressed\nwait 0.2\nclick OnTriggerButtonPressed\nwait 0.2\nclick OnTriggerButtonPressed\nwait 0.2");
        Assert.Contains("remainAmmoCountLabel: 027", Show());
        Assert.Contains("totalAmmoCountLabel: /297", Show());
        Do("click OnReloadAmmoButtonClicked\nwait 1");
        // One second into the reload the magazine still holds 27, and by two seconds it shows 30.
        Assert.Equal(27, Global.remainWeaponAmmoCount);
        Do("wait 1");
        Assert.Contains("remainAmmoCountLabel: 030", Show());

        // Previous stops at the first weapon; next takes the sniper rifle and its scope.
        Do("click OnPrevWeaponButtonClicked");
        Assert.Equal(Global.WeaponTypes.Rifle, Global.currentWeaponType);
        Do("click OnNextWeaponButtonClicked");
        Assert.Equal(Global.WeaponTypes.SniperRifle, Global.currentWeaponType);
        Assert.True(Scene.sniperGunScopePanel.active);
        // The scope narrows the camera to the sniper field of view, and going back to the rifle
        // restores 60.
        Assert.Equal(Global.sniperGunMainCameraFieldOfView, Scene.mainCamera.fieldOfView);
        string shown = Show();
        Assert.Contains("weaponNameLabel: " + Global.weaponNames[1, 0], shown);
        Assert.Contains("remainAmmoCountLabel: 002", shown);
        Assert.DoesNotContain("noAmmoText", shown);

        // The trigger waits for the change; the last rounds leave the no-ammo text, which reload
        // shows again.
        Fire();
        // The first trigger press comes before the change completes, so both rounds remain.
        Assert.Equal(2, Global.remainWeaponAmmoCount);
        Do("wait 0.6\nclick OnTriggerButtonPressed\nwait 1.3\nclick OnTriggerButtonPressed\nwait 0.2");
        Assert.Equal(0, Global.haveWeaponAmmoCounts[1]);
        Assert.Contains("noAmmoText: " + Localize.textBattleNoAmmo, Show());
        Do("click OnReloadAmmoButtonClicked\nwait 3");
        // Reloading with no rounds left keeps the magazine at 0.
        Assert.Equal(0, Global.remainWeaponAmmoCount);

        Do("click OnPrevWeaponButtonClicked");
        Assert.Equal(Global.WeaponTypes.Rifle, Global.currentWeaponType);
        Assert.False(Scene.sniperGunScopePanel.active);
        Assert.Equal(60, Scene.mainCamera.fieldOfView);
        Assert.Contains("remainAmmoCountLabel: 030", Show());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnEmptyMagazineAsksForAReloadOrReloadsItselfWithAutoReload()
    {
        foreach (bool autoReload in new[] { false, true })
        {
            Play.Fresh();
            SaveSlot(0, 1, more: ("have_assistance_00_S", autoReload ? 1 : 0));
            FromStart(0);
            Fight();
            Do("click OnNextWeaponButtonClicked\nwait 0.6");
            // Five sniper shots 1.3 seconds apart empty its magazine of 5, leaving 35 in reserve
            // either way; after the reload time it holds 5 with auto reload and 0 with the reload
            // text without.
            for (int i = 0; i < 5; i++) Do("click OnTriggerButtonPressed\nwait 1.3");
            Do("wait " + Global.weaponReloadTimes[1, 0]);
            Assert.Equal(35, Global.haveWeaponAmmoCounts[1]);
            Assert.Equal(autoReload ? 5 : 0, Global.remainWeaponAmmoCount);
            Assert.Equal(!autoReload, Show().Contains("reloadText: " + Localize.textBattleReload));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ClearingAllWavesScoresAndSavesTheStageAndContinueOpensTheStore()
    {
        SaveSlot(0, 1);
        FromStart(0);
        Fight();
        // The loop is capped at 150 seconds of shooting the nearest clear head.
        for (float t = 0; Scene.state == States.Battle && t < 150; t += 1.5f)
        {
            EnemyController target = Target(Head);
            if (target == null) { Do("wait 1.5"); continue; }
            AimAt(() => Head(target));
            Fire();
            Do("wait 1");
        }
        Assert.True(Until(() => Scene.state == States.Score, 5));
        Do("click OnContinueButtonClicked\nwait 3");
        // Continue, pressed as Score begins, is refused.
        Assert.Contains("Not clickable: continueButton", output.ToString());

        int kills = Field<int>("totalKillsCountInCurrentStage"), critical = Field<int>("criticalHitCountInCurrentStage");
        int combo = Field<int>("maxComboCountInCurrentStage");
        Assert.Equal(8, kills);
        // The defence-line reward is the first line's if it held, otherwise the second's,
        // otherwise 0.
        int line = !Field<bool>("isFirstDefenseLineBroken") ? Global.firstDefenseLineSuccessReward
            : !Field<bool>("isSecondDefenseLineBroken") ? Global.secondDefenseLineSuccessReward : 0;
        // For example, 8 kills, 2 critical hits, a max combo of 3 and the first line held give
        // 8·kill money + 2·critical money + 3·combo money + first-line reward.
        int reward = kills * Global.unitKillRewardMoneys[0] + critical * Global.criticalHitRewardMoney
            + (combo >= 2 ? combo * Global.maxComboCountRewardMoneyPerOneCombo : 0) + line;
        // The combo score is triangular: a combo of 3 scores 3·2/2 = 3 units of the per-combo
        // score, and a combo under 2 scores nothing.
        int score = kills * Global.unitKillRewardScores[0] + critical * Global.criticalHitRewardScore
            + (combo >= 2 ? combo * (combo - 1) / 2 * Global.maxComboCountRewardScorePerOneCombo : 0);
        string shown = Show();
        Assert.Contains("scoreLabels[0]: 8", shown);
        Assert.Contains("scoreLabels[1]: " + critical, shown);
        Assert.Contains("scoreLabels[4]: $" + reward, shown);
        Assert.Contains("resultContinueText: " + Localize.textBattleContinue, shown);

        // Clearing stage index 1 saves stage index 2 as the next one.
        Assert.Equal(2, Saved("current_stage_idx_S"));
        Assert.Equal(1000 + reward, Saved("total_money_S"));
        Assert.Equal(score, Saved("total_score_S"));
        Assert.Equal(Global.totalKillsCount, PlayerPrefs.GetInt("total_kills_count"));
        Assert.Equal(Global.haveWeaponAmmoCounts[0], Saved("have_weapon_ammo_count_00_S"));
        // The rifle reserve saved after play is below its starting 300.
        Assert.True(Global.haveWeaponAmmoCounts[0] < 300);
        Assert.Equal(Global.remainBaseHp, PlayerPrefs.GetFloat("remain_base_hp_in_slot_00"));
        Assert.Equal(Field<float>("currentPlayTime"), PlayerPrefs.GetFloat("total_play_time_in_slot_00"));
        Assert.True(Field<float>("currentPlayTime") > 10);

        Do("click OnContinueButtonClicked\nwait 2");
        Assert.Contains("Scene: StoreScene", output.ToString());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABaseDestroyedEndsInGameOverWhoseRewardIsSavedAndTryAgainOpensTheStore()
    {
        // The base is saved with 5 HP, so the first blows destroy it.
        SaveSlot(0, 1, baseHp: 5);
        FromStart(0);
        Fight();
        Assert.True(Until(() => Scene.state == States.GameOver, 60));
        Do("wait 1");
        string shown = Show();
        Assert.Contains("gameOverRewardText: " + Localize.textBattleTotalReward, shown);
        Assert.Contains("gameOverRewardMoneyLabel: $" + Global.gameOverRewardMoney, shown);
        Assert.Contains("resultTryAgainText: " + Localize.textBattleTryAgain, shown);
        // Game over leaves no enemy in the list.
        Assert.Empty(Global.enemyUnitControllerList);
        // The game-over reward is added to the saved money and shown again in the store's money
        // label.
        Assert.Equal(1000 + Global.gameOverRewardMoney, Saved("total_money_S"));
        Do("click OnTryAgainButtonClicked\nwait 2\nshow");
        Assert.Contains("Scene: StoreScene", output.ToString());
        Assert.Contains("totalMoneyLabel: " + (1000 + Global.gameOverRewardMoney), output.ToString());
        Assert.Empty(Engine.Exceptions);
    }
}
