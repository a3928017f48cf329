/*
 * Runs a collectible item. Deploy adds it to the active list, plays the appear sound and starts
 * IdleState, which lets the item fall until grounded and retires it after 15 seconds unless it is
 * hit. A hit reports the item type to the scene controller and starts DisappearState, which throws
 * the item upward and retires it once gravity brings its vertical speed to zero or below.
 */
using UnityEngine;
using System.Collections;
using com.talmemex.global;
using com.talmemex.type;

public class ItemController : EntityController {



  public Global.ItemTypes itemType;
  protected bool isTriggered;

  protected override void Start()  {
    base.Start();
  }

  public override void Deploy(Vector3 position, Quaternion rotation)  {
    base.Deploy(position, rotation);
    Global.itemControllerList.Add(this);
    this.isTriggered = false;
    Global.soundManager.PlayFxSound(Global.soundManager.coinApperSound);
    StartCoroutine(IdleState());
  }


  public override void WorkOut()  {
    Global.itemControllerList.Remove(this);    
    Global.nomineeItemControllerList.Add(this);
    base.WorkOut();
  }


  public override bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical)  {
    this.isTriggered = true;
    return false;
  }


  protected IEnumerator IdleState()  {
    float remainExistTime = 15.0f;
    this.moveVect = Vector3.zero;

    while(true)  {
        yield return null;
        remainExistTime -= Time.deltaTime;
        if(remainExistTime <= 0) {
            WorkOut();
        }
        if(this.isTriggered) {
            Global.sceneController.OnItemGet(this.itemType);
            StartCoroutine(DisappearState());
            break;
        }
        if(this.isGrounded == false)  {
            MoveProcess();
        }
    }
  }


  protected IEnumerator DisappearState()  {
    // An upward speed of 90 lasts about 90 divided by GravityForce seconds before the item
    // retires.
    this.moveVect = new Vector3(0f, 90.0f, 0f);
    Global.soundManager.PlayFxSound(Global.soundManager.coinHitSound);

    while(true)  {
        yield return null;
        MoveProcess();
        if(this.moveVect.y <= 0f)  {
            WorkOut();
            break;
        }
    }
  }
}
