/*
 * Runs a hidden mine line that checks marching or rushing enemies each frame. The first enemy
 * whose collider bounds touch the detection collider takes mine damage, with explosion effects, a
 * detection message and a small camera shake. A kill raises the saved mine kill count and checks
 * the land mine achievements. After each detection the collider jumps to a random z between the
 * two marker points and scanning pauses for 3 s.
 */
using UnityEngine;
using System.Collections;

public class MineFieldController : MonoBehaviour{
	public Collider detectCollider;
	
	public Transform minDetectPointTransform;
	public Transform maxDetectPointTransform;
	
	protected SceneController sceneController;
	protected float remainDetectWaitTime;
	
	void Start(){
		sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		StartCoroutine(IdleState());
	}
	
	IEnumerator IdleState(){
		while(true){
			yield return null;
			
			foreach(EnemyController enemyController in Global.enemyUnitControllerList){
				if(enemyController.state == EnemyController.States.March || enemyController.state == EnemyController.States.Rush){
					bool isDetected = false;
					foreach(Collider bodyCollider in enemyController.colliders){
						if(detectCollider.bounds.Intersects(bodyCollider.bounds)){
							isDetected = true;
							enemyController.OnHit(Global.trapDamages[(int)Global.TrapTypes.Mine], Global.DamageTypes.Burst, enemyController.transform.position, false);
							
							if(enemyController.isDead){
								Global.totalTrapKillsCounts[(int)Global.TrapTypes.Mine]++;
								// The key pads the trap index to two digits, so index 3 gives
								// total_trap_03_kills_count.
								PlayerPrefs.SetInt("total_trap_"+string.Format("{0:D2}",(int)Global.TrapTypes.Mine)+"_kills_count", Global.totalTrapKillsCounts[(int)Global.TrapTypes.Mine]);
								
								if(Global.totalTrapKillsCounts[(int)Global.TrapTypes.Mine] >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalLandMineKills100]){
									Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalLandMineKills100);
									// The 1000 kills goal is only checked once the 100 kills goal
									// is met.
									if(Global.totalTrapKillsCounts[(int)Global.TrapTypes.Mine] >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalLandMineKills1000]){
										Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalLandMineKills1000);
									}
								}
							}
							
							sceneController.DeployEffect(Global.EffectTypes.GroundExplosionParticle, enemyController.transform.position, Quaternion.identity);
							sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, enemyController.transform.position, Quaternion.identity);
							Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
							sceneController.ShowLandmineDetectedMessage();
							Global.soundManager.PlayFxSound(Global.soundManager.mineDetectedSound);
							sceneController.ShakeCamera(Global.ShakeTypes.Small);
							break;
						}
					}
					if(isDetected){
						detectCollider.transform.localPosition = new Vector3(detectCollider.transform.localPosition.x, detectCollider.transform.localPosition.y, Random.Range(minDetectPointTransform.localPosition.z, maxDetectPointTransform.localPosition.z));
						yield return new WaitForSeconds(3.0f);
						// Leaving the foreach restarts the scan with a fresh enumeration; going on
						// with one over a list changed during the wait would throw.
						break;
					}
				}
			}
		}
	}
}
