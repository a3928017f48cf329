using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;

/// <summary>The bonus stages of chapter 0: trap shooting (stage 14: clay targets in three rounds)
/// and the shooting range (stage 9: target boards in three rounds).</summary>
public class BattleBonusTests
{
    public BattleBonusTests() { Play.Fresh(); }

    static StringWriter output;
    static BattleSceneController Scene { get { return (BattleSceneController)Global.sceneController; } }
    static Transform Hero { get { return Scene.heroController.transform; } }
    static readonly FieldInfo MoveVect = typeof(EntityController).GetField("moveVect", BindingFlags.Instance | BindingFlags.NonPublic);
    static int Count(string name)
    {
        return (int)typeof(BattleSceneController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene);
    }
    static int Saved(string key) { return PlayerPrefs.GetInt(key + "_in_slot_00"); }

    /// <summary>Slot 0 at the stage of chapter 0 with rifle and sniper rifle (and the grenade and
    /// rocket launchers if asked for), the tutorial played.</summary>
    static void SaveSlot(int stage, bool launchers = false)
    {
        string s = "_in_slot_00";
        PlayerPrefs.SetInt("current_chapter_idx" + s, 0);
        PlayerPrefs.SetInt("current_stage_idx" + s, stage);
        PlayerPrefs.SetInt("total_money" + s, 1000);
        for (int i = 0; i < 6; i++)
        {
            bool have = i < 2 || launchers && i >= 4;
            PlayerPrefs.SetInt("have_weapon_" + i.ToString("D2") + "_00" + s, have ? 1 : 0);
            PlayerPrefs.SetInt("equip_weapon_level_" + i.ToString("D2") + s, have ? 0 : -1);
            PlayerPrefs.SetInt("have_weapon_ammo_count_" + i.ToString("D2") + s, i == 0 ? 300 : have ? 10 : 0);
        }
        PlayerPrefs.SetFloat("remain_base_hp" + s, 1000);
        PlayerPrefs.SetInt("is_tutorial_played", 1);
    }

    /// <summary>From the start command: the title, slot 0 (and the store's Done if asked), the
    /// stage opened; gives what was printed from the slot scene on.</summary>
    static string FromStart(int stage, bool throughStore, bool launchers = false)
    {
        SaveSlot(stage, launchers);
        string printed = Play.Boot("wait 5\ntap\nwait 3\nclick OnSlotButtonClicked 0\nwait 4\n" + (throughStore ? "click OnDoneButtonClicked\nwait 4\n" : ""));
        output = (StringWriter)Engine.Output;
        return printed.Substring(printed.IndexOf("Scene: SlotScene"));
    }

    static void Do(string commands) { Program.Run(new StringReader(commands)); }
    static void Fire() { Do("click OnTriggerButtonPressed"); }
    static string Show()
    {
        int from = output.GetStringBuilder().Length;
        Program.Show();
        return output.ToString().Substring(from);
    }

    static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.02f) Program.Wait(0.02f);
        return done();
    }

    /// <summary>Swipes the aim onto the point, as BattleTests does: each swipe turns it by two of
    /// its five steps, at the fast rate for steps over the threshold.</summary>
    static void AimAt(Func<Vector3> target, float within = 0.05f)
    {
        float ppi = Global.ppiRate, threshold = Global.swipeSpeedClassifyPixelDistance * ppi;
        float fast = Mathf.Lerp(Global.minFastSwipeRate, Global.maxFastSwipeRate, Global.swipeRateSensitivity) / ppi;
        float slow = Mathf.Lerp(Global.minSlowSwipeRate, Global.maxSlowSwipeRate, Global.swipeRateSensitivity) / ppi;
        for (int k = 0; k < 12; k++)
        {
            Vector3 d = target() - Hero.position, e = Hero.eulerAngles;
            Vector2 turn = new Vector2(Mathf.DeltaAngle(e.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg),
                -Mathf.DeltaAngle(e.x, (float)(-Math.Asin(d.y / d.magnitude) * 180 / Math.PI)));
            if (turn.magnitude < within) return;
            Vector2 step = turn / (2 * fast);
            if (step.magnitude <= 1.1f * threshold)
            {
                step = turn / (2 * slow);
                if (step.magnitude > 0.95f * threshold) step = step * (0.95f * threshold / step.magnitude);
            }
            float scale = Math.Min(1, Math.Min(step.x > 0 ? 23 / step.x : 1, 80 / Math.Max(Math.Abs(step.x), Math.Abs(step.y))));
            Do("swipe " + (step.x * 5 * scale).ToString("R") + " " + (step.y * 5 * scale).ToString("R"));
        }
    }

    /// <summary>Where a clay will be frame by frame as MoveProcess moves it (gravity 50), while it
    /// stays in the air within the stage.</summary>
    static List<Vector3> Flight(EntityController e)
    {
        Vector3 p = e.transform.position, v = (Vector3)MoveVect.GetValue(e);
        List<Vector3> path = new List<Vector3>();
        while (path.Count < 100)
        {
            v.y -= 50 * Engine.StepTime;
            p += v * Engine.StepTime;
            if (p.y <= 0 || p.z > Global.stageOutForwardPositionZ || p.z < Global.stageOutBackwardPositionZ || p.x > Global.stageOutRightPositionX) break;
            path.Add(p);
        }
        return path;
    }

    /// <summary>Whether no other board stands near the line from the hero to the point.</summary>
    static bool Clear(TargetBoardController target, Vector3 point)
    {
        foreach (TargetBoardController other in Global.targetBoardControllerList.Where(o => o != target))
        {
            Bounds b = other.GetComponent<Collider>().bounds;
            b.size += Vector3.one;
            for (float t = 0; t < 0.99f; t += 0.005f)
                if (b.Contains(Vector3.Lerp(Hero.position, point, t))) return false;
        }
        return true;
    }

    /// <summary>Shoots clays in flight, each where it will be 36 frames on (or a few frames before it
    /// leaves the air), until the rounds end; the shots that hit must burst their clay there.</summary>
    static int ShootClays()
    {
        var tried = new HashSet<FlyingTargetController>();
        int bursts = 0;
        for (float t = 0; Scene.state == States.TrapShooting && t < 120; t += 0.02f)
        {
            tried.IntersectWith(Global.flyingTargetControllerList);
            FlyingTargetController clay = Global.flyingTargetControllerList.FirstOrDefault(c => !tried.Contains(c));
            if (clay == null) { Program.Wait(0.02f); continue; }
            tried.Add(clay);
            List<Vector3> path = Flight(clay);
            int frames = Math.Min(36, path.Count - 4);
            if (frames < 12) continue;
            float at = Time.time + frames * Engine.StepTime;
            Vector3 point = path[frames - 1];
            AimAt(() => point);
            if (Time.time > at - 0.01f) continue;
            Program.Wait(at - Time.time);
            int hits = Count("normalTargetHitCount") + Count("bonusTargetHitCount");
            Fire();
            Do("wait 0.04");
            if (Count("normalTargetHitCount") + Count("bonusTargetHitCount") == hits) continue;
            bursts++;
            Assert.False(clay.gameObject.active);
            GameObject burst = GameObject.Find("explosionParticle(Clone)");
            Assert.True(burst != null && (burst.transform.position - point).magnitude < 3);
            burst.name = "Burst";
        }
        return bursts;
    }

    /// <summary>Shoots the standing boards with a clear line that the filter takes, until the rounds
    /// end; a board hit falls at once and counts once for its type.</summary>
    static void ShootBoards(Func<TargetBoardController, bool> take)
    {
        string[] counts = { "normalTargetHitCount", "bonusTargetHitCount", "dangerTargetHitCount" };
        Func<TargetBoardController, Vector3> centre = o => o.GetComponent<Collider>().bounds.center;
        for (float t = 0; Scene.state == States.ShootingRange && t < 200; t += 0.1f)
        {
            TargetBoardController board = Global.targetBoardControllerList.FirstOrDefault(o => o.doMove && take(o) && Clear(o, centre(o)));
            if (board == null) { Program.Wait(0.1f); continue; }
            AimAt(() => centre(board), 0.3f);
            if (!board.gameObject.active || !Clear(board, centre(board))) continue;
            int[] before = counts.Select(Count).ToArray();
            Fire();
            Do("wait 0.1");
            int[] gained = counts.Select((c, i) => Count(c) - before[i]).ToArray();
            Assert.Equal(gained.Sum() == 1 ? 1 : 0, gained[(int)board.targetBoardType]);
            Assert.Equal(gained.Sum() == 0, board.gameObject.active);
            Do("wait 0.5");
        }
        Assert.True(Until(() => Scene.state == States.Score, 5));
        Do("wait 3");
    }

    [Fact]
    public void TrapShootingFromTheSlotBurstsTheClaysHitAndScoresTheirGoldBars()
    {
        string shown = FromStart(14, throughStore: false);
        Assert.DoesNotContain("Scene: StoreScene", shown);
        Assert.Contains("Scene: BattleScene", shown);
        Assert.True(Until(() => Scene.state == States.TrapShooting, 10));
        Assert.Equal(Scene.heroTrapShootingPointTransform.position, Hero.position);
        int goldBefore = Global.totalGoldBarCount;

        int bursts = ShootClays();
        int normal = Count("normalTargetHitCount"), bonus = Count("bonusTargetHitCount");
        Assert.Equal(bursts, normal + bonus);
        Assert.True(normal > 0 && bonus > 0, normal + " normal, " + bonus + " bonus");
        int gold = normal * Global.flyingTargetRewardGoldBarCount[0] + bonus * Global.flyingTargetRewardGoldBarCount[1];
        shown = Show();
        Assert.Contains("scoreLabels[0]: " + normal, shown);
        Assert.Contains("scoreLabels[1]: " + bonus, shown);
        Assert.Contains("scoreLabels[3]: " + gold, shown);
        Assert.Contains("resultContinueText: " + Localize.textBattleContinue, shown);
        Assert.Equal(goldBefore + gold, PlayerPrefs.GetInt("total_gold_bar_count"));
        Assert.Equal(15, Saved("current_stage_idx"));

        Do("click OnContinueButtonClicked\nwait 2");
        Assert.Contains("Scene: StoreScene", output.ToString());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheShootingRangeFromTheStoreDropsTheBoardsHitAndScoresTheirMoney()
    {
        string shown = FromStart(9, throughStore: true);
        Assert.True(shown.IndexOf("Scene: StoreScene") < shown.IndexOf("Scene: BattleScene"));
        Assert.True(Until(() => Scene.state == States.ShootingRange, 10));
        Assert.Equal(Scene.heroShootingRangePointTransform.position, Hero.position);

        // Every normal and bonus board, and one danger board.
        bool dangerShot = false;
        ShootBoards(o => o.targetBoardType != Global.TargetBoardTypes.Danger || !dangerShot && (dangerShot = true));
        int normal = Count("normalTargetHitCount"), bonus = Count("bonusTargetHitCount"), danger = Count("dangerTargetHitCount");
        Assert.True(normal > 0 && bonus > 0 && danger == 1, normal + " normal, " + bonus + " bonus, " + danger + " danger");
        int[] money = Global.targetBoardRewardMoneys;
        int reward = normal * money[0] + bonus * money[1] + danger * money[2];
        Assert.True(reward > 0);
        shown = Show();
        foreach (string label in new[] { "scoreLabels[0]: " + normal, "scoreLabels[1]: " + bonus, "scoreLabels[2]: " + danger,
            "scoreTexts[2]: Error", "scoreLabels[4]: $" + reward })
            Assert.Contains(label, shown);
        Assert.Equal(1000 + reward, Saved("total_money"));
        Assert.Equal(10, Saved("current_stage_idx"));
        Assert.Empty(Engine.Exceptions);
    }
}
