/*
 * Moves entities with simple physics and recycles them. Subclasses call MoveProcess each frame to
 * apply gravity and velocity, hold the entity at or above ground height zero, and retire it
 * through WorkOut once it leaves the stage box. Deploy activates and places an entity. WorkOut
 * stops its coroutines, parks it at the hide position, deactivates it and clears its motion, so it
 * can be deployed again.
 */
using UnityEngine;
using com.talmemex.global;
using com.talmemex.type;

public class EntityController : MonoBehaviour {

  public Global.EntityTypes entityType;
  public Animation bodyAnimationTarget;
  public Renderer bodyRenderer;
  public Material orgMaterial;
  public bool useGravity;
  public GameObject thisGameObject;
  public Transform thisTransform;
  protected Vector3 moveVect = Vector3.zero;
  protected bool isGrounded = false;


  protected virtual void Awake()  {
    this.thisGameObject = this.gameObject;
    this.thisTransform = this.transform;
  }


  protected virtual void Start()  { }


  protected void MoveProcess()  {
    if(this.useGravity)  {
      // The entity is resting on the ground with no upward speed, so gravity does not build up
      // while it is grounded.
      if(this.moveVect.y <= 0f && this.thisTransform.position.y <= 0f)  {
        this.moveVect.y = 0.0f;
      }
      else  {
        this.moveVect.y = this.moveVect.y - (Global.GravityForce * Time.deltaTime);
      }
    }

    this.thisTransform.Translate(this.moveVect * Time.deltaTime, Space.World);

    if(this.thisTransform.position.y <= 0f)  {
      this.thisTransform.position = new Vector3(this.thisTransform.position.x, 0f, this.thisTransform.position.z);
      this.isGrounded = true;
    }
    else  {
      this.isGrounded = false;
    }
    // Only the right x limit is checked; x has no lower bound here.
    if(this.thisTransform.position.y > Global.stageOutUpperPositionY ||
       this.thisTransform.position.y < Global.stageOutBottomPositionY  ||
       this.thisTransform.position.z > Global.stageOutForwardPositionZ ||
       this.thisTransform.position.z < Global.stageOutBackwardPositionZ ||
       this.thisTransform.position.x > Global.stageOutRightPositionX)  {
      this.WorkOut();
    }
  }


  public virtual void Deploy(Vector3 position, Quaternion rotation)  {
    this.thisGameObject.SetActiveRecursively(true);
    this.thisTransform.position = position;
    this.thisTransform.rotation = rotation;
  }


  public virtual void WorkOut()  {
    this.StopAllCoroutines();

    this.thisTransform.position = Global.hidePosition;
    this.thisGameObject.SetActiveRecursively(false);

    this.moveVect = Vector3.zero;
    this.isGrounded = false;
  }


  /// <summary>
  /// Base entities ignore hits and return false.
  /// </summary>
  public virtual bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical)  {
    return false;
  }
}
