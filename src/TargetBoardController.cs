/*
 * Runs a shooting target board through appear, active and disappear states, each coroutine
 * starting the next. The board rises into place, waits until doMove is set, moves as its action
 * type says, then sinks away. The first hit instead stops all states and reports the board type to
 * the scene. WorkOut moves it from the active board list to the nominee list.
 */
using UnityEngine;
using System.Collections;

public class TargetBoardController : EntityController
{
	public Global.TargetBoardTypes targetBoardType;
	public Global.TargetBoardActionTypes actionType;
	public float moveAmount;
	public float actionTime;
	public int loopCount;
	public bool doMove;
	protected bool isTriggered;
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	public override void Deploy(Vector3 position, Quaternion rotation){
		base.Deploy(position, rotation);
		
		Global.targetBoardControllerList.Add(this);
		
		doMove = false;
		isTriggered = false;
		
		StartCoroutine(AppearState());
	}
	
	public override void WorkOut(){
		iTween.Stop(thisGameObject);
		Global.targetBoardControllerList.Remove(this);
		Global.nomineeTargetBoardControllerList.Add(this);
		base.WorkOut();
	}

	public override bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical){
		// Only the first hit counts; a board that is already crashing down takes no other.
		if(isTriggered){
			return false;
		}
		isTriggered = true;
		// Stopping every state coroutine keeps a pending disappear state from calling WorkOut a
		// second time.
		StopAllCoroutines();
		StartCoroutine(CrashDownState());
		return false;
	}
		
	protected virtual IEnumerator AppearState(){
		// Starts 6 units lower in local y and eases up over 0.5 s.
		iTween.MoveFrom(thisGameObject, iTween.Hash("y", -6, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
		yield return new WaitForSeconds(1.5f);
		while(true){
			yield return null;
			if(doMove){
				StartCoroutine(ActiveState());
				break;
			}
		}
	}
	
	protected virtual IEnumerator ActiveState(){
		if(actionType == Global.TargetBoardActionTypes.OneWay){
			iTween.MoveBy(thisGameObject, iTween.Hash("x", moveAmount, "easetype", iTween.EaseType.easeOutBack, "time", actionTime));
			yield return new WaitForSeconds(actionTime+0.5f);	
		}
		else if(actionType == Global.TargetBoardActionTypes.UpAndDown){
			yield return new WaitForSeconds(actionTime);
		}
		else if(actionType == Global.TargetBoardActionTypes.ComeAndGo){
			iTween.MoveBy(thisGameObject, iTween.Hash("x", moveAmount, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.pingPong, "time", actionTime));
			// The ping-pong loop runs until stopped, so actionTime 1.0 with loopCount 3 lets it
			// play for 3 s before disappearing.
			yield return new WaitForSeconds(actionTime*loopCount);
		}
		yield return null;
		StartCoroutine(DisappearState());
	}
	
	protected virtual IEnumerator CrashDownState(){
		iTween.Stop(thisGameObject);
		Global.sceneController.OnTargetBoardHitted(targetBoardType);
		yield return null;
		WorkOut();
	}
	
	protected virtual IEnumerator DisappearState(){
		// Ends any looping ComeAndGo tween before the sink tween starts.
		iTween.Stop(thisGameObject);
		iTween.MoveBy(thisGameObject, iTween.Hash("y", -6, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 1.0f));
		yield return new WaitForSeconds(1.5f);
		yield return null;
		WorkOut();
	}
}
