/*
 * A Ghoul climbs out of the ground before advancing. Its Appear plays DigUp, reveals the body one
 * frame later, puffs dust at 1 s, then rushes at level 1 or higher or marches otherwise. Start
 * randomizes its Rush and NormalDie clip speeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhoulController : EnemyController
{
    public GhoulController()
    {
    }

    protected override void Start()
    {
        base.Start();

        bodyAnimationTarget["Rush"].speed = 1.3f + UnityEngine.Random.Range(0f, 0.3f);
        bodyAnimationTarget["PrimaryAttack"].speed = 0.5f;
        bodyAnimationTarget["NormalDie"].speed = 0.6f + UnityEngine.Random.Range(0f, 0.3f);
        bodyAnimationTarget["HeadShotDie"].speed = 0.4f;

        bodyAnimationTarget["DigUp"].speed = 0.4f;
    }

    protected override IEnumerator AppearState()
    {
        state = States.Appear;

        bodyAnimationTarget.Play("DigUp");

        yield return null;

        bodyRenderer.enabled = true;

        // The two one-second waits give about two seconds in total before the ghoul starts to
        // move.
        yield return new WaitForSeconds(1f);
        
        Global.sceneController.DeployEffect(Global.EffectTypes.DustOneShotParticle, thisTransform.position, Quaternion.identity);

        yield return new WaitForSeconds(1f);
		
		if (level >= 1)
	        StartCoroutine(RushState());
		else
		{
			StartCoroutine(MarchState());
		}
    }
}
