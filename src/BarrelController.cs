/*
 * Implements an exploding barrel: any hit while its damage collider is still off starts the burst.
 * The burst damages every enemy whose collider bounds touch the damage collider and plays
 * explosion effects. It then launches the barrel upward with its model spinning until it is
 * grounded, and calls WorkOut. Deploy and WorkOut keep the barrel in Global.barrelControllerList
 * while it is deployed.
 */
using UnityEngine;
using System.Collections;

public class BarrelController : EntityController{
	public Collider bodyCollider;
	public Collider damageCollider;
	public Transform modelAxisTransform;
	
	public override void Deploy(Vector3 position, Quaternion rotation){
		base.Deploy(position, rotation);
		
		damageCollider.enabled = false;
		modelAxisTransform.rotation = Quaternion.identity;
		Global.barrelControllerList.Add(this);
	}
	
	public override void WorkOut(){
		Global.barrelControllerList.Remove(this);
		base.WorkOut();
	}
	
	public override bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical){
		// The damage collider is on from the burst on, so a later hit does not burst it again.
		if(!damageCollider.enabled){
			StartCoroutine(BurstState());
		}
		return false;
	}
		
	protected IEnumerator BurstState(){
		// Enabled before the overlap test because a disabled collider reports empty bounds; it
		// also marks the barrel as already burst.
		damageCollider.enabled = true;
		
		int multiHitCount = 0;
		
		foreach(UnitController enemyController in Global.enemyUnitControllerList){
			foreach(Collider col in enemyController.colliders){
				if(damageCollider.bounds.Intersects(col.bounds)){
					multiHitCount++;
					enemyController.OnHit(Global.barrelDamage, Global.DamageTypes.Burst, thisTransform.position, false);
					// Stops at the first touching collider so each enemy is hit and counted once.
					break;
				}
			}	
		}
		
		if(multiHitCount>1){
			Global.sceneController.ShowOneShotMultiHitMessage(multiHitCount);
		}
		
		Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, thisTransform.position, Quaternion.identity);
		Global.sceneController.DeployEffect(Global.EffectTypes.BarrelExplosion, thisTransform.position, Quaternion.identity);
		Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
		Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
		
		// The large y term keeps the launch nearly vertical: x 0.5 and z -0.3 give roughly (0.05,
		// 0.99, -0.03) times 60.
		moveVect = new Vector3(Random.Range(-1.0f, 1.0f), 10.0f, Random.Range(-1.0f, 1.0f)).normalized*60.0f;
		Vector3 rotationVect = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), Random.Range(-100, 100)).normalized*Random.Range(100, 800);
		
		while(true){
			yield return null;
			
			modelAxisTransform.Rotate(rotationVect*Time.deltaTime);
			MoveProcess();
			
			if(isGrounded){
				break;
			}
		}
		
		WorkOut();
	}
}
