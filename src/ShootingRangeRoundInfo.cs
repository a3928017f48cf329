/*
 * Plain counts and an interval that describe one shooting-range round.
 */
using UnityEngine;
using com.talmemex.global;
using com.talmemex.type;

public class ShootingRangeRoundInfo {
    
    public int totalTargetCount;
    public int bonusTargetCount;
    public int dangerTargetCount;
    public float interval;
}
