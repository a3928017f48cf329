/*
 * Runs the battle scene's coroutine states and its per-physics-step input handling, with every
 * state sharing the `state` field. ReadyState picks the next state from the stage type, slot,
 * chapter and stage indices, difficulty and a saved tutorial flag. BoobyTrapState,
 * TrapShootingState, ShootingRangeState and BattleTutorialState each run their own phase, and each
 * one ends by passing `state.ToString()` to NextState. FixedUpdate applies queued material colors
 * and counts down the hit sign. In the four play states it also sorts each finger into aiming or
 * other touches and turns aiming swipes into MoveAimPoint calls on heroController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class BattleSceneController : SceneController
{
	protected IEnumerator ReadyState()
	{
		// The filter fades to transparent over 1 second. The 1.2 second wait below lets that fade
		// finish before the filter object is switched off.
		iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 0, "easetype", iTween.EaseType.linear, "time", 1.0f));
		ShowPlayPanel(true);
		heroController.Ready();
		yield return new WaitForSeconds(1.20f);
		panelFilter.gameObject.SetActiveRecursively(false);
		// The stage type decides first. For other stages, the survival slot always goes to Battle.
		// Chapter 0, stage 0 goes to BattleTutorial only on Easy or Normal and only while the
		// saved flag is unset. Example: chapter 0, stage 0 on Hard goes to Battle even if the
		// tutorial was never played.
		if (Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting)
		{
			state = States.TrapShooting;
		}
		else if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange)
		{
			state = States.ShootingRange;
		}
		else
		{
			if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
			{
				state = States.Battle;
			}
			else if (Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0)
			{
				if (Global.currentDifficultyTypes[Global.currentSlotIdx] == Global.DifficultyTypes.Easy || Global.currentDifficultyTypes[Global.currentSlotIdx] == Global.DifficultyTypes.Normal)
				{
					// GetInt falls back to 0 when the key is missing, so a first run reads false
					// and gets the tutorial. The flag is written as 1 only near the end of
					// BattleTutorialState, so leaving the tutorial early keeps it unset.
					if (!Convert.ToBoolean(PlayerPrefs.GetInt("is_tutorial_played", 0)))
					{
						state = States.BattleTutorial;
					}
					else
					{
						state = States.Battle;
					}
				}
				else
				{
					state = States.Battle;
				}
			}
			else
			{
				state = States.Battle;
			}
		}
		// Clears the per-finger aim move counters so no count from an earlier phase carries into
		// play.
		for (int idx = 0; idx < MaxTouchInputCount; ++idx)
		{
			aimMoveCounts[idx] = 0;
		}
		trapPanel.SetActiveRecursively(false);
		pausePanel.SetActiveRecursively(false);
		heroController.StartPlay();
		// Waits one frame after StartPlay before entering the chosen state.
		yield return null;
		NextState(state.ToString());
	}

	protected IEnumerator BoobyTrapState()
	{
		// The gun camera stays off while the trap panel is up. It is turned back on only after the
		// panels and main camera start moving back.
		gunCamera.enabled = false;
		trapPanel.SetActiveRecursively(true);
		trapCompleteButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.TrapMusic);
		iTween.Stop(enemyFlowArrow);
		iTween.MoveBy(enemyFlowArrow, iTween.Hash("y", -0.5f, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", 1.0f));
		// Nothing in this loop changes `state`, so it runs until other code assigns a new state.
		// Until then, currentPlayTime grows by each frame's delta time.
		while (state == States.BoobyTrap)
		{
			currentPlayTime += Time.deltaTime;
			yield return null;
		}
		// Only the campaign's chapter 0, stage 0 resets the hero to lookAroundStartAngle after
		// trap placement.
		if (Global.currentSlotIdx == (int)Global.SlotTypes.Campaign && Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0)
		{
			heroController.transform.rotation = Quaternion.Euler(lookAroundStartAngle);
		}
		fieldGrid.SetActiveRecursively(false);
		// Each panel's running tween is stopped before the slide-out starts, so two tweens never
		// drive the same object. Left and right go to x = -20 and 20, top and bottom to y = 20 and
		// -20, all in local space over PanelMoveTime.
		iTween.Stop(leftTrapPanel);
		iTween.MoveTo(leftTrapPanel, iTween.Hash("x", -20, "islocal", true, "easetype", iTween.EaseType.linear, "time", PanelMoveTime));
		iTween.Stop(rightTrapPanel);
		iTween.MoveTo(rightTrapPanel, iTween.Hash("x", 20, "islocal", true, "easetype", iTween.EaseType.linear, "time", PanelMoveTime));
		iTween.Stop(topTrapPanel);
		iTween.MoveTo(topTrapPanel, iTween.Hash("y", 20, "islocal", true, "easetype", iTween.EaseType.linear, "time", PanelMoveTime));
		iTween.Stop(bottomTrapPanel);
		iTween.MoveTo(bottomTrapPanel, iTween.Hash("y", -20, "islocal", true, "easetype", iTween.EaseType.linear, "time", PanelMoveTime));
		// The main camera moves to the gun camera's local position and zero rotation over 1
		// second. The state switch below does not wait for this tween.
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", gunCameraTransform.localPosition, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
		iTween.RotateTo(mainCamera.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
		gunCamera.enabled = true;
		// `state` was set by whatever ended the wait loop, so this goes to whichever phase that
		// code chose.
		NextState(state.ToString());
	}

	private void FixedUpdate()
	{
		// A queued color change is applied once, to both unit materials and every background
		// material, and then the flag is cleared.
		if (isMaterialColorChanged)
		{
			unitMaterial.color = toUnitColor; 
			eliteUnitMaterial.color = toUnitColor; 
			foreach (var material in battleStageBackgroundMaterials)
			{
				material.color = toBackgroundColor;
			}
			isMaterialColorChanged = false;
		}
		// Inside FixedUpdate, Time.deltaTime is the fixed timestep. The panel is hidden once, on
		// the step where the timer crosses zero. After that the timer stays at or below zero and
		// this block is skipped.
		if (remainHitSignShowTime > 0)
		{
			remainHitSignShowTime -= Time.deltaTime;
			if (remainHitSignShowTime <= 0)
			{
				baseHitSignPanel.SetActiveRecursively(false);
			}
		}
		if (state == States.Battle || state == States.BattleTutorial || state == States.TrapShooting || state == States.ShootingRange)
		{
			// Every finger slot is marked untouched, and then each live touch marks its own slot
			// again. fingerId indexes the per-finger arrays directly, so it must be below their
			// length.
			for (int idx = 0; idx < MaxTouchInputCount; ++idx)
			{
				isToucheds[idx] = false;
			}
			if (Input.touchCount > 0)
			{
				foreach (var touch in Input.touches)
				{
					isToucheds[touch.fingerId] = true;
					if (touch.phase == TouchPhase.Began)
					{
						// aimPointSwipeAreaX is compared against the screen-pixel x. A touch that
						// begins left of it aims, and any other touch is Others. A zero position
						// means no baseline yet.
						if (touch.position.x < aimPointSwipeAreaX)
						{
							touchedTypes[touch.fingerId] = TouchTypes.Aiming;
						}
						else
						{
							touchedTypes[touch.fingerId] = TouchTypes.Others;
						}
						lastTouchedPositions[touch.fingerId] = Vector2.zero;
						++touchedCounts[touch.fingerId];
					}
					else if (touch.phase == TouchPhase.Moved)
					{
						if (touchedTypes[touch.fingerId] == TouchTypes.Aiming)
						{
							// A position of exactly (0,0) counts as having no baseline. The first
							// sample after a reset only records a position and moves nothing.
							if (lastTouchedPositions[touch.fingerId].x == 0 && lastTouchedPositions[touch.fingerId].y == 0)
							{
								lastTouchedPositions[touch.fingerId] = touch.position;
							}
							else
							{
								// Starting from a reset count of 0, Began makes the count 1. The
								// first Moved sample records the baseline and raises the count to
								// 2. The next two Moved samples leave the count at 2 and then 3,
								// neither above 3, so only the fourth Moved sample moves the aim.
								// Movement also stops while the finger is right of the swipe line.
								if (touch.position.x < aimPointSwipeAreaX && touchedCounts[touch.fingerId] > 3)
								{
									// The pixel delta since the last sample is scaled by
									// ppiRateApplyValue. The second argument is true only when
									// that unscaled delta is longer than
									// swipeSpeedClassifyPixelDistanceApplyValue.
									if (Vector2.Distance(touch.position, lastTouchedPositions[touch.fingerId]) > swipeSpeedClassifyPixelDistanceApplyValue)
									{
										heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, true);
									}
									else
									{
										heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, false);
									}
								}
								lastTouchedPositions[touch.fingerId] = touch.position;
							}
							++touchedCounts[touch.fingerId];
						}
						else
						{
							// A touch that began outside the aiming area becomes an aiming touch
							// once it moves into that area. Its baseline and count are reset, so
							// it goes through the same warm-up as a new aiming touch.
							if (touch.position.x < aimPointSwipeAreaX)
							{
								touchedTypes[touch.fingerId] = TouchTypes.Aiming;
								lastTouchedPositions[touch.fingerId] = Vector2.zero;
								touchedCounts[touch.fingerId] = 0;
							}
						}
					}
					else if (touch.phase == TouchPhase.Stationary)
					{
						// Unlike Moved, a Stationary sample has no count gate and does not raise
						// the count. It moves the aim by any delta from the stored baseline.
						if (touchedTypes[touch.fingerId] == TouchTypes.Aiming)
						{
							if (lastTouchedPositions[touch.fingerId].x == 0 && lastTouchedPositions[touch.fingerId].y == 0)
							{
								lastTouchedPositions[touch.fingerId] = touch.position;
							}
							else
							{
								if (Vector2.Distance(touch.position, lastTouchedPositions[touch.fingerId]) > swipeSpeedClassifyPixelDistanceApplyValue)
								{
									heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, true);
								}
								else
								{
									heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, false);
								}
								lastTouchedPositions[touch.fingerId] = touch.position;
							}
						}
						else
						{
							if (touch.position.x < aimPointSwipeAreaX)
							{
								touchedTypes[touch.fingerId] = TouchTypes.Aiming;
								lastTouchedPositions[touch.fingerId] = Vector2.zero;
								touchedCounts[touch.fingerId] = 0;
							}
						}
					}
					else
					{
						// Ended and Canceled touches reset their slot at once. Clearing isToucheds
						// also sends the slot through the reset pass below.
						touchedTypes[touch.fingerId] = TouchTypes.Others;
						lastTouchedPositions[touch.fingerId] = Vector2.zero;
						touchedCounts[touch.fingerId] = 0;
						isToucheds[touch.fingerId] = false;
					}
				}
			}
			// Any slot with no live touch in this step goes back to Others, with no baseline and a
			// zero count.
			for (int idx = 0; idx < MaxTouchInputCount; ++idx)
			{
				if (!isToucheds[idx])
				{
					touchedTypes[idx] = TouchTypes.Others;
					lastTouchedPositions[idx] = Vector2.zero;
					touchedCounts[idx] = 0;
				}
			}
		}
	}

	protected IEnumerator TrapShootingState()
	{
		trapPanel.SetActiveRecursively(false);
		pausePanel.SetActiveRecursively(false);
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);
		remainClayShotTime = 5;
		bool isLeftFirst = false;
		bool isHighShooter = false;
		List<TrapShootingRoundInfo> roundInfoList = Global.currentStageInfo.trapShootingRoundInfoList;
		// Each round works on its own copy of the candidate target types and shows the ready text
		// first. The text fades in over 0.7 s, then after a 1.5 s delay it grows to double size
		// over 1 s and fades out over 0.5 s. The 2 second wait lets the first shot fire just after
		// the fade-out begins.
		for (int roundIdx = 0; roundIdx < roundInfoList.Count; ++roundIdx)
		{
			var roundInfo = roundInfoList[roundIdx];
			List<Global.FlyingTargetTypes> nomineeTargetTypeList = new List<Global.FlyingTargetTypes>(roundInfo.nomineeTargetTypeList);
			readyText.Hide(false); 
			readyText.transform.localScale = new Vector3(1, 1, 1);
			iTween.FadeFrom(readyText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
			iTween.ScaleTo(readyText.gameObject, iTween.Hash("x", 2, "y", 2, "delay", 1.5f, "time", 1));
			iTween.FadeTo(readyText.gameObject, iTween.Hash("alpha", 0, "delay", 1.5f, "time", 0.5f));
			yield return new WaitForSeconds(2.0f);
			for (int shotIdx = 0; shotIdx < roundInfo.numberOfTimes; ++shotIdx)
			{
				// The integer Random.Range leaves out its upper bound, so the index runs from 0 to
				// Count - 1.
				int randomIdx = UnityEngine.Random.Range(0, nomineeTargetTypeList.Count);
				Global.FlyingTargetTypes targetType = nomineeTargetTypeList[randomIdx];
				// Target types are drawn without replacement from a copy of the round's list, so the
				// stage's round data stays whole for a replay. Each list needs at least numberOfTimes
				// entries.
				nomineeTargetTypeList.RemoveAt(randomIdx);
				Debug.Log(targetType);
				// Random.Range(0, 2) returns 0 or 1, so this is a coin flip for which side fires
				// first. A second flip picks shooter 0 (high) or shooter 1 (low).
				isLeftFirst = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
				if (isLeftFirst == true)
				{
					isHighShooter = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
					// The integer ranges leave out their upper bound. A high left shot uses x from
					// -30 to -26 and y from 15 to 29; a low one uses x from -35 to -31 and y = 20.
					// Right-side shots use the same x, with y from -30 to -16 when high or -20
					// when low.
					leftFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter == true ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), isHighShooter == true ? UnityEngine.Random.Range(15, 30) : 20, 0.0f));
					Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
					// Any targetCountAtOnce above 1 gives exactly two launches. The second comes
					// from the other side after roundInfo.interval seconds and uses the same
					// target type.
					if (roundInfo.targetCountAtOnce > 1)
					{
						yield return new WaitForSeconds(roundInfo.interval);
						isHighShooter = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
						rightFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter == true ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), isHighShooter == true ? UnityEngine.Random.Range(-30, -15) : -20, 0.0f));
						Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
					}
				}
				else
				{
					isHighShooter = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
					rightFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter == true ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), isHighShooter == true ? UnityEngine.Random.Range(-30, -15) : -20, 0.0f));
					Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
					if (roundInfo.targetCountAtOnce > 1)
					{
						yield return new WaitForSeconds(roundInfo.interval);
						isHighShooter = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
						leftFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter == true ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), isHighShooter == true ? UnityEngine.Random.Range(15, 30) : 20, 0.0f));
						Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
					}
				}
				// Each shot, or pair of shots, is followed by a 2 second gap.
				yield return new WaitForSeconds(2.0f);
			}
		}
		// After the last round, this checks once a second until no flying targets remain or the
		// state changes. The state is then set to Score either way.
		while (state == States.TrapShooting)
		{
			yield return new WaitForSeconds(1.0f);
			if (Global.flyingTargetControllerList.Count <= 0)
			{
				break;
			}
		}
		state = States.Score;
		NextState(state.ToString());
	}

	protected IEnumerator ShootingRangeState()
	{
		trapPanel.SetActiveRecursively(false);
		pausePanel.SetActiveRecursively(false);
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);
		List<ShootingRangeRoundInfo> roundInfoList = Global.currentStageInfo.shootingRangeRoundInfoList;
		for (int roundIdx = 0; roundIdx < roundInfoList.Count; ++roundIdx)
		{
			// Shooting stays blocked while the boards are placed and the ready text plays. It is
			// unblocked when the boards start moving.
			dontShoot = true;
			var roundInfo = roundInfoList[roundIdx];
			List<Global.TargetBoardTypes> targetTypeList = new List<Global.TargetBoardTypes>();
			// The list holds the bonus boards, then the danger boards, then normal boards to fill
			// totalTargetCount. Example: total 10, bonus 2, danger 1 gives 2 Bonus, 1 Danger and 7
			// Normal. If bonus plus danger is larger than the total, no normal boards are added.
			for (int cnt = 0; cnt < roundInfo.bonusTargetCount; ++cnt)
			{
				targetTypeList.Add(Global.TargetBoardTypes.Bonus);
			}
			for (int cnt = 0; cnt < roundInfo.dangerTargetCount; ++cnt)
			{
				targetTypeList.Add(Global.TargetBoardTypes.Danger);
			}
			for (int cnt = 0; cnt < roundInfo.totalTargetCount - roundInfo.bonusTargetCount - roundInfo.dangerTargetCount; ++cnt)
			{
				targetTypeList.Add(Global.TargetBoardTypes.Normal);
			}
			for (int idx = 0; idx < targetTypeList.Count; ++idx)
			{
				// The row is 0 to 5 and picks one of six appear-point arrays. The column is
				// bounded by the line00 array's length, so every row array needs at least that
				// many points. Each board then appears 2 units further along z.
				int rowIdx = UnityEngine.Random.Range(0, 6);
				int colIdx = UnityEngine.Random.Range(0, targetBoardLine00AppearPoints.Length);
				Vector3 appearPosition = Vector3.zero;
				if (rowIdx == 0)
				{
					appearPosition = targetBoardLine00AppearPoints[colIdx].position;
				}
				else if (rowIdx == 1)
				{
					appearPosition = targetBoardLine01AppearPoints[colIdx].position;
				}
				else if (rowIdx == 2)
				{
					appearPosition = targetBoardLine02AppearPoints[colIdx].position;
				}
				else if (rowIdx == 3)
				{
					appearPosition = targetBoardLine03AppearPoints[colIdx].position;
				}
				else if (rowIdx == 4)
				{
					appearPosition = targetBoardLine04AppearPoints[colIdx].position;
				}
				else if (rowIdx == 5)
				{
					appearPosition = targetBoardLine05AppearPoints[colIdx].position;
				}
				appearPosition += new Vector3(0.0f, 0.0f, 2.0f);
				// A value from 0 to 2 is cast to the action type. If that value matches none of
				// the branches below, time, movement and loops stay at zero.
				Global.TargetBoardActionTypes actionType = (Global.TargetBoardActionTypes)UnityEngine.Random.Range(0, 3);
				float actionTime = 0.0f;
				float moveAmount = 0.0f;
				int loopCount = 0;
				if (actionType == Global.TargetBoardActionTypes.OneWay)
				{
					// A OneWay board runs 4 to 7 seconds and moves 10 to 39 units. Columns above 2
					// move in the negative direction, column 2 gets a random sign, and lower
					// columns move in the positive direction. Example: column 4 with a roll of 25
					// moves -25.
					actionTime = UnityEngine.Random.Range(4, 8);
					moveAmount = UnityEngine.Random.Range(10, 40);
					loopCount = 0;
					if (colIdx > 2)
					{
						moveAmount *= -1.0f;
					}
					else if (colIdx == 2)
					{
						moveAmount *= UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1;
					}
				}
				else if (actionType == Global.TargetBoardActionTypes.UpAndDown)
				{
					// An UpAndDown board runs 3 to 9 seconds with no sideways movement.
					actionTime = UnityEngine.Random.Range(3, 10);
					moveAmount = 0.0f;
					loopCount = 0;
				}
				else if (actionType == Global.TargetBoardActionTypes.ComeAndGo)
				{
					// A ComeAndGo board runs 3 to 5 seconds, moves 10 units either way, and loops
					// 3 or 4 times.
					actionTime = UnityEngine.Random.Range(3, 6);
					moveAmount = 10 * (UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1);
					loopCount = UnityEngine.Random.Range(3, 5);
				}
				DeployTargetBoard(targetTypeList[idx], actionType, moveAmount, actionTime, loopCount, appearPosition, Quaternion.identity);
			}
			readyText.Hide(false);
			readyText.transform.localScale = new Vector3(1, 1, 1);
			iTween.FadeFrom(readyText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
			iTween.ScaleTo(readyText.gameObject, iTween.Hash("x", 2, "y", 2, "delay", 1.5f, "time", 1));
			iTween.FadeTo(readyText.gameObject, iTween.Hash("alpha", 0, "delay", 1.5f, "time", 0.5f));
			yield return new WaitForSeconds(2.0f);
			dontShoot = false;
			// Every deployed board starts moving at once. The round ends when the board list is
			// empty or the state changes.
			for(int idx = 0; idx < Global.targetBoardControllerList.Count; ++idx)
			{
				Global.targetBoardControllerList[idx].doMove = true;
			}
			while (state == States.ShootingRange)
			{
				yield return new WaitForSeconds(1.0f);
				if (Global.targetBoardControllerList.Count <= 0)
				{
					break;
				}
			}
		}
		state = States.Score;
		NextState(state.ToString());
	}

	protected IEnumerator BattleTutorialState()
	{
		// The Tron prefab is loaded from Resources once and reused on later runs.
		if (tronPrefab == null)
		{
			tronPrefab = Resources.Load("Units/Tron");
		}
		// Every control starts disabled, and each step below enables only the control it teaches.
		tntButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		reloadButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		for (int i = 0; i < changeWeaponButtons.Length; ++i)
		{
			changeWeaponButtons[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		// Grants one extra support ammo in slot 1. The block-buster step later waits until this
		// count is at or below supportMaxAmmoCounts[1].
		++Global.haveSupportAmmoCounts[1];
		foreach (var button in supportButtons)
		{
			button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		foreach (var arrow in tutorialArrows)
		{
			arrow.Hide(true);
			iTween.Stop(arrow.gameObject);
			// The arrows bob with ignoretimescale, so they keep animating during the steps that
			// set Time.timeScale to 0.
			iTween.MoveBy(arrow.gameObject, iTween.Hash("x", -2, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "ignoretimescale", true, "time", 0.6f));
		}
		helpBattlePanels[2].SetActiveRecursively(true);
		// A player TNT trap is placed at x = -40. Global.tntControllerList[0] is used later as the
		// spot the Tron must approach.
		Vector3 installPosition = new Vector3(-40.0f, 0, 0);
		DeployTrap(Global.TrapTypes.Tnt, Global.CampTypes.Player, installPosition, Quaternion.identity);
		tutorialText.Hide(false);
		tutorialText.Text = Localize.textTutorialAimAndShotEnemyText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1.0f));
		tutorialArrows[0].Hide(false);
		// Seven ghouls spawn, each at a random depth, with a random wait of 0.5 seconds up to
		// 1.5 seconds between them.
		for(int cnt = 0; cnt < 7; ++cnt)
		{
			// Arrow 0 hides as soon as the magazine is no longer full, which happens after the
			// first shot.
			if (Global.remainWeaponAmmoCount < Global.weaponMaxAmmoCountInMagazines[(int)Global.currentWeaponType, Global.equippedWeaponLevels[(int)Global.currentWeaponType]])
			{
				tutorialArrows[0].Hide(true);
			}
			// z is picked between the backward and forward spawn points. x is
			// zFuncUnitSpawnLeftPoint at that z plus 0 to 49.
			float randomZPosition = UnityEngine.Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z);
			DeployUnit(Global.UnitTypes.Ghoul, 0, Global.CampTypes.Enemy, false, new Vector3(zFuncUnitSpawnLeftPoint(randomZPosition) + UnityEngine.Random.Range(0, 50), 0.0f, randomZPosition), unitSpawnForwardPointTransform.rotation);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
		}
		// These checks run every frame, with no timeout, until the magazine is empty.
		while (true)
		{
			yield return null;
			if (Global.remainWeaponAmmoCount < Global.weaponMaxAmmoCountInMagazines[(int)Global.currentWeaponType, Global.equippedWeaponLevels[(int)Global.currentWeaponType]])
			{
				tutorialArrows[0].Hide(true);
			}
			if (Global.remainWeaponAmmoCount <= 0)
			{
				break;
			}
		}
		tutorialText.Text = Localize.textTutorialReloadAndShotEnemyText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1.0f));
		// The reload step ends as soon as the ammo count is above zero again.
		tutorialArrows[1].Hide(false);
		reloadButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		while (true)
		{
			yield return null;
			if (Global.remainWeaponAmmoCount > 0)
			{
				break;
			}
		}
		tutorialArrows[1].Hide(true);
		Debug.Log("wait until all enemies deaad");
		// The step waits until every enemy is gone before the Tron appears.
		while (true)
		{
			yield return null;
			if (Global.enemyUnitControllerList.Count <= 0)
			{
				break;
			}
		}
		Debug.Log("New enemies appeared");
		yield return new WaitForSeconds(0.7f);
		// The midpoint between the spawn z values is used only to compute x. The Tron itself is
		// placed at z = 0. The tutorial moves on once it is within 15 units of the first TNT.
		var tron = DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false, new Vector3(zFuncUnitSpawnLeftPoint(unitSpawnBackwardPointTransform.position.z + (unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f), 0.0f, 0.0f), unitSpawnForwardPointTransform.rotation);
		while (true)
		{
			yield return null;
			if (Vector3.Distance(tron.transform.position, Global.tntControllerList[0].transform.position) < 15)
			{
				break;
			}
		}
		tutorialText.Text = Localize.textTutorialTriggerTntText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1.0f));
		tutorialArrows[2].Hide(false);
		Debug.Log("trigger tnt");
		tntButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		// Time.timeScale 0 freezes play while the player fires the TNT. It is set again every
		// frame, so play stays frozen until the TNT list is empty. The loop uses `yield return
		// null` because frames still run at time scale 0, while WaitForSeconds uses scaled time.
		Time.timeScale = 0.0f;
		while (true)
		{
			yield return null;
			Time.timeScale = 0.0f;
			if (Global.tntControllerList.Count <= 0)
			{
				break;
			}
		}
		tutorialArrows[2].Hide(true);
		// Time must run again before the WaitForSeconds calls below, or they would never finish.
		Time.timeScale = 1.0f;
		DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false, new Vector3(zFuncUnitSpawnLeftPoint(unitSpawnBackwardPointTransform.position.z + (unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f), 0.0f, 0.0f), unitSpawnForwardPointTransform.rotation);
		yield return new WaitForSeconds(2.0f);
		DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false, new Vector3(zFuncUnitSpawnLeftPoint(unitSpawnBackwardPointTransform.position.z + (unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f), 0.0f, 0.0f), unitSpawnForwardPointTransform.rotation);
		yield return new WaitForSeconds(4.0f);
		Debug.Log("stop timer");
		tutorialText.Text = Localize.textTutorialCallBlockBusterText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1.0f));
		tutorialArrows[3].Hide(false);
		supportButtons[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
		// The freeze lasts until support slot 1's count is at or below its maximum.
		Time.timeScale = 0.0f;
		while (true)
		{
			yield return null;
			Time.timeScale = 0.0f;
			if (Global.haveSupportAmmoCounts[1] <= Global.supportMaxAmmoCounts[1])
			{
				break;
			}
		}
		tutorialArrows[3].Hide(true);
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(10.0f);
		tutorialText.Text = Localize.textTutorialChangeNextWeaponText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		tutorialArrows[4].Hide(false);
		Debug.Log("next weapon");
		changeWeaponButtons[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
		// The weapon type at this moment is saved. The next-weapon wait ends on any change from
		// it, and the saved value is then updated, so the previous-weapon wait detects the switch
		// back.
		var currentWeaponType = Global.currentWeaponType;
		while (true)
		{
			yield return null;
			Time.timeScale = 0.0f;
			if (currentWeaponType != Global.currentWeaponType)
			{
				currentWeaponType = Global.currentWeaponType;
				break;
			}
		}
		Time.timeScale = 1.0f;
		tutorialArrows[4].Hide(true);
		tutorialText.Hide(true);
		yield return new WaitForSeconds(3.0f);
		tutorialText.Hide(false);
		tutorialText.Text = Localize.textTutorialChangePreviousWeaponText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		tutorialArrows[5].Hide(false);
		Debug.Log("previous weapon");
		changeWeaponButtons[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
		while (true)
		{
			yield return null;
			Time.timeScale = 0.0f;
			if (currentWeaponType != Global.currentWeaponType)
			{
				break;
			}
		}
		Time.timeScale = 1.0f;
		tutorialArrows[5].Hide(true);
		tutorialText.Hide(true);
		yield return new WaitForSeconds(3.0f);
		tutorialText.Hide(false);
		tutorialText.Text = Localize.textTutorialUsePauseText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "delay", 4, "ignoretimescale", true, "time", 1.0f));
		// Here Time.timeScale is set to 0 only once, and the loop ends when anything makes it
		// positive again. Only after that is the tutorial flag saved.
		Time.timeScale = 0.0f;
		tutorialArrows[6].Hide(false);
		while (true)
		{
			yield return null;
			if (Time.timeScale > 0.0f)
			{
				break;
			}
		}
		PlayerPrefs.SetInt("is_tutorial_played", 1);
		tutorialArrows[6].Hide(true);
		helpBattlePanels[2].SetActiveRecursively(false);
		yield return new WaitForSeconds(0.6f);
		tutorialText.Text = Localize.textTutorialGoodLuckText;
		iTween.Stop(tutorialText.gameObject);
		iTween.FadeFrom(tutorialText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "ignoretimescale", true, "time", 4.0f));
		Debug.Log("Good luck");
		// Every support button is enabled again before the tutorial hands over to normal Battle
		// after 1 second.
		foreach (var button in supportButtons)
		{
			button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		yield return new WaitForSeconds(1.0f);
		state = States.Battle;
		NextState(state.ToString());
	}
}
