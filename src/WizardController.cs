/*
 * An enemy whose primary attack either summons ghouls or casts a fireball. Deploy sets
 * haveToSummon for level 2 or higher, so the first attack after each deploy plays the summon
 * animation and spawns a per-type number of ghouls around the wizard. Every other attack plays the
 * attack animation, fires a fireball warhead after attackActionTime, and waits out the rest of the
 * unit's attack time. Each path then starts IdleState.
 */
using System.Collections;
using UnityEngine;

public class WizardController : EnemyController
{
    public Transform 			fireballShotPointTransform;
    public GameObject 			fireballWarheadPrefab;

    public bool isLich;
    protected bool haveToSummon;

    protected override void Start()
    {
        base.Start();

        // These values scale playback speed; Summon at 0.5 plays at half speed.
        bodyAnimationTarget["March"].speed = 1.6f;
        bodyAnimationTarget["Summon"].speed = 0.5f;
        bodyAnimationTarget["PrimaryAttack"].speed = 0.6f;
        bodyAnimationTarget["NormalDie"].speed = 1f;
    }

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        // Example: level 1 gives false, so that wizard only ever casts fireballs; level 2 summons
        // once per deploy.
        haveToSummon = level >= 2;
    }

    void OnFireballShot()
    {
        Global.sceneController.DeployWarhead(Global.WarheadTypes.FireballWarhead,
                                             campType,
                                             fireballShotPointTransform.position,
                                             fireballShotPointTransform.rotation);
    }

    protected override IEnumerator PrimaryAttackState()
    {
        state = States.PrimaryAttack;

        moveVect = Vector3.zero;

        if (haveToSummon)
        {
            // Cleared first, so only one summon happens per deploy.
            haveToSummon = false;

            // A summon uses up one bullet count, as a fireball does.
            remainBulletCount--;

            bodyAnimationTarget.Stop();
            bodyAnimationTarget.Play("Summon");

            yield return new WaitForSeconds(1.2f);

            // Ghouls spawn at level 0 in the wizard's camp, 0.4 seconds apart, offset by -7 to 6
            // in x and z because the integer Range excludes 7.
            for (int idx = 0; idx < Global.unitMaxSummonChildCounts[(int)unitType]; idx++)
            {
                Global.sceneController.DeployUnit(Global.UnitTypes.Ghoul,
                                                  0,
                                                  campType,
                                                  false,
                                                  new Vector3(thisTransform.position.x + Random.Range(-7, 7), 0, thisTransform.position.z + Random.Range(-7, 7)),
                                                  thisTransform.rotation);
                yield return new WaitForSeconds(0.4f);
            }
        }
        else
        {
            remainBulletCount--;

            bodyAnimationTarget.Stop();
            bodyAnimationTarget.Play("PrimaryAttack");
            // Example: an attack time of 2 and an action time of 0.8 fire the fireball at 0.8
            // seconds and return to idle at 2 seconds.
            yield return new WaitForSeconds(attackActionTime);

            OnFireballShot();
            yield return new WaitForSeconds(Global.unitAttackTimes[(int)unitType] - attackActionTime);
        }

        // Idle starts as a new coroutine, and this one then ends.
        StartCoroutine(IdleState());
    }
}
