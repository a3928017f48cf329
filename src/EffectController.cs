/*
 * Activates an effect object at a given position and rotation. For the nuke explosion type it also
 * scales the object up to 100 over two seconds with iTween, then destroys it when the tween
 * completes. Awake caches the object and transform that the other methods use.
 */
using UnityEngine;
using com.talmemex.global;
using com.talmemex.type;

public class EffectController : MonoBehaviour {

  public Global.EffectTypes effectType;
  protected GameObject thisGameObject;
  protected Transform thisTransform;


  protected virtual void Awake()  {
    this.thisGameObject = this.gameObject;
    this.thisTransform = this.transform;
  }


  public virtual void Deploy(Vector3 position, Quaternion rotation)  {
    this.thisGameObject.SetActiveRecursively(true);
    this.thisTransform.position = position;
    this.thisTransform.rotation = rotation;

    switch(this.effectType)  {
      case Global.EffectTypes.NukeExplosion:
        {
          // Clears any tween still running on this object, so a redeploy does not stack a second
          // scale tween.
          iTween.Stop(this.thisGameObject);
            iTween.ScaleTo(this.thisGameObject,
                           iTween.Hash("x", 100,
                                       "y", 100, 
                                       "z", 100, 
                                       "easetype", iTween.EaseType.easeInBack, 
                                       "oncompletetarget", this.thisGameObject, 
                                       "oncomplete", "OnComleted", 
                                       "time", 2.0f));
        }
        break;
    }
  }


  public void OnComleted()  {
    iTween.Stop(this.thisGameObject);
    Destroy(this.thisGameObject);
  }
}
