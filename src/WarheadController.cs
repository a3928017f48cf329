/*
 * Base for warheads. Deploy resets the hit flags, disables the damage collider, attaches an
 * optional trail emitter and sets a forward velocity from a per-type table. Each FixedUpdate moves
 * the warhead and tests unit or barrel overlap first, then background overlap or y at or below 0;
 * the first contact sets isTriggered and calls Burst. Burst enables the damage collider and
 * applies damage by camp. It plays effects chosen by type and by the isUnitHit and isFloorHit
 * flags, then WorkOut detaches the trail and queues the warhead in the nominee list.
 */
using UnityEngine;

public class WarheadController : EntityController
{
    public Global.WarheadTypes      warheadType;
    public Global.CampTypes         campType;
    public Global.DamageTypes       damageType;

    /// <summary>
    /// bodyCollider is tested for contacts during flight; damageCollider is the blast area, tested
    /// once in Burst.
    /// </summary>
    public Collider                 bodyCollider;
    public Collider                 damageCollider;

    public float                    moveForce;

    public GameObject               trailParticlePrefab;
    public Transform                trailParticlePointTransform;
    public BillboardEffect          trailBillboardEffect;

    /// <summary>
    /// isTriggered stops movement and contact tests after the first contact, so Burst runs once per
    /// deployment; isUnitHit and isFloorHit only choose the explosion effects.
    /// </summary>
    protected bool                  isTriggered;
    protected bool                  isUnitHit;
    protected bool                  isFloorHit;
    /// <summary>
    /// Created anew on each Deploy when a trail prefab is set.
    /// </summary>
    protected ParticleEmitter       trailParticleEmitter;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected virtual void FixedUpdate()
    {
        if (!isTriggered)
        {
            MoveProcess();

            // Units are checked first, so a warhead touching both a unit and the floor counts as a
            // unit hit.
            if (CheckCollideWithUnit())
            {
                isTriggered = true;
                Burst();
            }
            else if (CheckCollideWithBackgrounds())
            {
                isTriggered = true;
                Burst();
            }
        }
    }

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        if (damageCollider != null)
        {
            // Kept disabled in flight; Burst enables it again before reading its bounds.
            damageCollider.enabled = false;
        }

        if (trailParticlePrefab != null)
        {
            // The emitter is parented to the warhead so it follows the flight path; WorkOut
            // unparents it so it stays behind.
            trailParticleEmitter = ((GameObject)Instantiate(trailParticlePrefab, trailParticlePointTransform.position, trailParticlePointTransform.rotation)).GetComponent<ParticleEmitter>();
            trailParticleEmitter.transform.parent = thisTransform;
        }

        if (trailBillboardEffect != null)
        {
            trailBillboardEffect.StartAnim();
        }

        // Reset on every Deploy so a warhead deployed again starts without earlier hit flags.
        isTriggered = false;
        isUnitHit = false;
        isFloorHit = false;
        // Speed comes from the per-type table, not from the moveForce field. Example: forward (0,
        // 0, 1) with a table value of 40 gives moveVect (0, 0, 40).
        moveVect = thisTransform.forward * Global.warheadMoveForces[(int)warheadType];
    }

    public override void WorkOut()
    {
        if (trailParticleEmitter != null)
        {
            // Emission stops, but the emitter object itself is left in the scene.
            trailParticleEmitter.emit = false;
            trailParticleEmitter.transform.parent = null;
        }

        Global.nomineeWarheadControllerList.Add(this);
        base.WorkOut();
    }

    /// <summary>
    /// Only the player's warheads collide with enemy units and barrels; enemies' warheads never
    /// report a unit hit.
    /// </summary>
    protected bool CheckCollideWithUnit()
    {
        switch (campType)
        {
            case Global.CampTypes.Player:
                foreach (UnitController ec in Global.enemyUnitControllerList)
                {
                    foreach (Collider col in ec.colliders)
                    {
                        // Bounds are axis-aligned boxes, so boxes that meet count as a hit even
                        // when the shapes themselves do not touch.
                        if (bodyCollider.bounds.Intersects(col.bounds))
                        {
                            isUnitHit = true;
                            return true;
                        }
                    }
                }

                // Barrels are tested only when no enemy collider overlapped.
                foreach (BarrelController br in Global.barrelControllerList)
                {
                    if (bodyCollider.bounds.Intersects(br.bodyCollider.bounds))
                    {
                        isUnitHit = true;
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true at the first overlapping obstacle. For player warheads a "Floor"-tagged
    /// obstacle also sets isFloorHit. Every camp then falls back to the y test.
    /// </summary>
    protected bool CheckCollideWithBackgrounds()
    {
        switch (campType)
        {
            case Global.CampTypes.Player:
                foreach (Collider col in Global.stageObstacleColliderList)
                {
                    if (bodyCollider.bounds.Intersects(col.bounds))
                    {
                        Debug.Log(col.tag);
                        // A non-floor obstacle still ends the flight, but leaves isFloorHit false,
                        // so Burst uses the generic explosion effects.
                        if (col.CompareTag("Floor"))
                        {
                            isFloorHit = true;
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                break;
            default:
                foreach (Collider col in Global.stageObstacleColliderList)
                {
                    if (bodyCollider.bounds.Intersects(col.bounds))
                    {
                        if (col.CompareTag("HeadQuater"))
                        {
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                // Enemies' warheads also burst once they cross the front line x position, since
                // that is where the base is hit.
                if (thisTransform.position.x >= Global.frontLinePositionX)
                {
                    return true;
                }
                break;
        }

        // Reaching y 0 counts as a floor hit even without any floor collider.
        if (thisTransform.position.y <= 0)
        {
            isFloorHit = true;
            return true;
        }

        return false;
    }

    protected virtual void Burst()
    {
        if (damageCollider != null)
        {
            damageCollider.enabled = true;
        }

        moveVect = Vector3.zero;

        // The break below makes this count units, not colliders.
        int damageCounter = 0;

        switch (campType)
        {

            case Global.CampTypes.Player:
                foreach (UnitController ec in Global.enemyUnitControllerList)
                {
                    foreach (Collider col in ec.colliders)
                    {
                        // Relies on damageCollider being set for player-camp warheads; the null
                        // check above only guards enabling it.
                        if (damageCollider.bounds.Intersects(col.bounds))
                        {
                            damageCounter++;

                            ec.OnHit(Global.warheadDamages[(int)warheadType], damageType, thisTransform.position, false);
                            break;
                        }
                    }
                }

                // Example: three enemies in the blast give a counter of 3 and a multi-hit message;
                // a single hit shows none.
                if (damageCounter > 1)
                {
                    Global.sceneController.ShowOneShotMultiHitMessage(damageCounter);
                }

                // Each overlapping barrel is hit, but barrels do not add to the multi-hit count.
                foreach (BarrelController br in Global.barrelControllerList)
                {
                    if (damageCollider.bounds.Intersects(br.bodyCollider.bounds))
                    {
                        br.OnHit(Global.warheadDamages[(int)warheadType], damageType, thisTransform.position, false);
                    }
                }
                break;
            default:
                // Any enemy warhead that bursts damages the player's base, wherever it landed.
                Global.sceneController.OnDamaged(Global.warheadDamages[(int)warheadType]);
                break;
        }

        // Types not listed here get no effect or sound, but they still reach WorkOut.
        switch (warheadType)
        {
            case Global.WarheadTypes.GrenadeWarhead:
                // A unit hit and a non-floor obstacle hit play the same grenade effects; only
                // floor hits use the ground variants.
                if (isUnitHit)
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.GrenadeExplosion, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                }
                else if (isFloorHit)
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                }
                else
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.GrenadeExplosion, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                }
                break;
            // Rocket bursts play the big explosion sound in every branch; only the camera shake
            // differs, small for unit hits.
            case Global.WarheadTypes.RocketLauncherWarhead:
                if (isUnitHit)
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.RocketExplosion, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                }
                else if (isFloorHit)
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.RocketGroundExplosion, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
                    // Among rocket bursts, only floor hits vibrate.
                    Global.Vibrate();
                }
                else
                {
                    Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                    Global.sceneController.DeployEffect(Global.EffectTypes.RocketExplosion, thisTransform.position, Quaternion.identity);
                    Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
                    Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
                }
                break;
            case Global.WarheadTypes.FireballWarhead:
                Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                break;
            case Global.WarheadTypes.ScorpionWarhead:
                Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
                Global.Vibrate();
                break;
            case Global.WarheadTypes.BombermanWarhead:
                Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, Quaternion.identity);
                Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
                break;
        }

        // WorkOut comes last, after every effect has read the burst position from thisTransform.
        WorkOut();
    }
}
