/*
 * A Tron is a heavy unit. Each attack adds a small camera shake, vibration and its attack sound to
 * the base damage. OnFallDown gives a small shake and a plop sound. Appear shows the body after
 * one frame, then rushes at level 1 or higher or marches otherwise. Its Rush ends in a charge
 * impact that deals double damage before normal attacks begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TronController : EnemyController
{
	public Transform rushExplosionPointTransform;

    public TronController()
    {
    }

    protected override void Start()
    {
        base.Start();

        bodyAnimationTarget["March"].speed = 0.75f + UnityEngine.Random.Range(0f, 0.1f);
        bodyAnimationTarget["Rush"].speed = 0.85f;
        bodyAnimationTarget["PrimaryAttack"].speed = 0.45f;
        bodyAnimationTarget["Hit"].speed = 0.4f;
        bodyAnimationTarget["NormalDie"].speed = 0.6f;
    }

    protected override void OnAttackTime()
    {
        base.OnAttackTime();

        Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
        Global.Vibrate();
        Global.soundManager.PlayFxSound(Global.soundManager.tronAttackSound);
    }
    
    protected void OnFallDown()
    {
        Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
        Global.soundManager.PlayFxSound(Global.soundManager.bigUnitPlopSound);
    }

    protected override IEnumerator AppearState()
    {
        state = States.Appear;

        yield return null;

        bodyRenderer.enabled = true;

        if( level >= 1 )
            StartCoroutine(RushState());
        else
        {
            StartCoroutine(MarchState());
        }
    }

    protected override IEnumerator RushState()
    {
        state = States.Rush;

        yield return null;

        moveVect = UnityEngine.Vector3.zero;
        moveVect.x = rushSpeed;
        bodyAnimationTarget.CrossFade("Rush");

        while (true)
        {
            yield return null;

            MoveProcess();

            // Unlike the base Rush there is no bullet check here; the impact always leads straight
            // into PrimaryAttack.
            if (thisTransform.position.x >= goalPositionX)
            {
                thisTransform.position = new UnityEngine.Vector3(goalPositionX, thisTransform.position.y, thisTransform.position.z);

				Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, rushExplosionPointTransform.position, rushExplosionPointTransform.rotation);

				Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
                // The impact deals twice the type's attack power, so 10 becomes 20, on top of the
                // attacks that follow.
                Global.sceneController.OnDamaged(Global.unitAttackPowers[(int)unitType] * 2f);

            	bodyAnimationTarget.Stop();
				
				// Pauses 0.8 s with the animation stopped before the first regular attack.
				yield return new WaitForSeconds(0.8f);
				
				StartCoroutine(PrimaryAttackState());
				
                break;
            }
        }
    }    
}
