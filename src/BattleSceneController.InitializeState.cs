/*
 * Prepares a battle scene before play begins. It rebuilds the equipped-weapon list from weapon
 * levels and loads the slot's support and trap counts, base HP and weapon choice from PlayerPrefs
 * into Global. It then resets per-stage counters and the shared Global controller lists, places
 * the hero and switches HUD controls according to the stage type. Battle and NightBattle stages
 * also spawn barrels and create unit, flesh, minimap icon and effect objects ahead of time. After
 * the panels are reset and the HUD readouts refreshed, it plays title fades whose waits depend on
 * slot, chapter and stage, waits for the scene fade-in, and only then applies the chosen state
 * through NextState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleSceneController : SceneController {
	// Use this for initialization
	protected IEnumerator InitializeState () {
		// This is a pixel width that scales with the screen; for example, a 1024-pixel-wide screen
		// and a rate of 0.25 give 256 pixels.
		aimPointSwipeAreaX = Screen.width * AimPointSwipeAreaRate;
		
		// 장착한 무기 리스트를 작성
		equippedWeaponList.Clear();
		
		// Weapons are visited in enum order, so the list follows enum order rather than the order
		// of equipping. A level of -1 or lower means the weapon is not equipped. The fallback
		// further down reads index 0, so at least one weapon must have a level above -1.
		for ( int idx = 0; idx < ( int )Global.WeaponTypes.Count; ++idx ) {
			// For example, levels {2, -1, 0} produce the list [type 0, type 2].
			if ( Global.equippedWeaponLevels[idx] > -1 ) {
				equippedWeaponList.Add( ( Global.WeaponTypes )idx );
			}
		}
		
		// 가졌던 지원품 보유개수를 로드
		for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
			// "{0:D2}" pads to two digits, so support index 3 in slot 1 reads the key
			// "have_support_ammo_count_03_in_slot_01". PlayerPrefs.GetInt returns 0 when the key
			// was never saved.
			Global.haveSupportAmmoCounts[idx] = PlayerPrefs.GetInt( "have_support_ammo_count_" + string.Format( "{0:D2}", idx ) + "_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ) );
		}
		
		// 가졌던 함정 보유개수를 로드
		for ( int idx = 0; idx < ( int )Global.TrapTypes.Count; ++idx ) {
			// This uses the same key pattern as the support counts, with the trap prefix. A
			// missing key yields 0 traps of that type.
			Global.haveTrapAmmoCounts[idx] = PlayerPrefs.GetInt( "have_trap_ammo_count_" + string.Format( "{0:D2}", idx ) + "_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ) );
		}
		
		// 기지 HP의 종류 및 현재값 로드
		Global.currentBaseHpLevel = PlayerPrefs.GetInt( "base_hp_level_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ) );
		// A slot that has never saved this key gets 0.0 from GetFloat.
		Global.remainBaseHp = PlayerPrefs.GetFloat( "remain_base_hp_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ) );
		
		// 마지막 무기와 현재 사용중인 무기 종류를 로드
		Global.lastWeaponType = ( Global.WeaponTypes )PlayerPrefs.GetInt( "last_weapon_type_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 0 );
		// Both weapon reads default to 0, which is the first WeaponTypes value, when the slot has
		// no saved choice.
		Global.currentWeaponType = ( Global.WeaponTypes )PlayerPrefs.GetInt( "current_weapon_type_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 0 );
		// The result is a position in the equipped list, not the enum value. With the list [type
		// 0, type 2], type 2 maps to index 1, and a weapon that is not equipped gives -1.
		selectedIdxInEquippedWeaponList = equippedWeaponList.IndexOf( Global.currentWeaponType ); // 리스트에서의 인덱스를 구한다.
		
		// 사용중인 무기의 유효성 체크
		if ( selectedIdxInEquippedWeaponList == -1 ) {
			// 현재 사용중인 무기가 없다면 리스트의 첫번째 무기로 한다.
			Global.currentWeaponType = equippedWeaponList[0];
			// The index and the type must stay in step, because the magazine fill that follows
			// indexes by currentWeaponType. That fill takes the smaller of the magazine capacity
			// at the equipped level and the carried ammo, so a capacity of 30 with 12 carried
			// loads 12.
			selectedIdxInEquippedWeaponList = 0;
		}
		
		// 현재 사용중인 무기에 따른 장전수
		Global.remainWeaponAmmoCount = Mathf.Min( Global.weaponMaxAmmoCountInMagazines[( int )Global.currentWeaponType,Global.equippedWeaponLevels[( int )Global.currentWeaponType]], Global.haveWeaponAmmoCounts[( int )Global.currentWeaponType] );
		
		// These are instance fields that outlive a single stage, so each one is cleared here.
		// Otherwise values from an earlier run of this coroutine would carry over into the new
		// stage.
		isFirstDefenseLineBroken = false;
		isSecondDefenseLineBroken = false;
		lastKilledFrameCount = 0;
		criticalHitCountInCurrentStage = 0;
		maxComboCountInCurrentStage = 0;
		gainedCoinCountInCurrentStage = 0;
		// The wave total comes from the stage data, and the wave index starts at the first wave.
		totalWaveCount = Global.currentStageInfo.waveInfoList.Count;
		currentWaveIdx = 0;
		totalKillsCountInCurrentStage = 0;
		// This clears the whole kill grid, with one cell for each unit type and level pair.
		for ( int unitType = 0; unitType < ( int )Global.UnitTypes.Count; ++unitType ) {
			for ( int level = 0; level < Global.unitLevelCount; ++level ) {
				killsCountsInCurrentStage[unitType,level] = 0;
			}
		}
		// These lists are static members of Global and are shared across scenes. Clearing them
		// drops any controllers registered by a previous stage, so the new stage starts with empty
		// lists.
		Global.enemyUnitControllerList.Clear();
		Global.tntControllerList.Clear();
		Global.barrelControllerList.Clear();
		Global.mineFieldControllerList.Clear();
		Global.flyingTargetControllerList.Clear();
		Global.targetBoardControllerList.Clear();
		Global.itemControllerList.Clear();
		
		// No traps of any type count as installed at the start of a stage.
		for ( int idx = 0; idx < ( int )Global.TrapTypes.Count; ++idx ) {
			trapInstalledCounts[idx] = 0;
		}
		
		// Target hit counts and the clay-round position restart from zero for each stage.
		normalTargetHitCount = 0;
		bonusTargetHitCount = 0;
		dangerTargetHitCount = 0;
		currentClayRoundIdx = 0;
		currentClayNumberOfTimesInRound = 0;
		remainClayShotTime = 0;
		// The combo timer and the combo count restart together, so no combo carries into the new
		// stage.
		remainComboWaitTime = 0.0f;
		comboCount = 0;
		// The star shell starts absent and with no remaining cooldown.
		Global.isStarShellExist = false;
		remainStarShellCoolTime = 0;
		// Each support type starts with no remaining cooldown.
		for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
			remainSupportCoolTimes[idx] = 0;
		}
		
		Debug.LogWarning( "Current Stage Info : " + Global.currentStageInfo.stageType.ToString() );
		// 스테이지별 컨트롤러의 시작 위치 조정
		if ( Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting ) {
			// Trap shooting uses a fixed hero transform and its own camera limits. Goggles, the
			// support controls, TNT and the star shell are all hidden, disabled and deactivated.
			heroController.transform.position = heroTrapShootingPointTransform.position;
			heroController.transform.rotation = heroTrapShootingPointTransform.rotation;
			heroController.cameraLeftLimitAngle = Global.trapShootingCameraLeftLimitAngle;
			heroController.cameraRightLimitAngle = Global.trapShootingCameraRightLimitAngle;
			heroController.cameraUpLimitAngle = Global.trapShootingCameraUpLimitAngle;
			heroController.cameraDownLimitAngle = Global.trapShootingCameraDownLimitAngle;
			gogglePanel.SetActiveRecursively( false );
			leftGoggleFrame.Hide( true );
			rightGoggleFrame.Hide( true );
			
			// 영점 조준 배경 사판 비활성화
			gunShootingRange.SetActiveRecursively( false );
			
			// Each support control is hidden, set to DISABLED and has its object deactivated. Its
			// cooldown gauge animation is stopped before the gauge is hidden.
			for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
				supportButtons[idx].Hide( true );
				supportButtons[idx].SetControlState( UIButton.CONTROL_STATE.DISABLED );
				supportButtons[idx].gameObject.SetActiveRecursively( false );
				supportCountLabels[idx].Hide( true );
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide( true );
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively( false );
			}
			
			tntButton.Hide( true );
			tntButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			tntButton.gameObject.SetActiveRecursively( false );
			starShellButton.Hide( true );
			starShellButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			starShellButton.gameObject.SetActiveRecursively( false );
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide( true );
			starShellCoolTimeGauge.gameObject.SetActiveRecursively( false );
		}
		else if ( Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange ) {
			// This branch is the same as trap shooting except for the shooting-range transform and
			// camera limits, and the range backdrop, which is switched on here.
			heroController.transform.position = heroShootingRangePointTransform.position;
			heroController.transform.rotation = heroShootingRangePointTransform.rotation;
			heroController.cameraLeftLimitAngle = Global.shootingRangeCameraLeftLimitAngle;
			heroController.cameraRightLimitAngle = Global.shootingRangeCameraRightLimitAngle;
			heroController.cameraUpLimitAngle = Global.shootingRangeCameraUpLimitAngle;
			heroController.cameraDownLimitAngle = Global.shootingRangeCameraDownLimitAngle;
			gogglePanel.SetActiveRecursively( false );
			leftGoggleFrame.Hide( true );
			rightGoggleFrame.Hide( true );
			
			// 영점 조준 배경 사판 활성화
			gunShootingRange.SetActiveRecursively( true );
			
			for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
				supportButtons[idx].Hide( true );
				supportButtons[idx].SetControlState( UIButton.CONTROL_STATE.DISABLED );
				supportButtons[idx].gameObject.SetActiveRecursively( false );
				supportCountLabels[idx].Hide( true );
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide( true );
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively( false );
			}
			
			tntButton.Hide( true );
			tntButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			tntButton.gameObject.SetActiveRecursively( false );
			starShellButton.Hide( true );
			starShellButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			starShellButton.gameObject.SetActiveRecursively( false );
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide( true );
			starShellCoolTimeGauge.gameObject.SetActiveRecursively( false );
		}
		// 야간 전투
		else if ( Global.currentStageInfo.stageType == Global.StageTypes.NightBattle ) {
			// The stage index modulo 2 alternates between two battle spawn points. Stages 0, 2 and
			// 4 use entry 0, and stages 1 and 3 use entry 1. The same index also picks all four
			// camera limit angles.
			heroController.transform.position = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx] % 2].position;
			heroController.transform.rotation = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx] % 2].rotation;
			// LookAt runs after the copied rotation, so the final facing comes from
			// defaultLookAtPointTransform, not from the spawn transform's rotation.
			heroController.transform.LookAt( defaultLookAtPointTransform );
			heroController.cameraLeftLimitAngle = Global.battleCameraLeftLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraRightLimitAngle = Global.battleCameraRightLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraUpLimitAngle = Global.battleCameraUpLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraDownLimitAngle = Global.battleCameraDownLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			// The goggle overlay appears only when the player owns the NightVision assistance.
			// Without it, the overlay is switched off.
			if ( Global.haveAssistances[( int )Global.AssistanceTypes.NightVision] == true ) {
				gogglePanel.SetActiveRecursively( true );
				leftGoggleFrame.Hide( false );
				rightGoggleFrame.Hide( false );
			}
			else {
				gogglePanel.SetActiveRecursively( false );
				leftGoggleFrame.Hide( true );
				rightGoggleFrame.Hide( true );
			}
			
			// 영점 조준 배경 사판 비활성화
			gunShootingRange.SetActiveRecursively( false );
			
			// In night battles the support buttons and count labels are live, while their cooldown
			// gauges stay hidden.
			for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
				supportButtons[idx].Hide( false );
				supportButtons[idx].SetControlState( UIButton.CONTROL_STATE.NORMAL );
				supportButtons[idx].gameObject.SetActiveRecursively( true );
				supportCountLabels[idx].Hide( false );
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide( true );
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively( false );
			}
			
			// Night battles disable TNT and enable the star shell button. The Battle branch does
			// the opposite.
			tntButton.Hide( true );
			tntButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			tntButton.gameObject.SetActiveRecursively( false );
			starShellButton.Hide( false );
			starShellButton.SetControlState( UIButton.CONTROL_STATE.NORMAL );
			starShellButton.gameObject.SetActiveRecursively( true );
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide( true );
			starShellCoolTimeGauge.gameObject.SetActiveRecursively( false );
			
		}
		else if ( Global.currentStageInfo.stageType == Global.StageTypes.Battle ) {
			// The hero placement and camera limits repeat the night-battle logic, including the
			// modulo-2 spawn choice.
			heroController.transform.position = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx] % 2].position;
			heroController.transform.rotation = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx] % 2].rotation;
			heroController.transform.LookAt( defaultLookAtPointTransform );
			heroController.cameraLeftLimitAngle = Global.battleCameraLeftLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraRightLimitAngle = Global.battleCameraRightLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraUpLimitAngle = Global.battleCameraUpLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			heroController.cameraDownLimitAngle = Global.battleCameraDownLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			gogglePanel.SetActiveRecursively( false );
			leftGoggleFrame.Hide( true );
			rightGoggleFrame.Hide( true );
			
			// 영점 조준 배경 사판 비활성화
			gunShootingRange.SetActiveRecursively( false );
			
			for ( int idx = 0; idx < ( int )Global.SupportTypes.Count; ++idx ) {
				supportButtons[idx].Hide( false );
				supportButtons[idx].SetControlState( UIButton.CONTROL_STATE.NORMAL );
				supportButtons[idx].gameObject.SetActiveRecursively( true );
				supportCountLabels[idx].Hide( false );
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide( true );
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively( false );
			}
			
			// Battle stages enable TNT and disable the star shell button and its gauge.
			tntButton.Hide( false );
			tntButton.SetControlState( UIButton.CONTROL_STATE.NORMAL );
			tntButton.gameObject.SetActiveRecursively( true );
			starShellButton.Hide( true );
			starShellButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
			starShellButton.gameObject.SetActiveRecursively( false );
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide( true );
			starShellCoolTimeGauge.gameObject.SetActiveRecursively( false );
		}
		
		// Only Battle and NightBattle stages spawn barrels and create pooled objects. Both bonus
		// stage types skip all of this.
		if ( Global.currentStageInfo.stageType != Global.StageTypes.TrapShooting && Global.currentStageInfo.stageType != Global.StageTypes.ShootingRange ) {
			for ( int idx = 0; idx < Global.currentStageInfo.barrelCount; ++idx ) {
				// Each barrel is instantiated at the origin, and Deploy then moves it. x and z are
				// chosen at random between the two corner transforms, and y is fixed at 0.
				BarrelController barrelController = ( ( GameObject )Instantiate( barrelPrefab, Vector3.zero, Quaternion.identity ) ).GetComponent<BarrelController>();
				barrelController.Deploy( new Vector3( Random.Range( barrelAreaLeftBackwardPointTransoform.position.x, barrelAreaRightForwardPointTransoform.position.x ), 0.0f
					, Random.Range( barrelAreaLeftBackwardPointTransoform.position.z, barrelAreaRightForwardPointTransoform.position.z ) ), Quaternion.identity );
			}
			
			// 필요한 유닛을 미리 로딩
			bool[] haveToPreloadUnits = new bool[( int )Global.UnitTypes.Count];
			// This holds the sum of unitCount for each unit type over all waves. For example, two
			// Ghoul waves of 10 and 15 give 25.
			int[] totalUnitCounts = new int[( int )Global.UnitTypes.Count]; // 유닛별 전체 개수
			// This single pass over the waves both marks the types to load and totals their
			// counts.
			for ( int idx = 0; idx < Global.currentStageInfo.waveInfoList.Count; ++idx ) {
				WaveInfo waveInfo = Global.currentStageInfo.waveInfoList[idx];
				// AirCarrier and Wizard waves also need Spider and Ghoul prefabs, so those are marked
				// even when no wave lists them directly. Their totalUnitCounts stay 0, so they get
				// a prefab but no pooled instances.
				haveToPreloadUnits[( int )waveInfo.unitType] = true;
				if ( waveInfo.unitType == Global.UnitTypes.AirCarrier ) {
					haveToPreloadUnits[( int )Global.UnitTypes.Spider] = true;
				}
				if ( waveInfo.unitType == Global.UnitTypes.Wizard ) {
					haveToPreloadUnits[( int )Global.UnitTypes.Ghoul] = true;
				}
				// 유닛별 전체 개수 카운트
				totalUnitCounts[( int )waveInfo.unitType] += waveInfo.unitCount;
			}
			// Each marked type loads its prefab from Resources under "Units/" plus the type name.
			// Unit types without a case here leave their prefab field unchanged.
			for ( int unitType = 0; unitType < ( int )Global.UnitTypes.Count; ++unitType ) {
				if ( haveToPreloadUnits[unitType] == true ) {
					// 프리팹 설정
					switch ( ( Global.UnitTypes )unitType ) {
					case Global.UnitTypes.Ghoul:
						ghoulPrefab = Resources.Load( "Units/Ghoul" );
						break;
					case Global.UnitTypes.Bat:
						batPrefab = Resources.Load( "Units/Bat" );
						break;
					case Global.UnitTypes.Warrior:
						warriorPrefab = Resources.Load( "Units/Warrior" );
						break;
					case Global.UnitTypes.Mole:
						molePrefab = Resources.Load( "Units/Mole" );
						break;
					case Global.UnitTypes.Wizard:
						wizardPrefab = Resources.Load( "Units/Wizard" );
						break;
					case Global.UnitTypes.Spider:
						spiderPrefab = Resources.Load( "Units/Spider" );
						break;
					case Global.UnitTypes.Bomberman:
						bombermanPrefab = Resources.Load( "Units/Bomberman" );
						break;
					case Global.UnitTypes.AirCarrier:
						airCarrierPrefab = Resources.Load( "Units/AirCarrier" );
						break;
					case Global.UnitTypes.Tron:
						tronPrefab = Resources.Load( "Units/Tron" );
						break;
					case Global.UnitTypes.Scorpion:
						scorpionPrefab = Resources.Load( "Units/Scorpion" );
						break;
					}
					
					// 전체 유닛을 미리 로드
					// 서바이벌 모드는 제외
					if ( Global.currentSlotIdx == ( int )Global.SlotTypes.Survival ) {
						// This continue skips only the pooling loop below, after the prefab has
						// already been loaded, so survival stages still have every needed prefab
						// but start with empty pools.
						continue;
					}
					
					// The pool holds 60% of the stage total, truncated toward zero: 25 units give
					// 15 instances, and 1 unit gives 0. Spider or Ghoul marked only as companions
					// have a total of 0, so they get a prefab but no instances.
					for ( int unitCount = 0; unitCount < ( int )( totalUnitCounts[unitType] * 0.6f ); ++unitCount ) {
						// InstantiateUnit can return null, and the null check skips that instance
						// without stopping the loop.
						GameObject unit = InstantiateUnit( ( Global.UnitTypes )unitType, Vector3.zero, Quaternion.identity );
						if ( unit != null ) {
							UnitController unitController = unit.GetComponent<UnitController>();
							// The type and camp are set before WorkOut, so the object is already
							// labeled as an enemy of the right type when it enters the pool.
							unitController.unitType = ( Global.UnitTypes )unitType;
							unitController.campType = Global.CampTypes.Enemy;
							unitController.WorkOut(); // 풀에 넣여져야 하기 때문에 강제로 WorkOut 호출
						}
					}
				}
			}
			// 필요한 시체를 미리 로딩
			for ( int fleshType = 0; fleshType < ( int )Global.FleshTypes.Count; ++fleshType ) {
				// Three instances are created for each flesh type, whatever units the stage
				// contains.
				for ( int cnt = 0; cnt < 3; ++cnt ) {
					GameObject flesh = InstantiateFlesh( ( Global.FleshTypes )fleshType, Vector3.zero, Quaternion.identity );
					if ( flesh != null ) {
						// The factor multiplies the existing scale. With a prefab scale of 1, each
						// instance ends up between 0.9 and 1.3.
						flesh.transform.localScale *= Random.Range( 0.9f, 1.3f );
						flesh.GetComponent<FleshController>().WorkOut(); // 풀에 넣여져야 하기 때문에 강제로 WorkOut 호출
					}
				}
			}
			
			// 미니맵의 유닛 아이콘 미리 로딩
			for ( int idx = 0; idx < 50; ++idx ) {
				// Fifty minimap icons are created ahead of time. Each renders through uiCamera,
				// starts inactive and is stored in miniMapUnitIconList for later reuse.
				GameObject icon = ( GameObject )Instantiate( miniMapUnitIconPrefab, Vector3.zero, Quaternion.identity );
				icon.GetComponent<PackedSprite>().renderCamera = uiCamera;
				icon.active = false;
				miniMapUnitIconList.Add( icon );
			}
			// 특수 이펙트 강제로 미리 로딩
			DeployEffect( Global.EffectTypes.GroundExplosionSmall, Vector3.zero, Quaternion.identity );
			// Like the ground explosion just before it, each of these effects is deployed once at
			// the origin while the scene is still loading.
			DeployEffect( Global.EffectTypes.BarrelExplosion, Vector3.zero, Quaternion.identity );
			DeployEffect( Global.EffectTypes.RocketLauncherShotSmoke, Vector3.zero, Quaternion.identity );
			DeployEffect( Global.EffectTypes.RocketExplosion, Vector3.zero, Quaternion.identity );
			DeployEffect( Global.EffectTypes.RocketGroundExplosion, Vector3.zero, Quaternion.identity );
		}
		
		// UI 초기화
		pausePanel.SetActiveRecursively( false );
		// All overlay panels start inactive, while the field grid is switched on.
		bonusPanel.SetActiveRecursively( false );
		scorePanel.SetActiveRecursively( false );
		gameOverPanel.SetActiveRecursively( false );
		trapPanel.SetActiveRecursively( false );
		enemyInfoPanel.SetActiveRecursively( false );
		alertPanel.SetActiveRecursively( false );
		// The selection box is parked at Global.hidePosition instead of being deactivated.
		enemySelectedBox.transform.position = Global.hidePosition;
		fieldGrid.SetActiveRecursively( true );
		
		// Every battle help panel and the booby-trap help panel start hidden.
		foreach ( GameObject helpPanel in helpBattlePanels ) {
			helpPanel.SetActiveRecursively( false );
		}
		helpBoobyTrapPanel.SetActiveRecursively( false );
		
		baseHitSignPanel.SetActiveRecursively( false );
		
		// The filter panel is shown and made active before the scene fade-in runs at the end.
		panelFilter.Hide( false );
		panelFilter.gameObject.SetActiveRecursively( true );
		
		// The trap-complete button starts disabled.
		trapCompleteButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		
		// These refresh calls read the values loaded above, so they must come after loading. The
		// weapon refresh receives the current weapon after the fallback to the first equipped
		// weapon.
		RefreshBaseHpInfos();
		RefreshTrapAmmoInfos();
		RefreshSupportAmmoInfos();
		RefreshWeaponAmmoCounts();
		RefreshWeaponIconsAndButtons( Global.currentWeaponType );
		
		// The record labels are shown only in the survival slot.
		if ( Global.currentSlotIdx == ( int )Global.SlotTypes.Survival ) {
			currentRecordLabel.Hide( false );
			bestRecordLabel.Hide( false );
		}
		else {
			currentRecordLabel.Hide( true );
			bestRecordLabel.Hide( true );
		}
		
		// The sniper scope starts hidden.
		ShowSniperScope( false );
		
		// The leaderboard and achievements buttons are hidden and disabled during battle setup.
		leaderboardButton.Hide( true );
		leaderboardButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		achievementsButton.Hide( true );
		achievementsButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		
		// UI 초기화
		chapterNameLabel.Hide( true );
		// The title labels and the ready, go and tutorial prompts all start hidden, so each branch
		// below reveals only the labels it needs.
		stageNameLabel.Hide( true );
		readyText.Hide( true );
		goText.Hide( true );
		tutorialText.Hide( true );
		noAmmoText.gameObject.SetActiveRecursively( false );
		reloadText.gameObject.SetActiveRecursively( false );
		// The play panel stays hidden while the titles and fade-in run.
		ShowPlayPanel( false );
		
		// The loading text and the tip are switched off before the titles appear.
		loadingText.SetActiveRecursively( false );
		tipBackground.gameObject.SetActiveRecursively( false );
		tipText.gameObject.SetActiveRecursively( false );
		
		// Whatever value is chosen here is applied only after the fade-in at the end of the
		// coroutine.
		States toState = States.Battle;
		// The first stage of the first chapter, outside the survival slot, always goes to Ready
		// with titles, whatever its stage type. This check therefore comes before the stage-type
		// branches, and such a stage skips the booby-trap setup even if it is a normal battle.
		if ( Global.currentSlotIdx != ( int )Global.SlotTypes.Survival && Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0 ) {
			toState = States.Ready;
			// 챕터 및 스테이지 이름 정보 갱신
			ChapterInfo chapterInfo = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]];
			// Chapter and stage numbers are shown one-based, so chapter index 0 is displayed as 1,
			// followed by the chapter title.
			chapterNameLabel.Text = Localize.textBattleChapter + " " + ( Global.currentChapterIdxs[Global.currentSlotIdx] + 1 ).ToString() + " " + chapterInfo.title;
			stageNameLabel.Text = Localize.textBattleDay + " " + ( Global.currentStageIdxs[Global.currentSlotIdx] + 1 ).ToString();
			
			chapterNameLabel.Hide( true );
			stageNameLabel.Hide( true );
			// The condition above already requires stage index 0, so this check always passes
			// here. Both titles then show, for a total wait of 2.5 + 2.5 = 5 seconds.
			if ( Global.currentStageIdxs[Global.currentSlotIdx] == 0 ) {
				chapterNameLabel.Hide( false );
				iTween.FadeFrom( chapterNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
				// The fade-out starts after 1.5 s, while the coroutine waits a fixed 2.5
				// s. Changing that delay changes how long the label stays visible, not how long
				// this wait lasts.
				iTween.FadeTo( chapterNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
				// The coroutine waits a fixed 2.5 seconds: the 0.7-second fade-in, the hold until
				// 1.5 seconds, then the 0.7-second fade-out ending at 2.2 seconds.
				yield return new WaitForSeconds( 2.5f );
			}
			stageNameLabel.Hide( false );
			iTween.FadeFrom( stageNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
			iTween.FadeTo( stageNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
			yield return new WaitForSeconds( 2.5f );
			
			trapPanel.SetActiveRecursively( false );
			// The camera jumps to the gun view only after the titles finish.
			mainCamera.transform.position = gunCameraTransform.position;
			mainCamera.transform.rotation = gunCameraTransform.rotation;
		}
		else if ( Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting || Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange ) {
			// Bonus stages show bonusStageText once, with a single 2.5-second wait, instead of the
			// chapter and stage titles.
			toState = States.Ready;
			bonusStageText.Hide( false );
			iTween.FadeFrom( bonusStageText.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
			iTween.FadeTo( bonusStageText.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5, "time", 0.7f ) );
			yield return new WaitForSeconds( 2.5f );
			trapPanel.SetActiveRecursively( false );
			mainCamera.transform.position = gunCameraTransform.position;
			mainCamera.transform.rotation = gunCameraTransform.rotation;
		}
		else if ( Global.currentStageInfo.stageType == Global.StageTypes.NightBattle ) {
			toState = States.Ready;
			// 챕터 및 스테이지 이름 정보 갱신
			ChapterInfo chapterInfo = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]];
			chapterNameLabel.Text = Localize.textBattleChapter + " " + ( Global.currentChapterIdxs[Global.currentSlotIdx] + 1 ).ToString() + " " + chapterInfo.title;
			// The night-battle label is added after a line break in the stage title.
			stageNameLabel.Text = Localize.textBattleDay + " " + ( Global.currentStageIdxs[Global.currentSlotIdx] + 1 ).ToString()
				+ "\n\r" + Localize.textBattleNightBattle;
			
			chapterNameLabel.Hide( true );
			stageNameLabel.Hide( true );
			// The chapter title shows only on the first stage of a chapter. Stage 0 therefore
			// waits 5 seconds in total, and later stages wait 2.5 seconds.
			if ( Global.currentStageIdxs[Global.currentSlotIdx] == 0 ) {
				chapterNameLabel.Hide( false );
				iTween.FadeFrom( chapterNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
				iTween.FadeTo( chapterNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
				yield return new WaitForSeconds( 2.5f );
			}
			stageNameLabel.Hide( false );
			iTween.FadeFrom( stageNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
			iTween.FadeTo( stageNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
			yield return new WaitForSeconds( 2.5f );
			
			trapPanel.SetActiveRecursively( false );
			mainCamera.transform.position = gunCameraTransform.position;
			mainCamera.transform.rotation = gunCameraTransform.rotation;
			
			// 조명탄 버튼은 계속 반짝반짝
			iTween.Stop( starShellButton.gameObject );
			// The scale is reset to 1 after the old tweens stop, so each looping punch starts from
			// unit scale. The punch loop begins 2.5 seconds after this call.
			starShellButton.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			iTween.PunchScale( starShellButton.gameObject, iTween.Hash( "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.loop, "delay", 2.5f, "time", 0.7f ) );
		}
		else {
			// Only a Battle stage that is not the first stage of the game lands here. It goes to
			// trap placement, so the trap panel is opened and reset instead of being hidden.
			toState = States.BoobyTrap;
			// Only the first two trap name slots are filled here, with Mine and TNT.
			trapNameTexts[0].Text = Localize.textBattleMine;
			trapNameTexts[1].Text = Localize.textBattleTnt;
			noteCommentLabel.Text = Localize.textBattleTrapNoteComment;
			trapDamageText.Text = Localize.textBattleTrapDamage + ":";
			// 챕터 및 스테이지 이름 정보 갱신
			ChapterInfo chapterInfo = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]];
			chapterNameLabel.Text = Localize.textBattleChapter + " " + ( Global.currentChapterIdxs[Global.currentSlotIdx] + 1 ).ToString() + " " + chapterInfo.title;
			stageNameLabel.Text = Localize.textBattleDay + " " + ( Global.currentStageIdxs[Global.currentSlotIdx] + 1 ).ToString();
			
			chapterNameLabel.Hide( true );
			stageNameLabel.Hide( true );
			// Survival battles skip the chapter and stage titles entirely and go straight
			// to trap placement.
			if ( Global.currentSlotIdx != ( int )Global.SlotTypes.Survival ) {
				// Outside survival, the chapter title shows only when the stage index is 0, and
				// the stage title always follows. That gives 5 or 2.5 seconds of titles.
				if ( Global.currentStageIdxs[Global.currentSlotIdx] == 0 ) {
					chapterNameLabel.Hide( false );
					iTween.FadeFrom( chapterNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
					iTween.FadeTo( chapterNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
					yield return new WaitForSeconds( 2.5f );
				}
				stageNameLabel.Hide( false );
				iTween.FadeFrom( stageNameLabel.gameObject, iTween.Hash( "alpha", 1, "amount", 0, "time", 0.7f ) );
				iTween.FadeTo( stageNameLabel.gameObject, iTween.Hash( "alpha", 0, "delay", 1.5f, "time", 0.7f ) );
				yield return new WaitForSeconds( 2.5f );
			}
			// The trap panel opens here, and its four side panels are moved back to their local
			// origin.
			trapPanel.SetActiveRecursively( true );
			leftTrapPanel.transform.localPosition = Vector3.zero;
			rightTrapPanel.transform.localPosition = Vector3.zero;
			topTrapPanel.transform.localPosition = Vector3.zero;
			bottomTrapPanel.transform.localPosition = Vector3.zero;
			// Mine is the default selection, and ShowSelectedTrap must run after it is set so the
			// panel shows the selected trap.
			selectedTrapType = Global.TrapTypes.Mine;
			ShowSelectedTrap();
		}
		
		// Setup waits for FadeInScene to finish before any state is applied.
		yield return StartCoroutine( FadeInScene() ); // Fade In
		// The new state is stored first, and its enum name is then passed to NextState.
		state = toState;
		NextState( state.ToString() );
	}
}
