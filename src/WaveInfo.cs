/*
 * One enemy wave entry giving unit type, level and count; the empty constructor leaves all three
 * at their default values.
 */
using UnityEngine;
using com.talmemex.global;
using com.talmemex.type;

public class WaveInfo  {
    
    public Global.UnitTypes unitType;
    public int unitLevel;
    public int unitCount;
    public WaveInfo() { }
  
    public WaveInfo(Global.UnitTypes type, int level, int count)  {
        unitType = type;
        unitLevel = level;
        unitCount = count;
    }
}
