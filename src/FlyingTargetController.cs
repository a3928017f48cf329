/*
 * Runs a flying target's life. Deploy resets the hit flag, adds the target to the global active
 * list and starts MoveState, which moves it forward each frame with gravity and a random tumble. A
 * hit switches to BurstState, which spawns an explosion particle effect and retires the target one
 * frame later; touching the ground retires it directly. WorkOut tells the scene controller whether
 * it was a hit or a miss, then moves the target from the active list to the nominee list before
 * the base cleanup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.talmemex.global;
using com.talmemex.type;

public class FlyingTargetController : EntityController {
    
    public Global.FlyingTargetTypes flyingTargetType;
    protected bool isTriggered;
    public int idx;

    protected override void Start()  {
        base.Start();
    }
    
    public override void Deploy(Vector3 position, Quaternion rotation)  {
        base.Deploy(position, rotation);
        this.isTriggered = false;
        Global.flyingTargetControllerList.Add(this);
        StartCoroutine(MoveState());
    }    
    
    public override void WorkOut()  {
        if(this.isTriggered)  {
          Global.sceneController.OnFlyingTargetHitted(this.flyingTargetType);                   
        }
        else  {
          Global.sceneController.OnFlyingTargetMissed();                     
        }
        Global.flyingTargetControllerList.Remove(this);  
        Global.nomineeFlyingTargetControllerList.Add(this);
        base.WorkOut();
    }

    public override bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical)  {
        this.isTriggered = true;
        return false;
    }    
    
    protected virtual IEnumerator MoveState()  {
        // Speed is looked up by the integer value of the target type.
        this.moveVect = this.thisTransform.forward * Global.flyingTargetMoveForces[(int)this.flyingTargetType];
        Vector3 rotationVect = new Vector3(Random.Range(-180, 180), Random.Range(-180, 180), Random.Range(-180, 180)).normalized * Random.Range(100, 400);
        while(true)  {
            yield return null;
            MoveProcess();
            this.thisTransform.Rotate(rotationVect * Time.deltaTime);
            if(this.isTriggered) {
                StartCoroutine(BurstState());
                break;
            }
            if(this.isGrounded)  {
                WorkOut();
            }
        }
    }
    
    protected virtual IEnumerator BurstState()  {
        Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, this.thisTransform.position, this.thisTransform.rotation);
        yield return null;
        WorkOut();
    }
}
