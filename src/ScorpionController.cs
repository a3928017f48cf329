/*
 * A Scorpion attacks by shooting a projectile. Its PrimaryAttack waits attackActionTime, then
 * OnShot deploys a ScorpionWarhead from warheadShotPointTransform for its campType and plays the
 * shot sound, instead of the base OnDamaged call. After the rest of the attack time it returns to
 * Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScorpionController : EnemyController
{
	public Transform warheadShotPointTransform;
	
	public ScorpionController()
	{
	}
	
	protected override void Start ()
	{
		base.Start();
		
		bodyAnimationTarget["March"].speed = 0.4f;
		bodyAnimationTarget["NormalDie"].speed = 0.5f;
	}

	protected void OnShot()
    {
		Global.sceneController.DeployWarhead(Global.WarheadTypes.ScorpionWarhead, campType, warheadShotPointTransform.position, warheadShotPointTransform.rotation);
		Global.soundManager.PlayFxSound(Global.soundManager.scorpionShotsound);
    }
    
    protected override IEnumerator PrimaryAttackState()
    {
        state = States.PrimaryAttack;
        moveVect = UnityEngine.Vector3.zero;

		// Unlike the base version, the bullet count drops whether or not useBullet is set.
		remainBulletCount--;
		
		bodyAnimationTarget.Stop();
        bodyAnimationTarget.Play("PrimaryAttack");
        
        yield return new WaitForSeconds(attackActionTime);
        
        OnShot();
        
        yield return new WaitForSeconds(Global.unitAttackTimes[(int)unitType] - attackActionTime);

        StartCoroutine(IdleState());
	}
}
