/*
 * Plain data for one stage: type, title, difficulty, defense-line step, barrel count, and lists of
 * waves and round settings. The lists start empty, so readers can iterate them without null
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;
using com.talmemex.enemy;
using com.talmemex.global;
using com.talmemex.type;

public class StageInfo  {

    public Global.StageTypes stageType;
    public string title;
    public Global.DifficultyTypes stageDifficultyType;
    public float defenseLineStep = 0f;
    public List<WaveInfo> waveInfoList = new List<WaveInfo>();
    public List<TrapShootingRoundInfo> trapShootingRoundInfoList = new List<TrapShootingRoundInfo>();
    public List<ShootingRangeRoundInfo> shootingRangeRoundInfoList = new List<ShootingRangeRoundInfo>();
    public int barrelCount;
}
