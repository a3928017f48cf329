/*
 * A bug enemy zigzags toward goalPositionX and, once past it, damages the scene once, explodes and
 * removes itself.
 */
using UnityEngine;
using System.Collections;

public class BugController : EnemyController
{
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override IEnumerator MarchState(){
		state = States.March;
		
		bodyAnimationTarget.CrossFade("March");
		
		moveVect = Vector3.zero;
		moveVect.x = 2.0f;
		moveVect.z = Random.Range(-1.0f, 1.0f);
		// Fixes speed at marchSpeed whatever z is picked: x 2 and z 1 give the direction (0.89, 0,
		// 0.45).
		moveVect = moveVect.normalized*marchSpeed;
		float remainSwitchDirectionTime = Random.Range(0.3f, 1.0f);
		while(true){
			yield return null;
			
			remainSwitchDirectionTime -=Time.deltaTime;
			if(remainSwitchDirectionTime<=0){
				// Flipping z mirrors the heading and leaves speed unchanged; later switches come
				// every 0.7 to 2 s.
				moveVect.z *=-1;
				remainSwitchDirectionTime = Random.Range(0.7f, 2.0f);
			}
			
			if(thisTransform.position.x > goalPositionX){
				StartCoroutine(PrimaryAttackState());
				break;
			}
		}
	}
	
	protected override IEnumerator PrimaryAttackState(){
		state = States.PrimaryAttack;
		remainBulletCount--;
		Global.sceneController.OnDamaged(Global.unitAttackPowers[(int)unitType]);
		Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, thisTransform.rotation);
				
		moveVect = Vector3.zero;
		yield return null;
		WorkOut();
	}
}
