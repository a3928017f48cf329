using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;

/// <summary>What the BattleScene tests share (used through <c>using static Battle;</c>): the scene
/// and its hero, the saved slot a battle starts from, the way there from the start command, waiting,
/// aiming, the line of fire and showing.</summary>
public static class Battle
{
    /// <summary>What the run has printed; set when the run boots.</summary>
    public static StringWriter output;

    public static BattleSceneController Scene { get { return (BattleSceneController)Global.sceneController; } }
    public static Transform Hero { get { return Scene.heroController.transform; } }
    public static IEnumerable<EnemyController> Alive { get { return Global.enemyUnitControllerList.Cast<EnemyController>().Where(e => !e.isDead); } }
    public static Vector3 Head(UnitController u) { return u.colliders[0].bounds.center; }
    public static Vector3 Body(UnitController u) { return u.colliders[1].bounds.center; }

    /// <summary>The scene controller's non-public field, and its value.</summary>
    public static FieldInfo Hidden(string name) { return typeof(BattleSceneController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic); }
    public static T Field<T>(string name) { return (T)Hidden(name).GetValue(Scene); }

    /// <summary>The slot saved at the stage of chapter 0 as a game leaves it: 1000 money, rifle and sniper rifle
    /// at level 0 (300 rounds for the rifle, the ammo given for the sniper rifle), the base HP given,
    /// the tutorial played; then the other keys given, "_S" in a key standing for the slot's suffix.</summary>
    public static void SaveSlot(int slot, int stage, float baseHp = 1000, int sniperAmmo = 40, params (string key, int value)[] more)
    {
        string s = "_in_slot_0" + slot;
        PlayerPrefs.SetInt("current_chapter_idx" + s, 0);
        PlayerPrefs.SetInt("current_stage_idx" + s, stage);
        PlayerPrefs.SetInt("total_money" + s, 1000);
        for (int i = 0; i < 6; i++)
        {
            PlayerPrefs.SetInt("have_weapon_" + i.ToString("D2") + "_00" + s, i < 2 ? 1 : 0);
            PlayerPrefs.SetInt("equip_weapon_level_" + i.ToString("D2") + s, i < 2 ? 0 : -1);
            PlayerPrefs.SetInt("have_weapon_ammo_count_" + i.ToString("D2") + s, i == 0 ? 300 : i == 1 ? sniperAmmo : 0);
        }
        PlayerPrefs.SetFloat("remain_base_hp" + s, baseHp);
        PlayerPrefs.SetInt("is_tutorial_played", 1);
        foreach ((string key, int value) in more) PlayerPrefs.SetInt(key.Replace("_S", s), value);
    }

    /// <summary>From the start command: booted, the title tapped, the slot clicked, and the store's
    /// Done where the slot opens the store; until the battle is past its setting up. Gives what it
    /// printed.</summary>
    public static string FromStart(int slot)
    {
        Play.Boot("wait 5\ntap\nwait 3\nclick OnSlotButtonClicked " + slot + "\nwait 4");
        output = (StringWriter)Engine.Output;
        if (Engine.LoadedLevel == "StoreScene") Do("click OnDoneButtonClicked");
        Assert.True(Until(() => Global.sceneController is BattleSceneController b && b.state != States.Initialize, 10));
        return output.ToString();
    }

    public static void Do(string commands) { Program.Run(new StringReader(commands)); }

    /// <summary>What the commands print.</summary>
    public static string Press(string commands)
    {
        int from = output.GetStringBuilder().Length;
        Do(commands);
        return output.ToString().Substring(from);
    }

    /// <summary>What showing the scene prints.</summary>
    public static string Show() { return Press("show"); }

    /// <summary>Waits, a step at a time, up to the seconds given for the predicate to hold; it is
    /// asked once a step (the last time when the seconds are up), and true is given as soon as it
    /// holds.</summary>
    public static bool Until(Func<bool> done, float seconds, float step = 0.1f)
    {
        for (float t = 0; ; t += step)
        {
            if (done()) return true;
            if (t >= seconds) return false;
            Program.Wait(step);
        }
    }

    /// <summary>The traps are done with: Ready, then Battle.</summary>
    public static void Fight()
    {
        Do("click OnTrapCompletedButtonClicked\nwait 1.5");
        Assert.Equal(States.Battle, Scene.state);
    }

    /// <summary>Whether the line from the hero to the point (short of it) keeps clear of the
    /// bounds, each widened by the margin on every side.</summary>
    public static bool Clear(Vector3 to, IEnumerable<Bounds> others, float margin)
    {
        foreach (Bounds b in others)
        {
            Bounds wide = new Bounds(b.center, b.size + Vector3.one * 2 * margin);
            for (float t = 0; t < 0.97f; t += 0.01f)
                if (wide.Intersects(new Bounds(Hero.position + (to - Hero.position) * t, Vector3.zero))) return false;
        }
        return true;
    }

    public static void AimAt(Vector3 target) { AimAt(() => target); }

    /// <summary>Swipes the aim onto the point, to within the angle, in at most the swipes given: a
    /// swipe turns it by two of its five steps (the first moves of a touch only set it down), at the
    /// fast rate for steps longer than the threshold, else at the slow one (both times the sniper
    /// rifle's rate when it is the weapon), staying in the aiming area.</summary>
    public static void AimAt(Func<Vector3> target, float within = 0.05f, int swipes = 20)
    {
        float ppi = Global.ppiRate, threshold = Global.swipeSpeedClassifyPixelDistance * ppi;
        float fast = Mathf.Lerp(Global.minFastSwipeRate, Global.maxFastSwipeRate, Global.swipeRateSensitivity) / ppi;
        float slow = Mathf.Lerp(Global.minSlowSwipeRate, Global.maxSlowSwipeRate, Global.swipeRateSensitivity) / ppi;
        if (Global.currentWeaponType == Global.WeaponTypes.SniperRifle) { fast *= Global.sniperSwipeRate; slow *= Global.sniperSwipeRate; }
        for (int k = 0; k < swipes; k++)
        {
            Vector3 d = target() - Hero.position, e = Hero.eulerAngles;
            Vector2 turn = new Vector2(Mathf.DeltaAngle(e.y, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI)),
                -Mathf.DeltaAngle(e.x, (float)(-Math.Asin(d.y / d.magnitude) * 180 / Math.PI)));
            if (turn.magnitude < within) return;
            Vector2 step = turn / (2 * fast);
            if (step.magnitude <= 1.1f * threshold)
            {
                step = turn / (2 * slow);
                if (step.magnitude > 0.95f * threshold) step = step * (0.95f * threshold / step.magnitude);
            }
            // A swipe from the centre stays left of the aiming area's edge (x 520).
            float scale = Math.Min(1, Math.Min(step.x > 0 ? 23 / step.x : 1, 80 / Math.Max(Math.Abs(step.x), Math.Abs(step.y))));
            Do("swipe " + (step.x * 5 * scale).ToString("R") + " " + (step.y * 5 * scale).ToString("R"));
        }
    }
}
