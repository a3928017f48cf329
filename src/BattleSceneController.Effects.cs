/*
 * Spawns battle visual effects and shakes the main camera. DeployEffect first looks in the shared
 * Global.nomineeEffectControllerList for an idle controller of the requested type and takes it out
 * of that list. Only when none is found does it instantiate the matching prefab, starting the
 * billboard animation for the sprite-based explosion and smoke types. Either way, the controller
 * is stamped with the type and told to Deploy at the given pose. ShakeCamera snaps the camera back
 * to the gun camera's pose before starting a new iTween shake.
 */
using UnityEngine;

public partial class BattleSceneController : SceneController {
	public override void DeployEffect (Global.EffectTypes effectType, Vector3 position, Quaternion rotation)
	{
		EffectController effectController = null; 
		GameObject effectObject = null;

		// The index is tracked by hand so RemoveAt can drop the match found by foreach. The break
		// right after RemoveAt ends the enumeration before the changed list is stepped again.
		int i = 0;
		foreach (EffectController nomineeObj in Global.nomineeEffectControllerList) {
			if (effectType == nomineeObj.effectType) {
				effectController = nomineeObj;
				Global.nomineeEffectControllerList.RemoveAt (i);
				break;
			}
			i++;
		}
		
		// This is reached only when no idle controller of this type was found. TargetBoardPieces
		// and any type without a case leave effectObject null, so nothing is shown for them in
		// this path.
		if (effectController == null) {
			switch (effectType) {
			case Global.EffectTypes.NukeExplosion:
				effectObject = (GameObject)Instantiate (nukeExplosionPrefab, position, rotation);
				break;
			case Global.EffectTypes.BulletSpark:
				effectObject = (GameObject)Instantiate (bulletSparkEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.Burst:
				effectObject = (GameObject)Instantiate (burstEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.RocketLauncherShot:
				effectObject = (GameObject)Instantiate (rocketLauncherShotEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.BloodSplat:
				effectObject = (GameObject)Instantiate (bloodSplatEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.BloodGround:
				effectObject = (GameObject)Instantiate (bloodGroundEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.GroundExplosionSmall:
				effectObject = (GameObject)Instantiate (groundExplosionSmallEffectPrefab, position, rotation);
				// Only the billboard-style types get StartAnim here. A pooled controller reused
				// above skips this call and relies on Deploy alone.
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.RocketGroundExplosion:
				effectObject = (GameObject)Instantiate (rocketGroundExplosionEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.TntGroundExplosion:
				effectObject = (GameObject)Instantiate (tntGroundExplosionEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.BarrelExplosion:
				effectObject = (GameObject)Instantiate (barrelExplosionEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.GroundBulletSpatter:
				effectObject = (GameObject)Instantiate (groundBulletSpatterEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.WizardDieFlame:
				effectObject = (GameObject)Instantiate (wizardDieFlameEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.ExplosionSmall:
				effectObject = (GameObject)Instantiate (explosionSmallEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.GrenadeExplosion:
				effectObject = (GameObject)Instantiate (grenadeExplosionEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.RocketExplosion:
				effectObject = (GameObject)Instantiate (rocketExplosionEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.FlashBang:
				// The instance is not assigned to effectObject, so no EffectController lookup or
				// Deploy call follows for this type.
				Instantiate (flashBangEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.GrenadeLauncherShotSmoke:
				effectObject = (GameObject)Instantiate (grenadeLauncherShotSmokeEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.RocketLauncherShotSmoke:
				effectObject = (GameObject)Instantiate (rocketLauncherShotSmokeEffectPrefab, position, rotation);
				effectObject.GetComponent<BillboardEffect> ().StartAnim ();
				break;
			case Global.EffectTypes.ExplosionParticle:
				effectObject = (GameObject)Instantiate (explosionParticlePrefab, position, rotation);
				break;
			case Global.EffectTypes.GroundExplosionParticle:
				effectObject = (GameObject)Instantiate (groundExplosionParticlePrefab, position, rotation);
				break;
			case Global.EffectTypes.TargetBoardPieces:
				break;
			case Global.EffectTypes.TargetBoardSpatter:
				effectObject = (GameObject)Instantiate (targetBoardSpatterParticlePrefab, position, rotation);
				break;
			case Global.EffectTypes.WallSpatter:
				effectObject = (GameObject)Instantiate (wallSpatterParticlePrefab, position, rotation);
				break;
			case Global.EffectTypes.WizardDieParticle:
				effectObject = (GameObject)Instantiate (wizardDieParticleEffectPrefab, position, rotation);
				break;
			case Global.EffectTypes.DustOneShotParticle:
				effectObject = (GameObject)Instantiate (dustOneShotParticleEffectPrefab, position, rotation);
				break;
			default:
				break;
			}
			
			// GetComponent returns null when the prefab lacks an EffectController, and the null
			// check below then skips Deploy.
			if (effectObject != null) {
				effectController = effectObject.GetComponent <EffectController> ();
			}
		}
		
		if (effectController != null) {
			// The type is set for both reused and new controllers, because it is the field the
			// pool lookup above compares against.
			effectController.effectType = effectType;
			effectController.Deploy (position, rotation);
		}
	}
	
	public override void ShakeCamera (Global.ShakeTypes shakeType)
	{
		// With the sniper rifle equipped, shakes are ignored entirely and the camera is not reset.
		if (Global.currentWeaponType == Global.WeaponTypes.SniperRifle) {
			return;
		}
		
		// Stopping the running tween and restoring the gun camera pose first keeps an interrupted
		// shake from leaving its offset behind. Otherwise repeated shakes would drift the camera.
		iTween.Stop (mainCamera.gameObject);
		mainCamera.transform.position = gunCameraTransform.position;
		mainCamera.transform.rotation = gunCameraTransform.rotation;
		
		switch (shakeType) {
		case Global.ShakeTypes.Small:
			// A small shake moves the camera along z by up to 1.5 units for 0.2 seconds. A big
			// shake uses 2 units for 0.3 seconds. Other values still reset the camera but do not
			// shake it.
			iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("z", 1.5f, "time", 0.2f));
			break;
		case Global.ShakeTypes.Big:
			iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("z", 2, "time", 0.3f));
			break;
		default:
			break;
		}
	}
}
