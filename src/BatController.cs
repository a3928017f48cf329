/*
 * A bat enemy whose attack is a self-destruct: it damages the scene by its unit type's attack
 * power, shows a small explosion, stops and calls WorkOut a frame later.
 */
using UnityEngine;
using System.Collections;

public class BatController : EnemyController
{
	protected override void Start ()
	{
		base.Start ();
		// Each bat flaps at a random rate from 2.5 to 2.8.
		bodyAnimationTarget["March"].speed = 2.5f + Random.Range(0.0f, 0.3f);
	}
	
	protected override IEnumerator PrimaryAttackState(){
		state = States.PrimaryAttack;
		Global.sceneController.OnDamaged(Global.unitAttackPowers[(int)unitType]);
		Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, thisTransform.position, thisTransform.rotation);
		Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
		
		moveVect = Vector3.zero;
		yield return null;
		
		WorkOut();
	}
}
