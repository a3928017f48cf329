/*
 * A bomber enemy fires one warhead per attack cycle, partway into its attack clip, then returns to
 * idle.
 */
using UnityEngine;
using System.Collections;

public class BombermanController : EnemyController{
	public Transform bombShotPointTransform;
	
	protected void OnBombShot(){
		Global.sceneController.DeployWarhead(Global.WarheadTypes.BombermanWarhead, campType, bombShotPointTransform.position, bombShotPointTransform.rotation);
	}
	
	protected override IEnumerator PrimaryAttackState(){
		state = States.PrimaryAttack;
		remainBulletCount--;
		
		bodyAnimationTarget.Stop();
		bodyAnimationTarget.Play("PrimaryAttack");
		moveVect = Vector3.zero;
		
		yield return new WaitForSeconds(attackActionTime);
		OnBombShot();
		
		// Waits out the rest of the unit's attack time, so with 2.0 s total and 0.5 s action the
		// cycle still lasts 2.0 s.
		yield return new WaitForSeconds(Global.unitAttackTimes[(int)unitType]-attackActionTime);
		
		StartCoroutine(IdleState());
	}
}
