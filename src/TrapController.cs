/*
 * Base for ground traps: Deploy resets the trigger, sets moveVect along the trap's forward axis
 * and starts a wait state that polls isTriggered each frame. Once triggered, the burst damages
 * every enemy touching the damage collider, one hit per enemy, and shows a multi-hit message for
 * two or more. It then plays effects chosen by trapType and calls WorkOut. TNT traps are also
 * listed in Global.tntControllerList while deployed.
 */
using UnityEngine;
using System.Collections;

public class TrapController : EntityController{
	public Global.TrapTypes trapType;
	public Global.CampTypes campType;
	public Global.DamageTypes damageType;
	public Collider bodyCollider;
	public Collider damageCollider;
	
	public float moveForce;		
	
	protected States state;
	protected bool isTriggered;
	
	public BillboardEffect trapSign;
	public GameObject trapSignBillboard;
	
	protected override void Start(){
		base.Start();
	}
	
	public override void Deploy(Vector3 position, Quaternion rotation){
		base.Deploy(position, rotation);
		
		isTriggered = false;
		
		moveVect = thisTransform.forward*moveForce;
		damageCollider.enabled = false;
		
		if(trapSignBillboard != null){
			trapSign.StartAnim();
			// Blinks the sign by fading from alpha 0.15 back and forth every 1.5 s.
			iTween.FadeFrom(trapSignBillboard, iTween.Hash("alpha", 0.15f, "looptype", iTween.LoopType.pingPong, "time", 1.5f));
		}
		
		switch(trapType){
		case Global.TrapTypes.Mine:
			break;
		case Global.TrapTypes.Tnt:
			Global.tntControllerList.Add(this);
			break;
		}
		
		StartCoroutine(WaitState());
	}
	
	protected virtual IEnumerator WaitState(){
		while(true){
			yield return null;
			if(isTriggered){
				StartCoroutine(BurstState());
				break;
			}
		}
	}
		
	protected virtual IEnumerator BurstState(){
		yield return null;
		
		// Enabled only now because a disabled collider reports empty bounds and would hit nothing.
		damageCollider.enabled = true;
		
		int multiHitCount = 0;
			
		foreach(UnitController enemyController in Global.enemyUnitControllerList){
			foreach(Collider col in enemyController.colliders){
				if(damageCollider.bounds.Intersects(col.bounds)){
					multiHitCount++;
					enemyController.OnHit(Global.trapDamages[(int)trapType], damageType, thisTransform.position, false);
					
					// Moving on after the first touching collider keeps one hit and one count per
					// enemy.
					break;
				}
			}	
		}
		
		if(multiHitCount>1){
			Global.sceneController.ShowOneShotMultiHitMessage(multiHitCount);
		}
		
		switch(trapType){
		case Global.TrapTypes.Mine:
			Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, thisTransform.position, Quaternion.identity);
			Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
			Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
			break;
		case Global.TrapTypes.Tnt:
			Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, thisTransform.position, Quaternion.identity);
			Global.sceneController.DeployEffect(Global.EffectTypes.TntGroundExplosion, thisTransform.position, Quaternion.identity);
			Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
			break;
		}
		
		WorkOut();
	}
	
	protected enum States:int{
		Wait = 0,
		Burst
	}
}
