/*
 * A Spider is a one-shot suicide unit. At level 1 and above Deploy turns gravity off and rolls the
 * body -90 degrees about z; level 0 keeps gravity and an upright rotation. Appear plays its clip
 * and moves each frame until the spider is grounded, or for one frame at level 1 and above, and
 * then it marches. PrimaryAttack damages once with explosion effects and ends the unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiderController : EnemyController
{
	public SpiderController()
	{
	}

	protected override void Start ()
	{
		base.Start();

		bodyAnimationTarget["March"].speed = 1.5f;
	}

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        if (level >= 1)
        {
            useGravity = false;
            thisTransform.rotation = Quaternion.Euler(new UnityEngine.Vector3(0f, 90f, -90f));
        }
        else
        {
            useGravity = true;
            thisTransform.rotation = Quaternion.Euler(new UnityEngine.Vector3(0f, 90f, 0f));
        }
    }
    
    protected override IEnumerator AppearState()
    {
        // The state is recorded as Idle rather than Appear while the Appear clip plays.
        state = States.Idle;
		moveVect = UnityEngine.Vector3.zero;
		
        bodyRenderer.enabled = true;
        bodyAnimationTarget.Stop();
        bodyAnimationTarget.Play("Appear");

        while (true)
        {
            yield return null;

            MoveProcess();

            // A level 0 spider keeps moving, with gravity on, until it lands. A higher-level
            // spider starts marching after a single MoveProcess whether grounded or not.
            if (isGrounded)
            {
                StartCoroutine(MarchState());
                break;
            }
            else if( level >= 1 )
            {
                StartCoroutine(MarchState());
                break;
            }
        }
    }
    
    protected override IEnumerator PrimaryAttackState()
    {
        state = States.PrimaryAttack;

        // The spider damages once on arrival and never returns to Idle, so it never attacks a
        // second time.
        Global.sceneController.OnDamaged(Global.unitAttackPowers[(int)unitType]);

        // Chooses a ground or air blast by isGrounded, matching the spider branch of
        // BurstDieState.
        if (isGrounded)
            Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, thisTransform.position, thisTransform.rotation);
        else
        {
            Global.sceneController.DeployEffect(Global.EffectTypes.GrenadeExplosion, fleshDeployPointTransform.position , thisTransform.rotation);
            Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, fleshDeployPointTransform.position, thisTransform.rotation);
        }

        Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
        Global.Vibrate();
        Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);

        moveVect = UnityEngine.Vector3.zero;
        yield return null;
        
        // The unit ends here without passing through OnHit, so no kill or kill achievement is
        // recorded.
        WorkOut();
    }
}
