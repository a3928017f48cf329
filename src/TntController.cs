/*
 * A TNT trap that bursts once OnTriggered sets its trigger flag.
 */
using UnityEngine;

public class TntController : TrapController{
	public override void WorkOut(){
		Global.tntControllerList.Remove(this);
		base.WorkOut();
	}
	
	public void OnTriggered(){		
		isTriggered = true;
	}
}
