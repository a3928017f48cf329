using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's gun at the watch post. Swipes turn the aim within the camera limits, the trigger
/// fires the current weapon at its equipped level, and a shot is a ray tested against the bounds of
/// the colliders in play (there is no physics ray cast in this game).
/// </summary>
public class HeroController : MonoBehaviour {
	// Launcher warheads start this far ahead of the hero along the aim.
	private const float MuzzleDistance = 3.0f;

	// Set by InitializeState per stage type: how far the aim may turn from the facing it has at Ready.
	public float cameraLeftLimitAngle;
	public float cameraRightLimitAngle;
	public float cameraUpLimitAngle;
	public float cameraDownLimitAngle;

	private struct ShotHit {
		public float distance;
		public EntityController entity; // null for a stage obstacle
		public Collider obstacle;
		public bool isCritical;
	}

	private Transform thisTransform;
	private bool isPlaying = false;
	private bool isShooting = false;
	private bool isReloading = false;
	private float nextShotTime = 0;
	private Vector3 initialAngles;
	private float yawAngle = 0;
	private float pitchAngle = 0;
	private float currentDiffuseRange = 0;
	private float normalFieldOfView;
	// Global.remainWeaponAmmoCount is the held weapon's magazine; the others wait here.
	private Global.WeaponTypes heldWeaponType;
	private int[] magazineAmmoCounts = new int[(int)Global.WeaponTypes.Count];

	private BattleSceneController battleScene {
		get { return (BattleSceneController)Global.sceneController; }
	}

	void Awake() {
		thisTransform = transform;
	}

	void Update() {
		if (isPlaying && !isShooting) {
			// The spread narrows back to the weapon's minimum while the trigger rests.
			int weaponIdx = (int)Global.currentWeaponType;
			int level = Global.equippedWeaponLevels[weaponIdx];
			currentDiffuseRange = Mathf.Max(Global.weaponMinDiffuseRanges[weaponIdx, level], currentDiffuseRange - Global.weaponDiffuseSpeeds[weaponIdx, level] * Time.deltaTime);
		}
	}

	/// <summary>
	/// Called as the play panel slides in: the facing given by InitializeState becomes the centre
	/// of the camera limits, and every equipped weapon starts with a full magazine.
	/// </summary>
	public void Ready() {
		isPlaying = false;
		StopAllCoroutines();
		isShooting = isReloading = false;
		initialAngles = thisTransform.eulerAngles;
		yawAngle = pitchAngle = 0;
		normalFieldOfView = battleScene.mainCamera.fieldOfView;
		for (int idx = 0; idx < (int)Global.WeaponTypes.Count; ++idx) {
			magazineAmmoCounts[idx] = (Global.equippedWeaponLevels[idx] < 0) ? 0 : Mathf.Min(MagazineSize(idx), Global.haveWeaponAmmoCounts[idx]);
		}
		heldWeaponType = Global.currentWeaponType;
		magazineAmmoCounts[(int)heldWeaponType] = Global.remainWeaponAmmoCount;
	}

	public void StartPlay() {
		isPlaying = true;
		// Takes up a weapon changed during Ready, when no input is taken.
		SelectWeapon();
	}

	public void StopPlay() {
		isPlaying = false;
		StopAllCoroutines();
		isShooting = isReloading = false;
		if (Global.currentWeaponType == Global.WeaponTypes.SniperRifle) {
			battleScene.ShowSniperScope(false);
			battleScene.mainCamera.fieldOfView = normalFieldOfView;
		}
	}

	/// <summary>
	/// moveAmount is the swipe step in pixels scaled by 1/ppiRate; x turns right, y turns up.
	/// </summary>
	public void MoveAimPoint(Vector2 moveAmount, bool isFastSwipe) {
		if (!isPlaying) {
			return;
		}
		// The pause slider's sensitivity (0 to 1) picks a rate between the minimum and the maximum.
		float swipeRate = isFastSwipe ?
			Mathf.Lerp(Global.minFastSwipeRate, Global.maxFastSwipeRate, Global.swipeRateSensitivity) :
			Mathf.Lerp(Global.minSlowSwipeRate, Global.maxSlowSwipeRate, Global.swipeRateSensitivity);
		if (Global.currentWeaponType == Global.WeaponTypes.SniperRifle) {
			swipeRate *= Global.sniperSwipeRate;
		}
		// Limits are read as sizes, so they work whether the data gives left and up as negative
		// angles or as positive ones.
		yawAngle = Mathf.Clamp(yawAngle + moveAmount.x * swipeRate, -Mathf.Abs(cameraLeftLimitAngle), Mathf.Abs(cameraRightLimitAngle));
		pitchAngle = Mathf.Clamp(pitchAngle - moveAmount.y * swipeRate, -Mathf.Abs(cameraUpLimitAngle), Mathf.Abs(cameraDownLimitAngle));
		thisTransform.rotation = Quaternion.Euler(initialAngles.x + pitchAngle, initialAngles.y + yawAngle, initialAngles.z);
	}

	public void OnTriggerPulled() {
		if (!isPlaying || isShooting || isReloading || Time.time < nextShotTime) {
			return;
		}
		// The launchers are not allowed indoors, as RefreshWeaponIconsAndButtons tells the player.
		if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange &&
			(Global.currentWeaponType == Global.WeaponTypes.GrenadeLauncher || Global.currentWeaponType == Global.WeaponTypes.RocketLauncher)) {
			return;
		}
		if (Global.remainWeaponAmmoCount <= 0) {
			Global.soundManager.PlayFxSound(Global.soundManager.triggerPullSound);
			OnMagazineEmpty();
			return;
		}
		StartCoroutine(ShootState());
	}

	public void ReloadAmmo() {
		if (!isPlaying || isShooting || isReloading) {
			return;
		}
		int weaponIdx = (int)Global.currentWeaponType;
		// The stock counts the rounds in the magazine too, so there is nothing to load once the
		// magazine holds all it can take from it.
		if (Global.remainWeaponAmmoCount >= Mathf.Min(MagazineSize(weaponIdx), Global.haveWeaponAmmoCounts[weaponIdx])) {
			return;
		}
		StartCoroutine(ReloadState(weaponIdx));
	}

	/// <summary>
	/// Global.currentWeaponType has already been set (and Global.lastWeaponType kept) by the scene.
	/// </summary>
	public void ChangeWeapon() {
		if (!isPlaying) {
			return;
		}
		SelectWeapon();
		nextShotTime = Time.time + Global.ChangeWeaponTime;
		Global.soundManager.PlayFxSound(Global.soundManager.weaponChangeSound);
	}

	private void SelectWeapon() {
		StopAllCoroutines();
		isShooting = isReloading = false;
		magazineAmmoCounts[(int)heldWeaponType] = Global.remainWeaponAmmoCount;
		heldWeaponType = Global.currentWeaponType;
		Global.remainWeaponAmmoCount = magazineAmmoCounts[(int)heldWeaponType];
		currentDiffuseRange = Global.weaponMinDiffuseRanges[(int)heldWeaponType, Global.equippedWeaponLevels[(int)heldWeaponType]];
		bool isSniperRifle = (heldWeaponType == Global.WeaponTypes.SniperRifle);
		battleScene.ShowSniperScope(isSniperRifle);
		battleScene.mainCamera.fieldOfView = isSniperRifle ? Global.sniperGunMainCameraFieldOfView : normalFieldOfView;
		battleScene.RefreshWeaponAmmoCounts();
	}

	/// <summary>
	/// One pull fires a bunch: up to weaponMaxBunchCounts rounds, shotInterval apart. The next pull
	/// is taken after both the shot interval and the bunch interval have passed.
	/// </summary>
	private IEnumerator ShootState() {
		isShooting = true;
		int weaponIdx = (int)Global.currentWeaponType;
		int level = Global.equippedWeaponLevels[weaponIdx];
		Global.remainBunchCount = Mathf.Max(1, Global.weaponMaxBunchCounts[weaponIdx, level]);
		while (Global.remainBunchCount > 0 && Global.remainWeaponAmmoCount > 0) {
			Global.remainBunchCount--;
			// A round leaves both the magazine and the stock, which counts the magazine too.
			Global.remainWeaponAmmoCount--;
			Global.haveWeaponAmmoCounts[weaponIdx] = Mathf.Max(0, Global.haveWeaponAmmoCounts[weaponIdx] - 1);
			battleScene.RefreshWeaponAmmoCounts();
			Fire(weaponIdx, level);
			if (Global.remainBunchCount > 0) {
				yield return new WaitForSeconds(Global.weaponShotIntervalTimes[weaponIdx, level]);
			}
		}
		Global.remainBunchCount = 0;
		nextShotTime = Time.time + Mathf.Max(Global.weaponShotIntervalTimes[weaponIdx, level], Global.weaponBunchIntervalTimes[weaponIdx, level]);
		isShooting = false;
		if (Global.remainWeaponAmmoCount <= 0) {
			OnMagazineEmpty();
		}
	}

	private IEnumerator ReloadState(int weaponIdx) {
		isReloading = true;
		Global.soundManager.PlayFxSound(WeaponSound(weaponIdx, true));
		yield return new WaitForSeconds(Global.weaponReloadTimes[weaponIdx, Global.equippedWeaponLevels[weaponIdx]]);
		Global.remainWeaponAmmoCount = Mathf.Min(MagazineSize(weaponIdx), Global.haveWeaponAmmoCounts[weaponIdx]);
		battleScene.RefreshWeaponAmmoCounts();
		isReloading = false;
	}

	private void OnMagazineEmpty() {
		if (Global.haveWeaponAmmoCounts[(int)Global.currentWeaponType] <= 0) {
			battleScene.ShowNoAmmoText();
		} else if (Global.haveAssistances[(int)Global.AssistanceTypes.AutoReload]) {
			ReloadAmmo();
		} else {
			battleScene.ShowReloadText();
		}
	}

	private void Fire(int weaponIdx, int level) {
		Global.soundManager.PlayFxSound(WeaponSound(weaponIdx, false));
		Global.WeaponTypes weaponType = (Global.WeaponTypes)weaponIdx;
		if (weaponType == Global.WeaponTypes.GrenadeLauncher || weaponType == Global.WeaponTypes.RocketLauncher) {
			Vector3 direction = SpreadDirection();
			Global.sceneController.DeployWarhead(
				weaponType == Global.WeaponTypes.GrenadeLauncher ? Global.WarheadTypes.GrenadeWarhead : Global.WarheadTypes.RocketLauncherWarhead,
				Global.CampTypes.Player, thisTransform.position + direction * MuzzleDistance, Quaternion.LookRotation(direction));
		} else {
			int slugCount = (weaponType == Global.WeaponTypes.ShotGun) ? Global.shotGunSlugCount : 1;
			int killCount = 0;
			for (int slug = 0; slug < slugCount; ++slug) {
				killCount += Shoot(thisTransform.position, SpreadDirection(), Global.weaponDamages[weaponIdx, level], weaponType == Global.WeaponTypes.SniperRifle);
			}
			if (weaponType == Global.WeaponTypes.SniperRifle && killCount >= 3) {
				Global.sceneController.CheckAchievement(Global.AchievementTypes.SniperRifleMultiShotKills3PerOnce);
			}
		}
		// Each round widens the spread by the weapon's diffuse speed, up to its maximum.
		currentDiffuseRange = Mathf.Min(currentDiffuseRange + Global.weaponDiffuseSpeeds[weaponIdx, level], Global.weaponMaxDiffuseRanges[weaponIdx, level]);
	}

	/// <summary>
	/// The aim turned by a random angle (degrees) within the current spread, up and across.
	/// </summary>
	private Vector3 SpreadDirection() {
		return thisTransform.rotation * Quaternion.Euler(Random.Range(-currentDiffuseRange, currentDiffuseRange), Random.Range(-currentDiffuseRange, currentDiffuseRange), 0) * Vector3.forward;
	}

	/// <summary>
	/// Casts one bullet and returns how many enemies it killed. The first collider met takes the
	/// hit; a piercing (sniper) bullet goes on through enemies until something else stops it.
	/// </summary>
	private int Shoot(Vector3 origin, Vector3 direction, float damage, bool isPiercing) {
		List<ShotHit> shotHits = new List<ShotHit>();
		foreach (UnitController enemy in Global.enemyUnitControllerList) {
			// An enemy is met at its nearest collider; the shot is critical if it crosses the head.
			ShotHit shotHit = new ShotHit();
			shotHit.distance = -1;
			shotHit.entity = enemy;
			foreach (Collider col in enemy.colliders) {
				float distance = RayDistance(origin, direction, col);
				if (distance < 0) {
					continue;
				}
				if (shotHit.distance < 0 || distance < shotHit.distance) {
					shotHit.distance = distance;
				}
				if (col.CompareTag("Head")) {
					shotHit.isCritical = true;
				}
			}
			if (shotHit.distance >= 0) {
				shotHits.Add(shotHit);
			}
		}
		foreach (BarrelController barrel in Global.barrelControllerList) {
			// A barrel whose damage collider is on is already bursting.
			if (!barrel.damageCollider.enabled) {
				AddShotHit(shotHits, origin, direction, barrel.bodyCollider, barrel);
			}
		}
		foreach (ItemController item in Global.itemControllerList) {
			AddShotHit(shotHits, origin, direction, item.GetComponent<Collider>(), item);
		}
		foreach (FlyingTargetController flyingTarget in Global.flyingTargetControllerList) {
			AddShotHit(shotHits, origin, direction, flyingTarget.GetComponent<Collider>(), flyingTarget);
		}
		foreach (TargetBoardController targetBoard in Global.targetBoardControllerList) {
			AddShotHit(shotHits, origin, direction, targetBoard.GetComponent<Collider>(), targetBoard);
		}
		foreach (Collider col in Global.stageObstacleColliderList) {
			AddShotHit(shotHits, origin, direction, col, null);
		}
		shotHits.Sort((a, b) => a.distance.CompareTo(b.distance));

		int killCount = 0;
		float maxDistance = (Global.maxAimPointDistance > 0) ? Global.maxAimPointDistance : Mathf.Infinity;
		foreach (ShotHit shotHit in shotHits) {
			if (shotHit.distance > maxDistance) {
				break;
			}
			Vector3 hitPosition = origin + direction * shotHit.distance;
			if (shotHit.entity is UnitController) {
				if (shotHit.entity.OnHit(damage, Global.DamageTypes.Bullet, origin, shotHit.isCritical)) {
					killCount++;
				}
				if (shotHit.isCritical) {
					Global.sceneController.OnEnemyCriticalHitted();
				}
				Global.sceneController.DeployEffect(Global.EffectTypes.BloodSplat, hitPosition, Quaternion.identity);
				if (isPiercing) {
					continue;
				}
			} else if (shotHit.entity != null) {
				shotHit.entity.OnHit(damage, Global.DamageTypes.Bullet, origin, false);
				Global.sceneController.DeployEffect((shotHit.entity is TargetBoardController) ? Global.EffectTypes.TargetBoardSpatter : Global.EffectTypes.BulletSpark, hitPosition, Quaternion.identity);
			} else {
				Global.sceneController.DeployEffect(shotHit.obstacle.CompareTag("Floor") ? Global.EffectTypes.GroundBulletSpatter : Global.EffectTypes.WallSpatter, hitPosition, Quaternion.identity);
			}
			break;
		}
		return killCount;
	}

	private static void AddShotHit(List<ShotHit> shotHits, Vector3 origin, Vector3 direction, Collider col, EntityController entity) {
		float distance = RayDistance(origin, direction, col);
		if (distance >= 0) {
			ShotHit shotHit = new ShotHit();
			shotHit.distance = distance;
			shotHit.entity = entity;
			shotHit.obstacle = col;
			shotHits.Add(shotHit);
		}
	}

	/// <summary>
	/// Slab test of a ray against a collider's world bounds: the distance at which the ray enters
	/// them, or -1 if it misses. Bounds that hold the origin (the post the hero stands in) or lie
	/// behind it do not stop the shot.
	/// </summary>
	private static float RayDistance(Vector3 origin, Vector3 direction, Collider col) {
		if (col == null || !col.enabled) {
			return -1;
		}
		Bounds bounds = col.bounds;
		float enter = -Mathf.Infinity;
		float exit = Mathf.Infinity;
		if (!Slab(origin.x, direction.x, bounds.min.x, bounds.max.x, ref enter, ref exit) ||
			!Slab(origin.y, direction.y, bounds.min.y, bounds.max.y, ref enter, ref exit) ||
			!Slab(origin.z, direction.z, bounds.min.z, bounds.max.z, ref enter, ref exit)) {
			return -1;
		}
		return (enter >= 0 && enter <= exit) ? enter : -1;
	}

	/// <summary>
	/// Narrows [enter, exit] to the stretch of the ray between one pair of bounds planes; false if
	/// the ray runs parallel to them outside the bounds.
	/// </summary>
	private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit) {
		if (Mathf.Abs(direction) < 1e-6f) {
			return (origin >= min && origin <= max);
		}
		float near = (min - origin) / direction;
		float far = (max - origin) / direction;
		enter = Mathf.Max(enter, Mathf.Min(near, far));
		exit = Mathf.Min(exit, Mathf.Max(near, far));
		return true;
	}

	private static int MagazineSize(int weaponIdx) {
		return Global.weaponMaxAmmoCountInMagazines[weaponIdx, Global.equippedWeaponLevels[weaponIdx]];
	}

	private static AudioClip WeaponSound(int weaponIdx, bool isReload) {
		SoundManager s = Global.soundManager;
		AudioClip[] sounds = isReload ?
			new AudioClip[] { s.rifleReloadSound, s.sniperRifleReloadSound, s.shotGunReloadSound, s.machineGunReloadSound, s.grenadeLauncherReloadSound, s.rocketLauncherReloadSound } :
			new AudioClip[] { s.rifleShotSound, s.sniperRifleShotSound, s.shotGunShotSound, s.machineGunShotSound, s.grenadeLauncherShotSound, s.rocketLauncherShotSound };
		return sounds[weaponIdx];
	}
}
