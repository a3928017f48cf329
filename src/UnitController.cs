/*
 * Base for units. Deploy clears isDead and registers enemy-camp units in the global enemy list,
 * which warheads scan for hits. WorkOut removes them from that list, queues the unit in the
 * nominee list and then defers to the base. Units of other camps never enter the enemy list.
 */
using UnityEngine;

public class UnitController : EntityController
{
    public Global.UnitTypes unitType;
    public Global.CampTypes campType;
    public int              level;
    public bool             isElite;
    public bool             isDead;

    public bool             useBullet;
     
    public Collider[]		colliders;
    public Material			hitMaterial;

    public Transform fleshDeployPointTransform;

    protected float remainHp;
    protected float marchSpeed;
    protected float rushSpeed;
    protected float remainBulletCount;

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        isDead = false;

        switch (campType)
        {
            case Global.CampTypes.Enemy:
                // Joining this list is what lets warhead collision checks and Burst hit the unit.
                Global.enemyUnitControllerList.Add(this);
                break;
        }
    }

    public override void WorkOut()
    {
        switch (campType)
        {
            case Global.CampTypes.Enemy:
                // Removal comes before the base WorkOut, so a retired unit drops out of warhead
                // scans.
                Global.enemyUnitControllerList.Remove(this);
                break;
        }

        Global.nomineeUnitControllerList.Add(this);

        base.WorkOut();
    }
}
