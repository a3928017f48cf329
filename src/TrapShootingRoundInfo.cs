/*
 * Plain settings for one trap-shooting round: targets per burst, interval, repetitions and allowed
 * target types.
 */
using UnityEngine;
using System.Collections.Generic;
using com.talmemex.global;
using com.talmemex.type;

public class TrapShootingRoundInfo {

    public int targetCountAtOnce;
    public float interval;
    public int numberOfTimes;
    public List<Global.FlyingTargetTypes> nomineeTargetTypeList = new List<Global.FlyingTargetTypes>();
}
