using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;
using static Battle;
using static Play;
using Boards = Global.TargetBoardTypes;
using Clays = Global.FlyingTargetTypes;
using Acts = Global.TargetBoardActionTypes;

/// <summary>The bonus stages of chapter 0: trap shooting (stage 14) and the shooting range (9).</summary>
public class BattleBonusTests
{
    public BattleBonusTests() { Play.Fresh(); }

    static object Get(object o, Type type, string field) { return type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
    /// <summary>The hits counted of the board (or clay) type.</summary>
    static int Count(int type) { return (int)Get(Scene, typeof(BattleSceneController), new[] { "normal", "bonus", "danger" }[type] + "TargetHitCount"); }
    static Vector3 MoveVect(EntityController e) { return (Vector3)Get(e, typeof(EntityController), "moveVect"); }

    /// <summary>From the start command (slot 0 saved at the stage with 10 sniper rounds) to the rounds.</summary>
    static string Rounds(int stage, params (string key, int value)[] more)
    {
        SaveSlot(0, stage, 1000, 10, more);
        string printed = FromStart(0);
        Assert.True(Until(() => Scene.state == (stage == 14 ? States.TrapShooting : States.ShootingRange), 10));
        return printed;
    }

    /// <summary>Waits as Battle.Until does, a frame (0.02 s) at a time.</summary>
    static bool Until(Func<bool> done, float seconds) { return Battle.Until(done, seconds, 0.02f); }

    /// <summary>Swipes the aim onto the point to within the angle, as BattleTests does, in at most 12 swipes.</summary>
    static void AimAt(Func<Vector3> target, float within) { Battle.AimAt(target, within, 12); }

    /// <summary>Where a clay will be frame by frame (MoveProcess, gravity 50) while in the air.</summary>
    static List<Vector3> Flight(EntityController e)
    {
        Vector3 p = e.transform.position, v = MoveVect(e);
        var path = new List<Vector3>();
        for (v.y -= 1, p += v * 0.02f; p.y > 0 && p.z < Global.stageOutForwardPositionZ && p.x < Global.stageOutRightPositionX; v.y -= 1, p += v * 0.02f)
            path.Add(p);
        return path;
    }

    [Fact]
    public void TrapShootingFromTheSlotBurstsTheClaysHitAndScoresTheirGoldBars()
    {
        // Two tokens are left from a wheel not played to its end.
        string shown = Rounds(14, ("total_spin_coin_count_S", 2));
        Assert.DoesNotContain("Scene: StoreScene", shown);
        int bursts = 0;

        // Each clay is shot where it will be 36 frames on (or a few before it lands); one hit bursts there.
        var tried = new HashSet<FlyingTargetController>();
        while (Scene.state == States.TrapShooting)
        {
            tried.IntersectWith(Global.flyingTargetControllerList);
            var clay = Global.flyingTargetControllerList.FirstOrDefault(c => !tried.Contains(c));
            if (clay == null) { Program.Wait(0.02f); continue; }
            tried.Add(clay);
            var path = Flight(clay);
            int frames = Math.Min(36, path.Count - 4);
            float at = Time.time + frames * Engine.StepTime;
            if (frames < 12) continue;
            AimAt(() => path[frames - 1], 0.05f);
            if (Time.time > at - 0.01f) continue;
            Program.Wait(at - Time.time);
            int hits = Count(0) + Count(1);
            Do("click OnTriggerButtonPressed\nwait 0.04");
            if (Count(0) + Count(1) == hits) continue;
            bursts++;
            Assert.False(clay.gameObject.active);
            GameObject burst = GameObject.Find("explosionParticle(Clone)");
            Assert.True(burst != null && (burst.transform.position - path[frames - 1]).magnitude < 3);
            burst.name = "Burst";
        }
        Do("wait 3");

        int normal = Count(0), bonus = Count(1);
        Assert.Equal(bursts, normal + bonus);
        Assert.True(normal > 0 && bonus > 0);
        int gold = normal * Global.flyingTargetRewardGoldBarCount[0] + bonus * Global.flyingTargetRewardGoldBarCount[1];
        shown = Show();
        foreach (string label in new[] { "scoreLabels[0]: " + normal, "scoreLabels[1]: " + bonus, "scoreLabels[4]: " + gold,
            "resultContinueText: " + Localize.textBattleContinue })
            Assert.Contains(label, shown);
        Assert.Equal(gold, PlayerPrefs.GetInt("total_gold_bar_count"));
        Assert.Equal(15, Saved("current_stage_idx_S"));
        Assert.Equal(2, Saved("total_spin_coin_count_S"));

        Do("click OnContinueButtonClicked\nwait 2");
        Assert.Contains("Scene: StoreScene", output.ToString());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheShootingRangeFromTheStoreRefusesLaunchersDropsTheBoardsHitAndScoresTheirMoney()
    {
        // The launchers (weapons 4 and 5) with 10 rounds each.
        string shown = Rounds(9, ("have_weapon_04_00_S", 1), ("equip_weapon_level_04_S", 0), ("have_weapon_ammo_count_04_S", 10),
            ("have_weapon_05_00_S", 1), ("equip_weapon_level_05_S", 0), ("have_weapon_ammo_count_05_S", 10));
        Assert.True(shown.IndexOf("Scene: StoreScene") < shown.IndexOf("Scene: BattleScene"));

        // 2 s in the boards may be shot; the launchers (after the sniper rifle) fire nothing indoors.
        Do("wait 2.1\nclick OnNextWeaponButtonClicked");
        string warning = "notAllowedIndoorsText: " + Localize.textBattleNotAllowedIndoors;
        Assert.DoesNotContain(warning, Show());
        foreach (Global.WeaponTypes launcher in new[] { Global.WeaponTypes.GrenadeLauncher, Global.WeaponTypes.RocketLauncher })
        {
            Do("click OnNextWeaponButtonClicked\nwait 0.6");
            Assert.Equal(launcher, Global.currentWeaponType);
            Assert.Contains(warning, Show());
            int ammo = Global.remainWeaponAmmoCount;
            Do("click OnTriggerButtonPressed\nwait 0.2");
            Assert.True(ammo > 0 && ammo == Global.remainWeaponAmmoCount);
        }
        Do("click OnPrevWeaponButtonClicked\nclick OnPrevWeaponButtonClicked\nclick OnPrevWeaponButtonClicked\nwait 0.6");
        Assert.DoesNotContain(warning, Show());

        // The rifle at each standing normal or bonus board no other hides, and one danger board (a miss
        // may hit one behind). One hit falls and counts once for its type (or is up anew next round).
        // Two hits in one frame count a board once.
        Assert.True(Until(() => Global.targetBoardControllerList.Any(o => o.doMove), 5));
        TargetBoardController twice = Global.targetBoardControllerList.First(o => o.doMove);
        int counted = Count((int)twice.targetBoardType);
        twice.OnHit(1, Global.DamageTypes.Bullet, Hero.position, false);
        twice.OnHit(1, Global.DamageTypes.Bullet, Hero.position, false);
        Assert.Equal(counted + 1, Count((int)twice.targetBoardType));
        Func<TargetBoardController, Vector3> centre = o => o.GetComponent<Collider>().bounds.center;
        Func<TargetBoardController, bool> clear = o => Clear(centre(o), Global.targetBoardControllerList.Where(x => x != o).Select(x => x.GetComponent<Collider>().bounds), 0.5f);
        while (Scene.state == States.ShootingRange)
        {
            var board = Global.targetBoardControllerList.FirstOrDefault(o => o.doMove && clear(o)
                && (o.targetBoardType != Boards.Danger || Count(2) == 0));
            if (board == null) { Program.Wait(0.1f); continue; }
            AimAt(() => centre(board), 0.3f);
            if (!board.gameObject.active || !clear(board)) continue;
            int[] before = { Count(0), Count(1), Count(2) };
            var standing = Global.targetBoardControllerList.ToList();
            Do("click OnTriggerButtonPressed\nwait 0.1");
            int[] gained = { Count(0) - before[0], Count(1) - before[1], Count(2) - before[2] };
            Assert.InRange(gained.Sum(), 0, 1);
            Assert.True(gained.Sum() == 0 || standing.Any(o => (!o.gameObject.active || !o.doMove) && gained[(int)o.targetBoardType] == 1));
            Do("wait 0.5");
        }
        Do("wait 3");

        int normal = Count(0), bonus = Count(1), danger = Count(2);
        Assert.True(normal > 0 && bonus > 0 && danger > 0);
        int[] money = Global.targetBoardRewardMoneys;
        int reward = normal * money[0] + bonus * money[1] + danger * money[2];
        shown = Show();
        foreach (string label in new[] { "scoreLabels[0]: " + normal, "scoreLabels[1]: " + bonus, "scoreLabels[2]: " + danger,
            "scoreTexts[2]: Error", "scoreLabels[4]: $" + reward })
            Assert.Contains(label, shown);
        Assert.Equal(1000 + reward, Saved("total_money_S"));
        Assert.Equal(10, Saved("current_stage_idx_S"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AClayFliesFromItsShootersHeadUnderGravityAndOneNotHitLandsUncountedAndIsReused()
    {
        // The round launches its first clays 2 s in; this one has landed by then.
        Rounds(14);
        var shooter = Scene.leftFlyingTargetShooters[0];
        Vector3 aim = new Vector3(-40, 90, 0);
        shooter.Shot(Clays.Normal, aim);
        var clay = Global.flyingTargetControllerList.Single();
        Assert.Equal(shooter.headTransform.position, clay.transform.position);
        Assert.Equal(Quaternion.Euler(aim) * Vector3.forward * Global.flyingTargetMoveForces[0], MoveVect(clay));
        var path = Flight(clay);
        foreach (Vector3 p in path)
        {
            Program.Wait(Engine.StepTime);
            Assert.True((clay.transform.position - p).magnitude < 1e-3f);
        }
        // The next frame it lands and leaves play uncounted, into the pool.
        Program.Wait(Engine.StepTime);
        Assert.DoesNotContain(clay, Global.flyingTargetControllerList);
        Assert.Contains(clay, Global.nomineeFlyingTargetControllerList);
        Assert.Equal(0, Count(0));

        // The next normal clay is that one again; a bonus clay is one of its own, launched harder.
        shooter.Shot(Clays.Normal, aim);
        Assert.Same(clay, Global.flyingTargetControllerList.Single());
        shooter.Shot(Clays.Bonus, aim);
        var bonus = Global.flyingTargetControllerList.Last();
        Assert.True(bonus != clay && bonus.flyingTargetType == Clays.Bonus);
        Assert.Equal(Global.flyingTargetMoveForces[1], MoveVect(bonus).magnitude, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BoardsRiseWaitThenMoveOneWayStayOrComeAndGoAndSinkIntoThePool()
    {
        // Beside the round's own: 20 one way in 4 s (0.5 s to settle), up 3 s, 10 and back in 3 s three times.
        Rounds(9);
        var acts = new[] { Acts.OneWay, Acts.UpAndDown, Acts.ComeAndGo };
        float[] amounts = { 20, 0, 10 }, times = { 4, 3, 3 }, ends = { 4.5f, 3, 9 }, left = new float[3];
        Vector3[] at = Scene.targetBoardLine02AppearPoints.Take(3).Select(t => t.position + new Vector3(0, 0, 2)).ToArray();
        var boards = new List<TargetBoardController>();
        for (int i = 0; i < 3; i++)
        {
            Scene.DeployTargetBoard(Boards.Normal, acts[i], amounts[i], times[i], 3, at[i], Quaternion.identity);
            boards.Add(Global.targetBoardControllerList.Last());
            Assert.Equal(at[i] - new Vector3(0, 6, 0), boards[i].transform.position);
        }
        // Risen, they stand still until the round sets them going with its own, 2 s in.
        Assert.True(Until(() => boards[0].doMove, 2));
        Assert.Equal(at, boards.Select(o => o.transform.position));

        float moved = Time.time;
        var ps = new[] { new List<Vector3>(), new List<Vector3>(), new List<Vector3>() };
        while (left.Contains(0) && Time.time < moved + 15)
        {
            Program.Wait(Engine.StepTime);
            for (int i = 0; i < 3; i++)
                if (left[i] > 0) continue;
                else if (Global.targetBoardControllerList.Contains(boards[i])) ps[i].Add(boards[i].transform.position - at[i]);
                else
                {
                    left[i] = Time.time - moved;
                    Assert.Contains(boards[i], Global.nomineeTargetBoardControllerList);
                }
        }
        // After its action each sank 6 in 1 s and left play 0.5 s on.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(ends[i] + 1.5f, left[i], 0.1f);
            Assert.Equal(-6, ps[i].Last().y, 2);
        }
        Assert.Equal(20, ps[0][210].x, 1);
        Assert.All(ps[1], p => Assert.Equal(0, p.x));
        // Come and go: out, back and out again, 3 s each.
        Assert.Equal(new[] { 0f, 10, 0, 10 }, new[] { 0, 149, 299, 449 }.Select(f => (float)Math.Round(ps[2][f].x)));
        Assert.Empty(Engine.Exceptions);
    }
}
