/*
 * A bombing warhead that passes through units and obstacles while falling and bursts only when its
 * y position reaches 0. Burst enables the damage collider, damages each overlapping enemy unit
 * once when the warhead is from the player's camp, and spawns ground effects at y 0 with a random
 * explosion sound. WorkOut then queues the warhead in the nominee list.
 */
using UnityEngine;

public class BombingWarheadController : WarheadController
{
    protected override void FixedUpdate()
    {
        if (!isTriggered)
        {
            MoveProcess();

            if (thisTransform.position.y <= 0)
            {
                // Set before Burst so later FixedUpdate calls neither move it nor burst it again.
                isTriggered = true;
                Burst();
            }
        }
    }

    protected override void Burst()
    {
        if (damageCollider != null)
        {
            damageCollider.enabled = true;
        }

        moveVect = Vector3.zero;

        switch (campType)
        {
            case Global.CampTypes.Player:
                foreach (UnitController ec in Global.enemyUnitControllerList)
                {
                    foreach (Collider col in ec.colliders)
                    {
                        if (damageCollider.bounds.Intersects(col.bounds))
                        {
                            ec.OnHit(Global.warheadDamages[(int)warheadType], damageType, thisTransform.position, false);
                            // Leaving after the first overlapping collider keeps a unit with
                            // several colliders from being hit twice.
                            break;
                        }
                    }
                }
                break;
        }

        Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, new Vector3(thisTransform.position.x, 0, thisTransform.position.z), Quaternion.identity);
        Global.sceneController.DeployEffect(Global.EffectTypes.RocketGroundExplosion, new Vector3(thisTransform.position.x, 0, thisTransform.position.z), thisTransform.rotation);
        // The integer Range excludes its maximum, so it yields 0 or 1, an even choice between the
        // big and the small sound.
        if (Random.Range(0, 2) > 0)
        {
            Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
        }

        WorkOut();
    }
}
