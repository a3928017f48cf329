/*
 * Drives BattleScene through the Play script commands (click, wait, swipe) and checks the rules
 * for booby traps, air support, night lighting and barrels against scene fields, shown labels and
 * saved PlayerPrefs. Each test saves a slot with extra keys and opens it with FromStart. It calls
 * Fight where the battle has to run, and ends by asserting that the engine logged no exception.
 * The helpers support this: All lists live objects of a type, Within tests a square blast area on
 * the ground plane, and Clear checks that the hero's line to a barrel is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;
using static Battle;
using static Play;
using Die = EnemyController.States;

/// <summary>BattleScene's support: booby traps before a day battle (chapter 0, stage 1: eight
/// ghouls), air support, the night battle (stage 4) with its star shell and goggles, and barrels.</summary>
public class BattleSupportTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from Play.Fresh; the tests
    /// that open a second game inside one method call Play.Fresh again themselves.
    /// </summary>
    public BattleSupportTests() { Play.Fresh(); }

    /// <summary>
    /// This is the shared unit material's colour, which the scene tints for day, night, star shell
    /// or night vision; the night tests compare it with the Global colour constants.
    /// </summary>
    static Color Unit { get { return Scene.unitMaterial.color; } }

    /// <summary>The active objects of the type in the scene.</summary>
    static List<T> All<T>()
    {
        // FindObjectsOfType on Engine is static and non-public, so it is reached by reflection and
        // invoked with a null target.
        MethodInfo find = typeof(Engine).GetMethod("FindObjectsOfType", BindingFlags.Static | BindingFlags.NonPublic);
        // The result is cast to Component and then to T, so T must be a component type; the list
        // is a snapshot taken at the call.
        return ((IEnumerable<Component>)find.Invoke(null, new object[] { typeof(T) })).Cast<T>().ToList();
    }

    /// <summary>Whether the enemy stands within the blast box (side given) around the point.</summary>
    static bool Within(EnemyController e, Vector3 at, float side)
    {
        // Only x and z are compared, so height is ignored and the area is a square of the given
        // side centred on the point; with side 24 an enemy counts when both offsets are under 12.
        return Mathf.Abs(e.transform.position.x - at.x) < side / 2 && Mathf.Abs(e.transform.position.z - at.z) < side / 2;
    }

    /// <summary>Whether no enemy stands near the line from the hero to the barrel.</summary>
    static bool Clear(BarrelController barrel)
    {
        // Every collider of every living enemy becomes a bounds box, tested with a margin of 1
        // against the line to the barrel body's centre, the point the barrel test aims at.
        return Battle.Clear(barrel.bodyCollider.bounds.center, Alive.SelectMany(e => e.colliders).Select(c => c.bounds), 1);
    }

    [Fact]
    public void BoobyTrapsArePlacedBeforeADayBattleAndInItTheMinesAndTheTntKill()
    {
        // The slot holds five mines (type 0) and two TNT (type 1).
        SaveSlot(0, 1, 1000, 40, ("have_trap_ammo_count_00_S", 5), ("have_trap_ammo_count_01_S", 2));
        FromStart(0);
        // Selecting TNT and pressing cell 13 places one and leaves 1 of 2; pressing the same cell
        // again takes it back, so the count returns to 2.
        Do("click OnTrapSelectButtonClicked 1\nclick OnTrapInstallButtonClicked 13");
        string shown = Show();
        Assert.Contains("selectedTrapNameLabel: " + Localize.textBattleTnt, shown);
        Assert.Contains("remainTrapCountLabels[1]: 1", shown);
        Do("click OnTrapInstallButtonClicked 13");
        Assert.Contains("remainTrapCountLabels[1]: 2", Show());
        // TNT in row 3, columns 1 and 2; mines across row 2.
        Do("click OnTrapInstallButtonClicked 13\nclick OnTrapInstallButtonClicked 14\nclick OnTrapSelectButtonClicked 0");
        // Cells run four to a row, so 8 to 11 are row 2 and 13 and 14 are row 3, columns 1 and 2;
        // four mines leave 1 of 5 and the two TNT leave 0.
        for (int cell = 8; cell < 12; cell++) Do("click OnTrapInstallButtonClicked " + cell);
        shown = Show();
        Assert.Contains("selectedTrapNameLabel: " + Localize.textBattleMine, shown);
        Assert.Contains("remainTrapCountLabels[0]: 1", shown);
        Assert.Contains("remainTrapCountLabels[1]: 0", shown);

        // Enemy button 0 opens the info panel with the first unit comment, and its exit button
        // closes the panel again.
        Do("click OnEnemyButtonClicked 0");
        Assert.True(Scene.enemyInfoPanel.active);
        Assert.Contains("enemyCommentLabel: " + Localize.textUnitCommentList[0], Show());
        Do("click OnEnemyInfoExitButtonClicked");
        Assert.False(Scene.enemyInfoPanel.active);

        // Done: a cell (row, column) lies at x = 20 row - 40, z = 20 column - 30.
        Fight();
        // Ordered by z, row 2 gives x = 20·2 − 40 = 0, and columns 0 to 3 give z = −30, −10, 10
        // and 30.
        Assert.Equal("(0.0, 0.0, -30.0) (0.0, 0.0, -10.0) (0.0, 0.0, 10.0) (0.0, 0.0, 30.0)",
            string.Join(" ", All<MineFieldController>().Select(m => m.transform.position).OrderBy(p => p.z)));
        // Row 3 gives x = 20, and columns 1 and 2 give z = −10 and 10, compared in the list's own
        // order.
        Assert.Equal("(20.0, 0.0, -10.0) (20.0, 0.0, 10.0)", string.Join(" ", Global.tntControllerList.Select(t => t.transform.position)));

        Assert.True(Until(() => Global.totalTrapKillsCounts[0] > 0, 40));
        Assert.Contains("landMineDetectedText: " + Localize.textBattleLandMineDetected, Show());
        // The per-type kill counter and its saved slot key must agree once a mine has killed.
        Assert.Equal(Global.totalTrapKillsCounts[0], Saved("total_trap_00_kills_count"));

        // An enemy counts as caught when it stands in the 24-unit square around any TNT still set.
        Func<EnemyController, bool> nearTnt = e => Global.tntControllerList.Any(t => Within(e, t.transform.position, 24));
        Assert.True(Until(() => Alive.Any(nearTnt), 40));
        EnemyController[] caught = Alive.Where(nearTnt).ToArray();
        // Setting off the TNT empties the TNT list, kills every caught enemy by burst and saves
        // achievement 04; a second press finds none left and shows the no-TNT text.
        Do("click OnTntButtonClicked\nwait 0.2");
        Assert.Empty(Global.tntControllerList);
        Assert.All(caught, e => Assert.Equal(Die.BurstDie, e.state));
        Assert.Equal(1, Saved("is_achieved_04"));
        Do("click OnTntButtonClicked");
        Assert.Contains("noTntText: " + Localize.textBattleNoTnt, Show());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AirSupportBombsAndANukeKillTheEnemiesAndItsCallsAreCountedAndSaved()
    {
        // The slot holds two bombing calls and one nuke, and the call totals start at 19 and 9, so
        // each call here brings its total to 20 or 10 and sets achievement 18 or 19.
        SaveSlot(0, 1, 1000, 40, ("have_support_ammo_count_00_S", 2), ("have_support_ammo_count_01_S", 1),
            ("total_support_00_call_count", 19), ("total_support_01_call_count", 9));
        FromStart(0);
        Fight();
        // The test waits until all eight ghouls are alive and past x = −75 before either support
        // is called, and snapshots them.
        Assert.True(Until(() => Alive.Count() == 8 && Alive.All(e => e.transform.position.x > -75), 40));
        EnemyController[] enemies = Alive.ToArray();

        Do("click OnSupportButtonClicked 0\nwait 0.1");
        Assert.Contains("supportCountLabels[0]: 1", Show());
        Assert.Equal(20, Saved("total_support_00_call_count"));
        Assert.Equal(1, Saved("is_achieved_18"));
        Assert.True(Scene.supportCoolTimeGauges[0].gameObject.active);
        // The cool-down gauge opens at frame 7; the cool-down test finds it at frame 4 seven
        // seconds later.
        Assert.Equal(7, Scene.supportCoolTimeGauges[0].CurFrame);
        // The executer waits a second, then drops its bombs, which fall for five seconds.
        Assert.True(Until(() => All<BombingWarheadController>().Count > 0, 1.5f));
        Assert.True(Until(() => enemies.Any(e => e.isDead), 8));
        Assert.All(enemies.Where(e => e.isDead), e => Assert.Equal(Die.BurstDie, e.state));

        Do("click OnSupportButtonClicked 1\nwait 0.1");
        Assert.Contains("supportCountLabels[1]: 0", Show());
        Assert.Equal(10, Saved("total_support_01_call_count"));
        Assert.Equal(1, Saved("is_achieved_19"));
        Assert.True(Until(() => Scene.nukeFlash.active, 8));
        // Within 1.5 seconds of the flash no enemy is left alive, and at least one in the snapshot
        // died by NukeDie.
        Assert.True(Until(() => !Alive.Any(), 1.5f));
        Assert.Contains(enemies, e => e.state == Die.NukeDie);
        Assert.True(Until(() => !Scene.nukeFlash.active, 5));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANightBattleIsDarkTheStarShellLightsItAndTheGogglesShowTheirFramesAndColours()
    {
        // Stage 4 is the night battle: it opens in Ready rather than BoobyTrap, with night
        // colours, the star shell button in place of TNT, and no goggles without the assistance
        // item.
        SaveSlot(0, 4);
        FromStart(0);
        Assert.Equal(States.Ready, Scene.state);
        Assert.Equal((Color)Global.unitNightColor, Unit);
        Assert.Equal((Color)Global.backgroundNightColor, Scene.battleStageBackgroundMaterials[0].color);
        Assert.False(Scene.gogglePanel.active);
        Assert.True(Scene.starShellButton.gameObject.active);
        Assert.False(Scene.tntButton.gameObject.active);
        Assert.True(Until(() => Scene.state == States.Battle, 6));

        // A second press during the cool-down is reported as not clickable, so exactly one
        // executer exists.
        Assert.Contains("Not clickable: starShellButton", Play.Then("click OnStarShellButtonClicked\nclick OnStarShellButtonClicked"));
        Assert.Single(All<StarShellExecuterController>());
        Assert.Equal(7, Scene.starShellCoolTimeGauge.CurFrame);
        // After the executer's wait and its three seconds, the flare fades in over a second and
        // lights the field.
        Assert.True(Until(() => Global.isStarShellExist, 4.5f));
        // The unit colour must reach the star shell colour within 1.2 seconds of the flare
        // appearing, and the second background material takes the same colour.
        Assert.True(Until(() => Unit.Equals((Color)Global.nightStarShellColor), 1.2f));
        Assert.Equal((Color)Global.nightStarShellColor, Scene.battleStageBackgroundMaterials[1].color);
        // It comes down, and the light fades back to the night.
        Assert.True(Until(() => !Global.isStarShellExist, 12));
        Assert.Equal((Color)Global.unitNightColor, Unit);
        Assert.All(Alive, e => Assert.Equal((Color)Global.unitNightColor, e.bodyRenderer.sharedMaterial.color));
        // Once the flare is down the gauge hides, and the button can be pressed again.
        Assert.True(Until(() => !Scene.starShellCoolTimeGauge.gameObject.active, 1));
        Assert.DoesNotContain("Not clickable", Press("click OnStarShellButtonClicked"));

        // In the second half, assistance item 01 shows the goggle panel and both frames and gives
        // units the night-vision colour, which a lit flare does not replace.
        Play.Fresh();
        SaveSlot(0, 4, 1000, 40, ("have_assistance_01_S", 1));
        FromStart(0);
        Assert.True(Scene.gogglePanel.active);
        Assert.False(Scene.leftGoggleFrame.IsHidden());
        Assert.False(Scene.rightGoggleFrame.IsHidden());
        Assert.Equal((Color)Global.nightVisionColor, Unit);
        Assert.True(Until(() => Scene.state == States.Battle, 6));
        Do("click OnStarShellButtonClicked");
        Assert.True(Until(() => Global.isStarShellExist, 4.5f));
        Do("wait 2");
        Assert.Equal((Color)Global.nightVisionColor, Unit);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AShotBarrelExplodesAndKillsTheEnemiesNearIt()
    {
        SaveSlot(0, 1);
        FromStart(0);
        Fight();
        // Stage 1 places exactly one barrel.
        BarrelController barrel = Assert.Single(Global.barrelControllerList);
        // The ghouls march past the barrel where the stage put it.
        Vector3 at = barrel.transform.position;
        // The test waits until an enemy is inside the 16-unit square round the barrel and no enemy
        // blocks the line, so the shot reaches the barrel.
        Assert.True(Until(() => Alive.Any(e => Within(e, at, 16)) && Clear(barrel), 60));
        AimAt(barrel.bodyCollider.bounds.center);
        Assert.True(Clear(barrel));
        // Near means within 20 and far means outside 22, so enemies in the band between are
        // checked neither way; at least one near enemy is required.
        EnemyController[] near = Alive.Where(e => Within(e, at, 20)).ToArray(), far = Alive.Where(e => !Within(e, at, 22)).ToArray();
        Assert.NotEmpty(near);
        // The shot sets the barrel off at once: its damage collider turns on, every near enemy
        // dies by burst and every far one lives.
        Do("click OnTriggerButtonPressed");
        Assert.True(barrel.damageCollider.enabled);
        Assert.All(near, e => Assert.Equal(Die.BurstDie, e.state));
        Assert.All(far, e => Assert.False(e.isDead));
        // It flies up and is gone when it lands.
        Do("wait 0.5");
        Assert.True(barrel.transform.position.y > 10);
        Assert.True(Until(() => !Global.barrelControllerList.Contains(barrel), 5));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TrapPlacementRefusesPastTheAmmoOrTheLimitRefundsByTheCellsTypeAndEndsWithDone()
    {
        // With six mines, the sixth press raises the no-more-install alert and leaves 1 mine, so
        // placement stops after five.
        SaveSlot(0, 1, 1000, 40, ("have_trap_ammo_count_00_S", 6));
        FromStart(0);
        for (int cell = 0; cell < 6; cell++) Do("click OnTrapInstallButtonClicked " + cell);
        Assert.True(Scene.alertPanel.active);
        Assert.Contains("alertText: " + Localize.textBattleTrapNoMoreInstall, Show());
        Assert.Equal(1, Global.haveTrapAmmoCounts[0]);
        Do("click OnAlertOKButtonClicked");
        Assert.False(Scene.alertPanel.active);

        // No TNT is saved, so selecting it and pressing an empty cell raises the no-ammo alert.
        Do("click OnTrapSelectButtonClicked 1\nclick OnTrapInstallButtonClicked 6");
        Assert.Contains("alertText: " + Localize.textBattleTrapNoAmmo, Show());
        Do("click OnAlertOKButtonClicked");
        // A mine's cell, pressed with TNT selected, gives the mine back.
        Do("click OnTrapInstallButtonClicked 0");
        // Pressing cell 0, which holds a mine, with TNT selected gives the mine back (1 + 1 = 2)
        // and takes no TNT.
        Assert.Equal(2, Global.haveTrapAmmoCounts[0]);
        Assert.Equal(0, Global.haveTrapAmmoCounts[1]);
        Assert.Contains("remainTrapCountLabels[0]: 2", Show());
        // The wizard, not met yet, has no button to press.
        Assert.Contains("Not clickable: enemyButtons[4]", Play.Then("click OnEnemyButtonClicked 4"));

        Fight();
        // Four mines stay set (five placed, one given back) and the count stays 2, so the press on
        // cell 20 placed nothing.
        Do("click OnTrapInstallButtonClicked 20\nclick OnTrapCompletedButtonClicked");
        Assert.Equal(4, All<MineFieldController>().Count);
        Assert.Empty(Global.tntControllerList);
        Assert.Equal(2, Global.haveTrapAmmoCounts[0]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASupportCallNeedsTheBattleAmmoAndTheEndOfItsCoolDown()
    {
        // The slot holds one bombing call and no nuke.
        SaveSlot(0, 1, 1000, 40, ("have_support_ammo_count_00_S", 1));
        FromStart(0);
        // Before Fight the call is refused and the count stays at 1.
        Do("click OnSupportButtonClicked 0");
        Assert.Equal(1, Global.haveSupportAmmoCounts[0]);
        Fight();
        // With no nuke ammo, pressing its button creates no executer and counts no call.
        Do("click OnSupportButtonClicked 1");
        Assert.Empty(All<ExecuterController>());
        Assert.Equal(0, Saved("total_support_01_call_count"));

        Do("click OnSupportButtonClicked 0");
        // A press seven seconds into the cool-down is refused, with the gauge at frame 4; after
        // 8.1 seconds more the gauge hides and the call goes through.
        Assert.Contains("Not clickable: supportButtons[0]", Play.Then("wait 7\nclick OnSupportButtonClicked 0"));
        Assert.Equal(4, Scene.supportCoolTimeGauges[0].CurFrame);
        Do("wait 8.1");
        Assert.False(Scene.supportCoolTimeGauges[0].gameObject.active);
        Do("click OnSupportButtonClicked 0");
        Assert.Single(All<ExecuterController>());
        Assert.Equal(1, Saved("total_support_00_call_count"));
        // A call total of 1 leaves achievement 18 unset, unlike the air-support test, where the
        // total reaches 20.
        Assert.Equal(0, Saved("is_achieved_18"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AtNightTheSniperScopeSeesInNightVisionAndLeavingItGivesBackTheNightOrTheFlare()
    {
        SaveSlot(0, 4);
        FromStart(0);
        Assert.True(Until(() => Scene.state == States.Battle, 6));
        // At night the sniper rifle's scope sets the night-vision colour, and going back to the
        // rifle restores the night colour.
        Do("click OnNextWeaponButtonClicked\nwait 0.1");
        Assert.Equal((Color)Global.nightVisionColor, Unit);
        Do("click OnPrevWeaponButtonClicked\nwait 0.1");
        Assert.Equal((Color)Global.unitNightColor, Unit);

        Do("click OnStarShellButtonClicked");
        Assert.True(Until(() => Unit.Equals((Color)Global.nightStarShellColor), 6));
        // With the flare lit, leaving the scope returns the flare colour instead of the night
        // colour.
        Do("click OnNextWeaponButtonClicked\nwait 0.5");
        Assert.Equal((Color)Global.nightVisionColor, Unit);
        Do("click OnPrevWeaponButtonClicked\nwait 0.1");
        Assert.Equal((Color)Global.nightStarShellColor, Unit);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARocketBurstingNearABarrelSetsItOff()
    {
        // The slot owns weapon 05 at level 0 with five rounds; two presses of Next reach it from
        // the rifle.
        SaveSlot(0, 1, 1000, 40, ("have_weapon_05_00_S", 1), ("equip_weapon_level_05_S", 0), ("have_weapon_ammo_count_05_S", 5));
        FromStart(0);
        Fight();
        BarrelController barrel = Global.barrelControllerList[0];
        Do("click OnNextWeaponButtonClicked\nclick OnNextWeaponButtonClicked\nwait 1");
        Assert.Equal(Global.WeaponTypes.RocketLauncher, Global.currentWeaponType);
        // The floor five units before it, on the hero's side, well within the rocket's blast.
        AimAt(barrel.transform.position + new Vector3(5, 0, 0));
        Do("click OnTriggerButtonPressed");
        // The rocket's burst on the floor near the barrel sets the barrel off within two seconds,
        // without a direct hit.
        Assert.True(Until(() => barrel.damageCollider.enabled, 2));
        // Another blast in its flight sets it off no more.
        Func<int> blasts = () => All<EffectController>().Count(e => e.effectType == Global.EffectTypes.BarrelExplosion);
        int blasted = blasts();
        // A direct burst hit while the barrel flies adds no further barrel explosion effect.
        barrel.OnHit(1, Global.DamageTypes.Burst, barrel.transform.position, false);
        Assert.Equal(blasted, blasts());
        Do("wait 0.5");
        Assert.True(barrel.transform.position.y > 10);
        Assert.Empty(Engine.Exceptions);
    }
}
