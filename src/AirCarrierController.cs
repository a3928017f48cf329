/*
 * Drives an enemy that alternates between marching and dropping a spider. The march state moves it
 * along z for a random 0.5 to 1 s, then starts the attack state. The attack state starts the march
 * state again when it ends, so one state coroutine runs at a time. A spider is only deployed while
 * the carrier's z lies strictly between the backward and forward unit spawn points; elsewhere the
 * attack state hands straight back to marching.
 */
using UnityEngine;
using System.Collections;

public class AirCarrierController : EnemyController{
	
	public GameObject childBornParticleEffectPrefab;
	public Transform childBornPointTransform;
	public Transform bornParticlePointTransform;
	
	protected override void Start(){
		base.Start();
		// Slows the spawning clip to 0.6 of its normal speed.
		bodyAnimationTarget["PrimaryAttack"].speed = 0.6f;
	}
	
	protected override IEnumerator MarchState(){
		state = States.March;
		moveVect = Vector3.zero;
		moveVect.z = marchSpeed;
		
		bodyAnimationTarget.CrossFade("March");
		
		float remainStateTime = Random.Range(0.5f, 1.0f);
		
		while(true){
			yield return null;
			
			remainStateTime -=Time.deltaTime;
			if(remainStateTime<=0){
				break;
			}
			
			MoveProcess();
		}
		
		StartCoroutine(PrimaryAttackState());
	}
	
	protected override IEnumerator PrimaryAttackState(){
		state = States.PrimaryAttack;
		
		if(thisTransform.position.z > ((BattleSceneController)Global.sceneController).unitSpawnBackwardPointTransform.position.z){
			if(thisTransform.position.z < ((BattleSceneController)Global.sceneController).unitSpawnForwardPointTransform.position.z){
				remainBulletCount--;
				
				bodyAnimationTarget.CrossFade("PrimaryAttack");
				
				// The burst effect is parented to the carrier so it follows the moving body.
				GameObject particle = ((GameObject)Instantiate(childBornParticleEffectPrefab, bornParticlePointTransform.position, Quaternion.identity));
				particle.transform.parent = thisTransform;
				Global.sceneController.DeployUnit(Global.UnitTypes.Spider, 0, campType, false, childBornPointTransform.position, thisTransform.rotation);
				Global.soundManager.PlayFxSound(Global.soundManager.mucusSound);
				
				float remainStateTime = Random.Range(1.0f, 1.5f);
				
				while(true){
					yield return null;
					
					remainStateTime -=Time.deltaTime;
					if(remainStateTime<=0){
						break;
					}
					
					// moveVect keeps its march value, so the carrier goes on advancing while it
					// waits here.
					MoveProcess();
				}
			}
		}
		
		StartCoroutine(MarchState());
	}
}
