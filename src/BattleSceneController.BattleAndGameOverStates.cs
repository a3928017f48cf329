/*
 * Runs the battle scene's fight as a coroutine and then handles the game over screen. BattleState
 * loops once per frame while the shared state field is Battle. Each pass it ticks HUD timers,
 * cooldowns and the minimap, then checks for defeat and broken defense lines, and spawns enemy
 * waves from the stage's wave list. When it sets state itself it breaks out, and in every case it
 * ends by passing the state's name to NextState. GameOverState saves the weapon and money entries
 * to PlayerPrefs, stops the hero and every enemy, and animates the reward panel. zFunc supplies
 * the spawn line's x for a given z.
 */
using UnityEngine;

public partial class BattleSceneController : SceneController {
	protected System.Collections.IEnumerator BattleState() {
		// The wave spawn window lives outside the loop because it is computed once when a wave
		// starts and reused for every Bat, Ghoul or Warrior of that wave on later frames.
		float unitAppearStartPositionZ = 0;
		float unitAppearEndPositionZ = 0;
		
		System.Collections.Generic.List<UnitController> enemyControllerList = Global.enemyUnitControllerList;
		
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);
		dontShoot = false;

		#region 미니맵 처리를 위하여 유닛 아이콘들을 보관하는 곳.
		float miniMapLeftPositionX = miniMapLeftTopPointTransform.position.x;
		float miniMapRightPositionX = miniMapRightBottomPointTransform.position.x;
		float miniMapTopPositionY = miniMapLeftTopPointTransform.position.y;
		float miniMapBottomPositionY = miniMapRightBottomPointTransform.position.y;
		
		// World x from the spawn point to the front line maps onto the minimap width, and world z
		// across the spawn band maps onto its height. Example: a minimap 2 wide over 400 world
		// units gives 0.005, so an enemy 100 units past the spawn x sits 0.5 right of the
		// minimap's left edge.
		float miniMapHorizontalDistanceUnit = Mathf.Abs(miniMapRightPositionX - miniMapLeftPositionX) /
			Mathf.Abs(Global.frontLinePositionX - unitSpawnForwardPointTransform.position.x);
		float miniMapVerticalDistanceUnit = Mathf.Abs(miniMapTopPositionY - miniMapBottomPositionY) /
			Mathf.Abs(unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z);
		
		float unitSpawnLeftPositionX = unitSpawnForwardPointTransform.position.x;
		float unitSpawnBackwardPositionZ = unitSpawnBackwardPointTransform.position.z;
		float unitSpawnForwardPositionZ = unitSpawnForwardPointTransform.position.z;
		
		// Icons are placed one unit below the top panel's z, at a fixed depth.
		float miniMapIconPositionZ = playPanelTop.transform.position.z - 1;
		
		// The first minimap refresh comes after 1 second and later ones every 0.6 seconds. Because
		// the timer is reset to a positive value, the outer check keeps passing.
		float remainMiniMapRefreshTime = 1;
		#endregion
		
		float remainRecordTimeUpdateTime = 0.1f;
		
		float currentSurvialTime = 0;
		while (state == States.Battle) {
			currentPlayTime += Time.deltaTime;
			currentSurvialTime += Time.deltaTime;
			
			// Rewritten every frame from the live enemy list count.
			unitCountText.text = "unit count : " + enemyControllerList.Count.ToString();
			
			#region 미니맵 처리.
			if(remainMiniMapRefreshTime > 0) {
				remainMiniMapRefreshTime -= Time.deltaTime;
				if(remainMiniMapRefreshTime <= 0) {
					remainMiniMapRefreshTime = 0.6f;
					
					int idx = 0;
					// Icons pair with enemies by list index. Spare icons are hidden, and enemies
					// past the icon count get no icon. Every listed unit must be an
					// EnemyController, or the cast throws.
					foreach(GameObject icon in miniMapUnitIconList) {
						if(Global.enemyUnitControllerList.Count > idx) {
							Vector3 enemyPosition = ((EnemyController)Global.enemyUnitControllerList[idx]).thisTransform.position;
							// Enemies outside the spawn band's z range would fall off the minimap,
							// so their icons are hidden.
							if(enemyPosition.z < unitSpawnBackwardPositionZ || enemyPosition.z > unitSpawnForwardPositionZ) {
								icon.active = false;
							} else {
								icon.active = true;
								icon.transform.position = new Vector3(
									miniMapLeftPositionX + (enemyPosition.x - unitSpawnLeftPositionX) * miniMapHorizontalDistanceUnit,
									miniMapBottomPositionY + (enemyPosition.z - unitSpawnBackwardPositionZ) * miniMapVerticalDistanceUnit,
									miniMapIconPositionZ
								);
							}
						} else {
							icon.active = false;
						}
						
						++idx;
					}
				}
			}
			#endregion
			
			#region 기록 및 베스트 레코드 갱신.
			if(remainRecordTimeUpdateTime > 0) {
    			remainRecordTimeUpdateTime -= Time.deltaTime;
    			if(remainRecordTimeUpdateTime <= 0) {
					currentRecordLabel.Text = string.Format(
						"{0} Kills", totalKillsCountInCurrentStage
					);
    				remainRecordTimeUpdateTime = 0.1f;
    			}
    			
    			// Checked every frame because the timer is always reset above. Once the label says
    			// new best, nothing here changes it back.
    			if(totalKillsCountInCurrentStage > Global.bestKillsCount[Global.currentSlotIdx]) {
    				bestRecordLabel.Text = "BEST RECORD : NEW BEST !";
    			}
			}
			#endregion
			
			#region 콤보 표시 처리.
			if(remainComboWaitTime > 0) {
    			remainComboWaitTime -= Time.deltaTime;
    			// Fires only on the frame the wait crosses zero. Any running tween on the combo
    			// background is stopped, then its y scale shrinks to 0 over 0.3 s.
    			if(remainComboWaitTime <= 0) {
    				iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
    				iTween.ScaleTo(
    					comboBackgrounds[currentComboMsgIdx],
    					iTween.Hash(
    						"y", 0,
    						"easetype", iTween.EaseType.linear,
    						"time", 0.3f
    					)
    				);
    			}
			}
			#endregion
			
			#region 스타 셀 관련.
			if(remainStarShellCoolTime > 0) {
				remainStarShellCoolTime -= Time.deltaTime;
				// The gauge frame counts down with the remaining time, truncated to an int.
				// Example: a step of 10, a 20 s cooldown and 15 s left give frame 7. A slightly
				// negative remainder truncates to 0.
				starShellCoolTimeGauge.SetCurFrame((int)(remainStarShellCoolTime*CoolTimeGaugeStep/Global.starShellCoolTime));
				if(remainStarShellCoolTime <= 0) {
					starShellButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					starShellCoolTimeGauge.StopAnim();
					starShellCoolTimeGauge.Hide(true);
					starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);
					iTween.Stop(starShellButton.gameObject);
					// Scale is reset to 1 before the looping punch. Otherwise it would start from
					// wherever a stopped tween left it.
					starShellButton.transform.localScale = new Vector3(1, 1, 1);
					iTween.PunchScale(
						starShellButton.gameObject,
						iTween.Hash(
							"x", 1.1f,
							"y", 1.1f,
							"looptype", iTween.LoopType.loop,
							"delay", 2.5f,
							"time", 0.7f
						)
					);
				}
			}
			#endregion
			
			#region 서포트 쿨 타임 관련.
			// The same countdown runs for each support type. Each support array must hold at least
			// SupportTypes.Count entries.
			for(int supportType = 0; supportType < (int)Global.SupportTypes.Count; ++supportType) {
				if(remainSupportCoolTimes[supportType] > 0) {
					remainSupportCoolTimes[supportType] -= Time.deltaTime;
					supportCoolTimeGauges[supportType].SetCurFrame((int)(remainSupportCoolTimes[supportType]*CoolTimeGaugeStep/Global.supportCoolTimes[supportType]));
					if(remainSupportCoolTimes[supportType] <= 0) {
						supportButtons[supportType].SetControlState(UIButton.CONTROL_STATE.NORMAL);
						supportCoolTimeGauges[supportType].StopAnim();
						supportCoolTimeGauges[supportType].Hide(true);
						supportCoolTimeGauges[supportType].gameObject.SetActiveRecursively(false);
		            }
				}
			}
			#endregion
			
			// Defeat is checked before defense lines and spawning, so nothing spawns on the losing
			// frame. In Survival one more frame passes and the state becomes Score. In other modes
			// it becomes GameOver. The break skips the loop's final yield.
			if(Global.remainBaseHp <= 0) {
				if(Global.currentSlotIdx == (int)Global.SlotTypes.Survival) {
					// 타임어택 모드에서는 기본 포탑 하나만 남을 때 게임오버가 아닌 넘어감.
					yield return null;
					state = States.Score;
				} else {
					state = States.GameOver;
				}
				break;
			}
			
			#region 방어선 처리.
			// The lines break in order: the second is tested only once the first is broken. At
			// most one line breaks per frame, triggered by the first enemy whose front spot x
			// passes the line. FadeFrom with alpha 0 fades the message in from transparent over
			// 1.5 s.
			if(isSecondDefenseLineBroken == false) {
				if(isFirstDefenseLineBroken == false) {
					foreach(EnemyController enemyController in enemyControllerList) {
						if(enemyController.frontSpot.position.x > Global.firstDefenseLinePositionX) {
							isFirstDefenseLineBroken = true;
							defenseLines[0].SetActiveRecursively(false);
							
							defenseLineBrokenText.Text = Localize.textBattleFirstDefenseLineBroken;
							defenseLineBrokenText.Hide(false);
							iTween.Stop(defenseLineBrokenText.gameObject);
							iTween.FadeFrom(
								defenseLineBrokenText.gameObject,
								iTween.Hash(
									"alpha", 0,
									"amount", 1,
									"easetype", iTween.EaseType.linear,
									"time", 1.5f
								)
							);
							
							break;
						}
					}
				} else {
					foreach(EnemyController enemyController in enemyControllerList) {
						if(enemyController.frontSpot.position.x > Global.secondDefenseLinePositionX) {
							isSecondDefenseLineBroken = true;
							defenseLines[1].SetActiveRecursively(false);
							
							defenseLineBrokenText.Text = Localize.textBattleSecondDefenseLineBroken;
							defenseLineBrokenText.Hide(false);
							iTween.Stop(defenseLineBrokenText.gameObject);
							iTween.FadeFrom(
								defenseLineBrokenText.gameObject,
								iTween.Hash(
									"alpha", 0,
									"amount", 1,
									"easetype", iTween.EaseType.linear,
									"time", 1.5f
								)
							);
							
							break;
						}
					}
				}
			}
			#endregion

			// Once every wave has started, Survival reshuffles the waves and starts again from
			// index 0. Other modes wait until no enemies remain, pause 1.5 s and go to Score.
			if(currentWaveIdx >= totalWaveCount) {
				if(Global.currentSlotIdx == (int)Global.SlotTypes.Survival) {
					// 테스트로 웨이브를 랜덤하게 다시 섞는다.
					int tempFirstIdx = 0;
					// This is a Fisher–Yates shuffle: each index swaps with a random index at or
					// after it. It reorders the shared stage wave list in place, so the new order
					// stays in Global.currentStageInfo.
					while(tempFirstIdx < Global.currentStageInfo.waveInfoList.Count) {
						// The int overload of Random.Range excludes its upper bound, so the count
						// itself is the bound that lets the last index be chosen too.
						int tempSecondIdx = Random.Range(
							tempFirstIdx, Global.currentStageInfo.waveInfoList.Count
						);
						
						WaveInfo tempWave = Global.currentStageInfo.waveInfoList[tempFirstIdx];
						Global.currentStageInfo.waveInfoList[tempFirstIdx] =
							Global.currentStageInfo.waveInfoList[tempSecondIdx];
						Global.currentStageInfo.waveInfoList[tempSecondIdx] = tempWave;

						++tempFirstIdx;
					}
					currentWaveIdx = 0;
				} else if(enemyControllerList.Count == 0) {
					yield return new WaitForSeconds(1.5f);
					state = States.Score;
					break;
				}
			} else {
				remainUnitSpawnTime -= Time.deltaTime;
				
				if(remainUnitSpawnTime <= 0) {
					// When a wave's units are used up, the next wave's type, level and count are
					// loaded. Its units are spread over about 5.5 s: 11 units spawn 0.5 s apart. A
					// wave with a count of 0 stays at 0, so the branch below skips it after a 5.5
					// s wait.
					if(remainWaveUnitCount <= 0) {
						unitTypeInCurrentWave = Global.currentStageInfo.waveInfoList[currentWaveIdx].unitType;
						unitLevelInCurrentWave = Global.currentStageInfo.waveInfoList[currentWaveIdx].unitLevel;
						remainWaveUnitCount =
							Global.currentStageInfo.waveInfoList[currentWaveIdx].unitCount;
						unitAppearIntervalInCurrentWave =
							5.5f/Global.currentStageInfo.waveInfoList[currentWaveIdx].unitCount;
						
						// A window waveAreaWidth wide is centred on a random z in the spawn band
						// and slid back inside if one end sticks out. Example: band 0..100, width
						// 40, seed 10 gives -10..30, shifted to 0..40.
						float unitAppearSeedPositionZ = Random.Range(
							unitSpawnBackwardPointTransform.position.z,
							unitSpawnForwardPointTransform.position.z
						);
						unitAppearStartPositionZ = unitAppearSeedPositionZ - Global.waveAreaWidth*0.5f;
						unitAppearEndPositionZ = unitAppearSeedPositionZ + Global.waveAreaWidth*0.5f;
						
						if(unitAppearStartPositionZ < unitSpawnBackwardPointTransform.position.z) {
							unitAppearEndPositionZ += unitSpawnBackwardPointTransform.position.z -
								unitAppearStartPositionZ;
							unitAppearStartPositionZ = unitSpawnBackwardPointTransform.position.z;
						} else if(unitAppearEndPositionZ > unitSpawnForwardPointTransform.position.z) {
							unitAppearStartPositionZ -= unitAppearEndPositionZ -
								unitSpawnForwardPointTransform.position.z;
							unitAppearEndPositionZ = unitSpawnForwardPointTransform.position.z;
						}
					}
					
					if(remainWaveUnitCount <= 0) {
						currentWaveIdx++;
						remainUnitSpawnTime = 5.5f;
					} else {
						// The int Random.Range excludes 10, so these types have a 1 in 10 chance
						// to be elite. Other types are never elite.
						bool isElite = false;
						switch(unitTypeInCurrentWave) {
							case Global.UnitTypes.Ghoul:
							case Global.UnitTypes.Warrior:
							case Global.UnitTypes.Bomberman:
							case Global.UnitTypes.Tron:
							case Global.UnitTypes.Wizard:
								isElite = Random.Range(0, 10) == 0 ? true : false;
								break;
						}
						
						// Air carriers use the carrier spawn point's x and z at a random height of
						// 40 to 60.
						if(unitTypeInCurrentWave == Global.UnitTypes.AirCarrier) {
							float randomPositionValue = 0;
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									airCarrierSpawnPointTransform.position.x + randomPositionValue,
									Random.Range(40f, 60f),
									airCarrierSpawnPointTransform.position.z
								),
								unitSpawnForwardPointTransform.rotation
							);
						} else if(unitTypeInCurrentWave == Global.UnitTypes.Spider && unitLevelInCurrentWave >= 1) {
							// Level 1 and higher spiders appear on the side wall at a random
							// height between the two side points. Level 0 spiders fall through to
							// the last branch.
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									unitSpawnForwardPointTransform.position.x,
									Random.Range(
										spiderSideSpawnBottomPointTransform.position.y,
										spiderSideSpawnTopPointTransform.position.y
									),
									spiderSideSpawnBottomPointTransform.position.z
								),
								unitSpawnForwardPointTransform.rotation
							);
						} else if(unitTypeInCurrentWave == Global.UnitTypes.Bat) {
							// Bats stay inside the wave window in z, on the spawn line, at a
							// height of 18 to 22.
							float randomPositionValue = Random.Range(
								unitAppearStartPositionZ, unitAppearEndPositionZ
							);
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									zFuncUnitSpawnLeftPoint(randomPositionValue),
									Random.Range(18f, 22f),
									randomPositionValue
								),
								unitSpawnForwardPointTransform.rotation
							);
						} else if(unitTypeInCurrentWave == Global.UnitTypes.Wizard) {
							// 따로 처리한 이유는 2개의 조건에 겹쳐서 언급되었지만, 원하는 조건이
							// 없이 체크해버리기 때문에 따로 처리하는 겁니다.
							float randomPositionValue = Random.Range(
								unitSpawnBackwardPointTransform.position.z,
								unitSpawnForwardPointTransform.position.z
							);
							// Wizards use the whole spawn band in z and a height of 1.
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									zFuncUnitSpawnLeftPoint(randomPositionValue),
									1,
									randomPositionValue
								),
								unitSpawnForwardPointTransform.rotation
							);
						} else if(unitTypeInCurrentWave == Global.UnitTypes.Ghoul ||
								  unitTypeInCurrentWave == Global.UnitTypes.Warrior) {
							// Ghouls and Warriors stay inside the wave window. Ghouls also get up
							// to 60 extra units of +x from the spawn line.
							float randomPositionValue = Random.Range(
								unitAppearStartPositionZ, unitAppearEndPositionZ
							);
							float spawnPositionX = zFuncUnitSpawnLeftPoint(randomPositionValue);
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									unitTypeInCurrentWave == Global.UnitTypes.Ghoul ?
									Random.Range(spawnPositionX, spawnPositionX + 60) :
									spawnPositionX,
									0,
									randomPositionValue
								),
								unitSpawnForwardPointTransform.rotation
							);
						} else {
							// Every other type spawns anywhere across the band, on the spawn line
							// at ground height.
							float randomPositionValue = Random.Range(
								unitSpawnBackwardPointTransform.position.z,
								unitSpawnForwardPointTransform.position.z
							);
							DeployUnit(
								unitTypeInCurrentWave, unitLevelInCurrentWave,
								Global.CampTypes.Enemy, isElite,
								new Vector3(
									zFuncUnitSpawnLeftPoint(randomPositionValue),
									0,
									randomPositionValue
								),
								unitSpawnForwardPointTransform.rotation
							);
						}
						
						// The wave index advances as soon as the last unit spawns, so the next
						// wave starts after one more interval rather than after the 5.5 s pause.
						remainWaveUnitCount--;
						if(remainWaveUnitCount <= 0) {
							currentWaveIdx++;
							remainUnitSpawnTime = unitAppearIntervalInCurrentWave;
							if(Global.currentSlotIdx != (int)Global.SlotTypes.Survival &&
							   Random.Range(0f, 1f) <= Global.coinAppearRatePerWave) {
								// The coin lands between 50 past the backward spawn x and 10 short
								// of the front line, at height 10, at a random z in the band.
								Global.sceneController.DeployItem(
									Global.ItemTypes.Coin,
									new Vector3(
										Random.Range(
											unitSpawnBackwardPointTransform.position.x + 50,
											frontLinePointTransform.position.x - 10
										),
										10,
										Random.Range(
											unitSpawnBackwardPointTransform.position.z,
											unitSpawnForwardPointTransform.position.z
										)
									),
									Quaternion.identity
								);
								
								dropCoinText.Hide(false);
								iTween.Stop(dropCoinText.gameObject);
								iTween.FadeFrom(
									dropCoinText.gameObject,
									iTween.Hash(
										"alpha", 0,
										"amount", 1,
										"easetype", iTween.EaseType.linear,
										"time", 1.5f
									)
								);
							}
						} else {
							remainUnitSpawnTime = unitAppearIntervalInCurrentWave;
						}
					}
				}
			}
			yield return null;
		}

		// Reached both by a break and by the loop condition failing after state was changed
		// elsewhere.
		this.NextState(state.ToString());
	}
	
	
	// xs : x position sprat. unit spawn y start.
	// xe : x position end. unit spawn y end.
	// ys : y position start. unit spawn x start.
	// ye : y position end. unit spawn x end.
	//
	// 도함수는 y증가량 대비 x증가량이다.
	// 따라서 y = (xe - xs)/(ye - ys) * x이고,
	// x절편인 b = xs - ys * (xe - xs)/(ye - ys) 이 된다.
	private float zFuncUnitSpawnLeftPoint(float z) {
		// Gives the x of the line through the forward and backward spawn points at depth z.
		// Enemies on that line start at the band's edge whatever their z.
		return zFunc(unitSpawnForwardPointTransform.position,
			unitSpawnBackwardPointTransform.position, z);
	}
	
	// forward and backward
	private float zFunc(Vector3 f, Vector3 b, float z) {
		// The slope is the change in x per unit of z, taken through point f. Example:
		// f=(10,_,100), b=(30,_,0) gives slope -0.2, and z=50 gives 20. The points must differ in
		// z, or the float division gives Infinity or NaN.
		float slope = (f.x - b.x)/(f.z - b.z);
		
		return slope*(z - f.z) + f.x;
	}

    protected System.Collections.IEnumerator GameOverState() {
		// Keys carry the slot index padded to two digits, so slot 3 writes
		// "last_weapon_type_in_slot_03".
		PlayerPrefs.SetInt(
			"last_weapon_type_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx),
			(int)Global.lastWeaponType
		);
		PlayerPrefs.SetInt(
			"current_weapon_type_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx),
			(int)Global.currentWeaponType
		);

		#region 보상을 준다.
		// The game over reward is added to the slot's total and saved at once.
		Global.totalMoneys[Global.currentSlotIdx] += Global.gameOverRewardMoney;
		PlayerPrefs.SetInt(
			"total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx),
			Global.totalMoneys[Global.currentSlotIdx]
		);
		#endregion
		
		#region 랭킹 가능 여부에 따른 관련 버튼의 최신화.
		// Leaderboard and achievements buttons are usable only when the local Social user has a
		// non-empty id. Otherwise they are hidden and disabled.
		if(Social.localUser.id != string.Empty) {
			leaderboardButton.Hide(false);
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			achievementsButton.Hide(false);
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		} else {
			leaderboardButton.Hide(true);
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			achievementsButton.Hide(true);
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		#endregion
		
		heroController.StopPlay();
		ShowPlayPanel(false);
		
		// Runs from the last index down, which stays valid even if WorkOut removes the entry from
		// the list.
		for(int idx = Global.enemyUnitControllerList.Count-1; idx >= 0; --idx) {
			Global.enemyUnitControllerList[idx].WorkOut();
		}
		
		// 총 획득 금액.
		gameOverRewardMoneyLabel.Hide(true);

		#region 보상을 패널에 보여준다.
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		// A time of 0 with ignoretimescale makes the filter fully opaque at once, even while time
		// is scaled.
		iTween.FadeTo(
			panelFilter.gameObject,
			iTween.Hash(
				"alpha", 1,
				"ignoretimescale", true,
				"time", 0
			)
		);
		
		gameOverPanel.SetActiveRecursively(true);
		
		
		gameOverRewardText.Text = Localize.textBattleTotalReward;

		gameOverRewardMoneyLabel.Text = Global.totalMoneys[Global.currentSlotIdx].ToString();
		gameOverRewardMoneyLabel.Text = "$" + Global.gameOverRewardMoney.ToString();
		gameOverRewardMoneyLabel.Hide(false);
		iTween.Stop(gameOverRewardMoneyLabel.gameObject);
		// MoveFrom slides the label from local x 0 to its current position while it fades in, both
		// over 0.5 s.
		iTween.MoveFrom(
			gameOverRewardMoneyLabel.gameObject,
			iTween.Hash(
				"x", 0,
				"islocal", true,
				"time", 0.5f
			)
		);
		iTween.FadeFrom(
			gameOverRewardMoneyLabel.gameObject,
			iTween.Hash(
				"alpha", 0,
				"time", 0.5f
			)
		);
		// Waits for the reward tweens to finish. The coroutine then ends without calling
		// NextState.
		yield return new WaitForSeconds(0.5f);
		#endregion
		
		yield return null;
	}
}
