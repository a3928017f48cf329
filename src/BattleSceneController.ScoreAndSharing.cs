/*
 * Ends a battle. ScoreState saves lifetime and per-slot progress to PlayerPrefs, then reveals the
 * result panel row by row with iTween slide-and-fade animations. It picks one of three reward
 * schemes by stage type and branches on whether the current slot is survival or campaign. The
 * To…Scene coroutines reset the time scale, fade out and load the next scene, and three of them
 * show a random loading tip first. Sharing to Twitter or Facebook first makes sure the user is
 * logged in, then asks the Android activity for a confirmation dialog; ShowSNSPostUpdate builds
 * the post from the same campaign stage index or survival kill count that ScoreState leaves in
 * Global. The Facebook-page prompt sets facebookPangeLinkClicked before leaving the app, and the
 * next resume reads that flag to check an achievement and move on to the store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleSceneController : SceneController
{
	
	public enum States
	{
		Initialize,
		Ready,
		BoobyTrap,
		Battle,
		BattleTutorial,
		TrapShooting,
		ShootingRange,
		Score,
		GameOver,
		Shop,
	}
	
	/// <summary>
	/// Others is 0 and Aiming is 1, so Count equals 2, the number of touch kinds listed before it.
	/// </summary>
	protected enum TouchTypes
	{
		Others = 0,
		Aiming,
		Count,
	}
	
	/// <summary>
	/// Every PlayerPrefs write in every branch happens before the first yield, so progress is
	/// stored before any animation starts; after that, the panel is staged and each result row
	/// appears 0.5 s after the previous one.
	/// </summary>
	protected IEnumerator ScoreState()
	{
		Debug.Log("BattleScene Score : Enter");
		
		// Lifetime kill totals are saved without a slot suffix; the D2 format pads the index, so
		// trap type 3 is stored under total_trap_03_kills_count.
		for (int typeIdx = 0; typeIdx < (int)Global.TrapTypes.Count; ++typeIdx)
			PlayerPrefs.SetInt("total_trap_" + string.Format("{0:D2}", typeIdx) + "_kills_count", Global.totalTrapKillsCounts[typeIdx]);

		PlayerPrefs.SetInt("total_kills_count", Global.totalKillsCount);
		PlayerPrefs.SetInt("total_head_shot_count", Global.totalHeadShotCount);
		
		// The stage's play time is added onto the slot's running total before saving, so this must
		// run once per stage or the time is counted twice.
		Global.totalPlayTimes[Global.currentSlotIdx] += currentPlayTime;
		PlayerPrefs.SetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalPlayTimes[Global.currentSlotIdx]);
		
		// The index is read here before the campaign increment below, so this fires when a
		// non-survival stage at index 0 of its chapter is cleared.
		if ((Global.currentSlotIdx != (int)Global.SlotTypes.Survival) && (Global.currentStageIdxs[Global.currentSlotIdx] == 0))
		{
			Global.sceneController.CheckAchievement(Global.AchievementTypes.FirstStageClear);
		}
		
		// 사바이벌 모드 기록을 갱신
		if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
		{
			// bestSurvivalTime is written as it stands; this method neither compares nor updates
			// it.
			PlayerPrefs.SetFloat("best_survival_time", Global.bestSurvivalTime);
			
			// The stored best only changes when this run's total is strictly higher; a tie leaves
			// it untouched.
			if (Global.bestKillsCount[Global.currentSlotIdx] < totalKillsCountInCurrentStage)
			{
				Global.bestKillsCount[Global.currentSlotIdx] = totalKillsCountInCurrentStage;
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.bestKillsCount[Global.currentSlotIdx]);
			}
			
			// 서바이벌 모드에서는 PC 파괴와 관계가 없다
			isFirstDefenseLineBroken = true;
			// With both lines marked broken, defenseLineReward below stays 0 in survival.
			isSecondDefenseLineBroken = true;
		}
		// 캠페인 모드 기록을 갱신
		else
		{
			// 다음 미션
			Global.currentStageIdxs[Global.currentSlotIdx]++;
			
			// 업적 
			if (Global.currentStageIdxs[Global.currentSlotIdx] == 20)
			{
				// This fires on the twentieth cleared mission.
				CheckAchievement(Global.AchievementTypes.CompleteMission20);
			}
			// Both achievement checks read the index after the increment and before the chapter
			// rollover below, and that index counts stages within the current chapter only.
			if (Global.currentStageIdxs[Global.currentSlotIdx] == 70)
			{
				CheckAchievement(Global.AchievementTypes.CompleteMission70);		
			}
			// 현재 미션 인덱스를 갱신
			// 마지막 미션을 깼다면 다른 챕터로 미션 인덱스를 초기화한다.
			if (Global.currentStageIdxs[Global.currentSlotIdx] >= Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]].stageInfoList.Count)
			{
				// The rollover fires when the incremented index reaches the chapter's stage count:
				// with 10 stages, clearing index 9 makes it 10, so the chapter index advances and
				// the stage index returns to 0; nothing here bounds the chapter index.
				isChapterCleared = true;
				Debug.Log("chpter cleared");
				
				// 다음 챕터로
				Global.currentChapterIdxs[Global.currentSlotIdx]++;
				Global.currentStageIdxs[Global.currentSlotIdx] = 0;
			}

			// 저장
			PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentChapterIdxs[Global.currentSlotIdx]);
			// Chapter and stage are saved after the rollover, so the stored pair already points at
			// the next mission.
			PlayerPrefs.SetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentStageIdxs[Global.currentSlotIdx]);
			
			// 무기탄창의 탄을 저장
			PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
			
			// Ammo for every weapon, support and trap type is saved per slot with two padded
			// indices, e.g. weapon 2 in slot 1 goes under have_weapon_ammo_count_02_in_slot_01.
			for (int idx = 0; idx < (int)Global.WeaponTypes.Count; ++idx)
				PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", idx) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[idx]);
			for (int idx = 0; idx < (int)Global.SupportTypes.Count; ++idx)
				PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", idx) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[idx]);
			for (int idx = 0; idx < (int)Global.TrapTypes.Count; ++idx)
				PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", idx) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[idx]);
			
			// 획득한 코인을 저장
			// The stage's coins are added to the tokens not yet spent on the store's wheel.
			Global.totalSpinTokenCounts[Global.currentSlotIdx] += gainedCoinCountInCurrentStage;
			// Only campaign slots add gainedCoinCountInCurrentStage to their running total;
			// survival runs skip this.
			PlayerPrefs.SetInt("total_spin_coin_count_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalSpinTokenCounts[Global.currentSlotIdx]);
		}		
		
		// In both modes the last and current weapon types are saved as their enum integer values.
		PlayerPrefs.SetInt("last_weapon_type_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (int)Global.lastWeaponType);
		PlayerPrefs.SetInt("current_weapon_type_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (int)Global.currentWeaponType);		
		
		// The leaderboard and achievements buttons are shown and enabled together when
		// Social.localUser.id is non-empty, and hidden and disabled together otherwise.
		if (Social.localUser.id != string.Empty)
		{
			leaderboardButton.Hide(false);
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			achievementsButton.Hide(false);
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			leaderboardButton.Hide(true);	
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			achievementsButton.Hide(true);	
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		Global.soundManager.PlayFxSound(Global.soundManager.missionCompleted);
		
		heroController.StopPlay();

		ShowPlayPanel(false);
				
		// 적의 정보를 파괴(Bounus에 적합침투 계산을 위해). AI를 stop만 시키면 good이 PC파괴되면서 적유닛이 스톱됬다고 인식한다.
		for (int idx = Global.enemyUnitControllerList.Count - 1; idx >= 0; --idx)
		{
			// Walking the list from the end keeps the loop correct even if WorkOut removes its own
			// controller from Global.enemyUnitControllerList.
			Global.enemyUnitControllerList[idx].WorkOut();
		}		
	
		// 패널 필터 Alpha
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		// With time 0 and ignoretimescale set, the filter reaches full opacity at once, whatever
		// Time.timeScale is.
		iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		
		// 점수 숨김
		foreach (SpriteText s in scoreTexts)
			s.Hide(false);
		// The row headings are shown and their value labels hidden, so each value can be revealed
		// in turn below.
		foreach (SpriteText s in scoreLabels)
			s.Hide(true);
		
		// 버튼 숨김
		continueButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		// The exit buttons stay disabled and hidden until the reveal finishes, where
		// continueButton is re-enabled.
		continueButton.Hide(true);
		survivalRetryButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		survivalRetryButton.Hide(true); 
	
		resultContinueText.Hide(true);
		resultSurvivalRetryText.Hide(true);
		
		// 출력 준비
		
		scorePanel.SetActiveRecursively(true);
		
		snsNoticeText.Text = Localize.textBattleSNSNotice;
		
		// Exactly one of three reward schemes runs: trap shooting pays gold bars, the shooting
		// range pays money per target board, and every other stage pays money and score per kill.
		if (Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting)
		{
			// 보상 황금바
			int gainedGoldBarCount = 0;
			gainedGoldBarCount += normalTargetHitCount * Global.flyingTargetRewardGoldBarCount[(int)Global.FlyingTargetTypes.Normal];
			gainedGoldBarCount += bonusTargetHitCount * Global.flyingTargetRewardGoldBarCount[(int)Global.FlyingTargetTypes.Bonus];
			// Mathf.Clamp checks the lower bound first, so a negative sum becomes 0 and a positive
			// one passes unchanged; e.g. 5 normal hits at 1 bar plus 2 bonus hits at 3 bars give
			// 11.
			gainedGoldBarCount = Mathf.Clamp(gainedGoldBarCount, 0, gainedGoldBarCount);
			
			// 소유 황금바
			Global.totalGoldBarCount += gainedGoldBarCount;
			// Gold bars are one global total with no slot suffix, unlike money.
			PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);

			// Each branch fills the five result slots differently. An empty string keeps a slot
			// blank, and scoreLabels[2] and [3] are never revealed in this mode.
			scoreTexts[0].Text = "Hits";
			scoreTexts[1].Text = "2X";
			scoreTexts[2].Text = string.Empty;
			scoreTexts[3].Text = string.Empty;
			scoreTexts[4].Text = Localize.textBattleTotalReward;
			
			scoreLabels[0].Text = normalTargetHitCount.ToString();
			scoreLabels[0].Hide(false);
			iTween.Stop(scoreLabels[0].gameObject);
			// Each reveal stops leftover tweens on the label, slides it in from local x 0 to its
			// laid-out position and fades it up from alpha 0 over 0.5 s, then waits 0.5 s so the
			// next row starts as this one settles.
			iTween.MoveFrom(scoreLabels[0].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[0].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[1].Text = bonusTargetHitCount.ToString();
			scoreLabels[1].Hide(false);
			iTween.Stop(scoreLabels[1].gameObject);
			iTween.MoveFrom(scoreLabels[1].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[1].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
			yield return new WaitForSeconds(0.5f);

			int rewardGoldBarCount = 0;
			rewardGoldBarCount += normalTargetHitCount * Global.flyingTargetRewardGoldBarCount[(int)Global.FlyingTargetTypes.Normal];
			rewardGoldBarCount += bonusTargetHitCount * Global.flyingTargetRewardGoldBarCount[(int)Global.FlyingTargetTypes.Bonus];
			// This repeats the gainedGoldBarCount formula, so the shown total equals what was
			// added to totalGoldBarCount.
			rewardGoldBarCount = Mathf.Clamp(rewardGoldBarCount, 0, rewardGoldBarCount);

			scoreLabels[4].Text = rewardGoldBarCount.ToString();
			scoreLabels[4].Hide(false);
			iTween.Stop(scoreLabels[4].gameObject);
			iTween.MoveFrom(scoreLabels[4].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[4].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		else if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange)
		{
			int rewardMoney = 0;
			rewardMoney += normalTargetHitCount * Global.targetBoardRewardMoneys[(int)Global.TargetBoardTypes.Normal];
			rewardMoney += bonusTargetHitCount * Global.targetBoardRewardMoneys[(int)Global.TargetBoardTypes.Bonus];
			rewardMoney += dangerTargetHitCount * Global.targetBoardRewardMoneys[(int)Global.TargetBoardTypes.Danger];
			// The clamp keeps a negative total at 0, so this stage can add money but never take it
			// away; e.g. 4 normal, 1 bonus and 2 danger hits at rates 10, 20 and -30 give 40 + 20
			// - 60 = 0.
			rewardMoney = Mathf.Clamp(rewardMoney, 0, rewardMoney);
			Global.totalMoneys[Global.currentSlotIdx] += rewardMoney;
			PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
			
			scoreTexts[0].Text = "Hits";
			scoreTexts[1].Text = "2X Hits";
			scoreTexts[2].Text = "Error";
			scoreTexts[3].Text = string.Empty;
			scoreTexts[4].Text = Localize.textBattleTotalReward;
			
			scoreLabels[0].Text = normalTargetHitCount.ToString();
			scoreLabels[0].Hide(false);
			iTween.Stop(scoreLabels[0].gameObject);
			iTween.MoveFrom(scoreLabels[0].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[0].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[1].Text = bonusTargetHitCount.ToString();
			scoreLabels[1].Hide(false);
			iTween.Stop(scoreLabels[1].gameObject);
			iTween.MoveFrom(scoreLabels[1].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[1].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[2].Text = dangerTargetHitCount.ToString();
			scoreLabels[2].Hide(false);
			iTween.Stop(scoreLabels[2].gameObject);
			iTween.MoveFrom(scoreLabels[2].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[2].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[4].Text = "$" + rewardMoney.ToString();
			scoreLabels[4].Hide(false);
			iTween.Stop(scoreLabels[4].gameObject);
			iTween.MoveFrom(scoreLabels[4].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[4].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		else
		{			
			// 킬 수에 따른 보상금 계산
			int rewardMoney = 0;
			for (int unitType = 0; unitType < (int)Global.UnitTypes.Count; unitType++)
				for (int unitLevel = 0; unitLevel < Global.unitLevelCount; unitLevel++)
				{
					// Money and score depend only on unit type, since every level of a type pays
					// the same rate: 3 level-0 and 2 level-1 kills of type 0 earn 5 ×
					// unitKillRewardMoneys[0].
					rewardMoney += Global.unitKillRewardMoneys[unitType] * killsCountsInCurrentStage[unitType, unitLevel];
					Global.totalScores[Global.currentSlotIdx] += Global.unitKillRewardScores[unitType] * killsCountsInCurrentStage[unitType, unitLevel];
				}
						
			rewardMoney += criticalHitCountInCurrentStage * Global.criticalHitRewardMoney;
			// Score goes straight into Global.totalScores while money collects in rewardMoney; the
			// score is saved below but no panel row shows it.
			Global.totalScores[Global.currentSlotIdx] += criticalHitCountInCurrentStage * Global.criticalHitRewardScore;
			
			// 최대 콤보가 2콤보 이상이라면 그만큼 콤보 보상을 한다.
			if (maxComboCountInCurrentStage >= 2)
			{
				// For a max combo of n ≥ 2, money grows by n × the per-combo amount, while score
				// adds the per-combo score × (0 + 1 + … + n-1); n = 4 gives 4 money units and 6
				// score units, and a max combo below 2 earns nothing.
				for (int cnt = 0; cnt < maxComboCountInCurrentStage; cnt++)
				{
					rewardMoney += Global.maxComboCountRewardMoneyPerOneCombo;
					Global.totalScores[Global.currentSlotIdx] += Global.maxComboCountRewardScorePerOneCombo * cnt;
				}
			}

			// 방어선 보상	
			int defenseLineReward = 0;
			
			// Only one bonus is paid: an intact first line pays the first reward whatever the
			// second did, an intact second line alone pays the second reward, and two broken lines
			// pay 0.
			if (!isFirstDefenseLineBroken || !isSecondDefenseLineBroken)
			{
				// 1차 미파괴
				if (!isFirstDefenseLineBroken)
				{
					defenseLineReward = Global.firstDefenseLineSuccessReward;
				}
				// 2차 미파괴
				else if (!isSecondDefenseLineBroken)
				{
					defenseLineReward = Global.secondDefenseLineSuccessReward;
				}
			}
			rewardMoney += defenseLineReward;
			
			
			// 보상금 지급
			Global.totalMoneys[Global.currentSlotIdx] += rewardMoney;
			PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
			
			// 보상점수 지급
			PlayerPrefs.SetInt("total_score_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalScores[Global.currentSlotIdx]);
			
			
			// 여기서 부터는 카운팅 애니메이션
			scoreTexts[0].Text = Localize.textBattleKills;
			scoreTexts[1].Text = Localize.textBattleCriticalHits;
			scoreTexts[2].Text = Localize.textBattleMaxComboCount;
			scoreTexts[3].Text = Localize.textBattleDefenseLineBonus;
			scoreTexts[4].Text = Localize.textBattleTotalReward;
			
			// 서바이벌이면 보상금 금액, 방어선 보상 금액을 비표시
			if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
			{
				// In survival these two rows are hidden and skipped in the reveal below, yet
				// rewardMoney has still been added to the slot's money above.
				scoreLabels[3].Hide(true);
				scoreTexts[3].Hide(true);
				scoreLabels[4].Hide(true);
				scoreTexts[4].Hide(true);
			}
			
			scoreLabels[0].Text = totalKillsCountInCurrentStage.ToString();
			scoreLabels[0].Hide(false);
			iTween.Stop(scoreLabels[0].gameObject);
			iTween.MoveFrom(scoreLabels[0].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[0].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[1].Text = criticalHitCountInCurrentStage.ToString();
			scoreLabels[1].Hide(false);
			iTween.Stop(scoreLabels[1].gameObject);
			iTween.MoveFrom(scoreLabels[1].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[1].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			scoreLabels[2].Text = maxComboCountInCurrentStage.ToString();
			scoreLabels[2].Hide(false);
			iTween.Stop(scoreLabels[2].gameObject);
			iTween.MoveFrom(scoreLabels[2].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
			iTween.FadeFrom(scoreLabels[2].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
			yield return new WaitForSeconds(0.5f);
			
			// 캠페인 성공한 결과 화면
			if (Global.currentSlotIdx != (int)Global.SlotTypes.Survival)
			{
				// 방어선 보상
				scoreLabels[3].Text = defenseLineReward.ToString();
				// The defense bonus is shown as a bare number, while the total below carries a $
				// prefix.
				scoreLabels[3].Hide(false);
				iTween.Stop(scoreLabels[3].gameObject);
				iTween.MoveFrom(scoreLabels[3].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
				iTween.FadeFrom(scoreLabels[3].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
				yield return new WaitForSeconds(0.5f);
				
				// 보상금 지급
				scoreLabels[4].Text = "$" + rewardMoney.ToString();
				scoreLabels[4].Hide(false);
				iTween.Stop(scoreLabels[4].gameObject);
				iTween.MoveFrom(scoreLabels[4].gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
				iTween.FadeFrom(scoreLabels[4].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));	
				yield return new WaitForSeconds(0.5f);
			}
			// 서바이벌로 인한 결과일 경우 다시 하기에 대한 내용을 표시한다
			else
			{
				// Instead of rows 3 and 4, survival shows the retry button and relabels the
				// continue text with the exit text.
				survivalRetryButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				survivalRetryButton.Hide(false);
				resultSurvivalRetryText.Hide(false);
				
				resultContinueText.Text = Localize.textBattleExit;
			}
		}
		
		// Every branch ends here, so the continue button becomes usable only after the last
		// reveal's wait.
		continueButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		continueButton.Hide(false);
		resultContinueText.Hide(false);
	}

	IEnumerator ToStoreScene()
	{
		// Time.timeScale carries over across scene loads in Unity, so it is reset to 1 before the
		// fade and the load.
		Time.timeScale = 1f;
		yield return StartCoroutine(FadeOutScene());
		
		loadingText.SetActiveRecursively(true);
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		// Random.Range with int bounds excludes the upper bound, so the index lies in 0..Count-1;
		// textTipList needs at least one entry.
		Global.currentTipIdx = Random.Range(0, Localize.textTipList.Count);
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		Application.LoadLevel("StoreScene");
	}
	
	IEnumerator ToBattleScene()
	{
		// This is the same sequence as ToStoreScene, with a different target scene; ToSlotScene
		// below follows it too.
		Time.timeScale = 1f;
		yield return StartCoroutine(FadeOutScene());
		
		loadingText.SetActiveRecursively(true);
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		Global.currentTipIdx = Random.Range(0, Localize.textTipList.Count);
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		Application.LoadLevel("BattleScene");
	}
	
	IEnumerator ToSlotScene()
	{
		Time.timeScale = 1f;
		yield return StartCoroutine(FadeOutScene());
		
		loadingText.SetActiveRecursively(true);
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		Global.currentTipIdx = Random.Range(0, Localize.textTipList.Count);
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		Application.LoadLevel("SlotScene");
	}
	
	IEnumerator ToChapterEndingScene()
	{
		// Unlike the other loaders, this one shows no loading text or tip before the load.
		Time.timeScale = 1f;
		yield return StartCoroutine(FadeOutScene());

		Application.LoadLevel("ChapterEndingScene");
	}
	
	void OnDestroy()
	{
	}		

	
	private void saveSwipeRateSensitivity()
	{
		// The slider's current value becomes the global sensitivity and is saved under
		// swipe_rate_sensitivity.
		Global.swipeRateSensitivity = swipeRateSensitivitySlider.Value;
		PlayerPrefs.SetFloat("swipe_rate_sensitivity", Global.swipeRateSensitivity);
	}
	public void OnTwitterButtonClicked()
	{
		// When logged in, this only asks for a confirmation dialog; the tweet itself is sent by
		// twitterAndroidPostUpdate through ShowSNSPostUpdate.
		if (TwitterAndroid.isLoggedIn())
		{
			ShowSNSConfirmationDialog(Global.SNSType.Twitter);
		}
		else
		{
			TwitterAndroid.showLoginDialog();
		}
	}

	public void OnFacebookButtonClicked()
	{
		if (FacebookAndroid.isSessionValid())
		{
			ShowSNSConfirmationDialog(Global.SNSType.Facebook);
		}
		else
		{
			// Without a valid session this only requests login with the publish, email and
			// birthday permissions; no dialog is shown in this call.
			FacebookAndroid.loginWithRequestedPermissions(new string[]{"publish_stream", "email", "user_birthday"});
		}
	}
	
	private void facebookAndroidShowDialog(Global.SlotTypes slotType)
	{
		Dictionary<string , string> parameters = new Dictionary<string, string>();
		parameters.Add("link", Global.FacebookPageLink);

		// For slot types other than Campaign and Survival, the dictionary gets no name entry.
		switch (slotType)
		{
		case Global.SlotTypes.Campaign:
			// The campaign text gets the difficulty and the stage index after the increment.
			parameters.Add("name", string.Format(Localize.textSNSCommentCampaign, Global.currentDifficultyTypes[Global.currentSlotIdx], Global.currentStageIdxs[Global.currentSlotIdx]));
			break;
		case Global.SlotTypes.Survival:
			parameters.Add("name", string.Format(Localize.textSNSCommentSurvival, totalKillsCountInCurrentStage));
			break;
		}
				
		// 이미지 추가는 되는데 이미지의 크기가 작아서 보기 힘듬
		parameters.Add("picture", "http://images.example/watchtower_share.jpg");
		
		parameters.Add("caption", "by GARVONOR");
		parameters.Add("description", "Watchtower : The Last Stand");
		// The stream.publish dialog opens with the link, name, picture, caption and description
		// collected above.
		FacebookAndroid.showDialog("stream.publish", parameters);
	}
	
	private void twitterAndroidPostUpdate(Global.SlotTypes slotType)
	{
		switch (slotType)
		{
		case Global.SlotTypes.Campaign:
			// The tweet joins four parts with single spaces: the same campaign text as the
			// Facebook post, the localized hashtag text, a fixed credit and a link.
			TwitterAndroid.postUpdate(string.Format("{0} {1} {2} {3}",  
			                                        string.Format(Localize.textSNSCommentCampaign, Global.currentDifficultyTypes[Global.currentSlotIdx], Global.currentStageIdxs[Global.currentSlotIdx]),
			                                        Localize.textSNSCommentTwitterSharpTag,
			                                        "by GARVONOR",
			                                        "http://link.example/watchtower"));
			break;
		case Global.SlotTypes.Survival:
			// Slot types other than these two post nothing.
			TwitterAndroid.postUpdate(string.Format("{0} {1} {2} {3}",  
			                                        string.Format(Localize.textSNSCommentSurvival, totalKillsCountInCurrentStage),
			                                        Localize.textSNSCommentTwitterSharpTag,
			                                        "by GARVONOR",
			                                        "http://link.example/watchtower"));
			break;
		}
	}
	
	public override void ShowSNSConfirmationDialog(Global.SNSType snsType)
	{
		// The SNS type goes to the Java method as its enum name, and the language as its enum name
		// in lower case.
		AndroidManager.Instance.Activity.Call("ShowSNSConfirmationDialog", snsType.ToString(), Global.currentLanguageType.ToString().ToLower());
	}
	
	/// <summary>
	/// currentSlotIdx is compared with the enum values cast to int; a slot that matches neither, or
	/// an SNS type other than Facebook or Twitter, does nothing.
	/// </summary>
	public override void ShowSNSPostUpdate(Global.SNSType snsType)
	{
		// 캠페인
		if (Global.currentSlotIdx == (int)Global.SlotTypes.Campaign)
		{
			if (snsType == Global.SNSType.Facebook)
			{
				facebookAndroidShowDialog(Global.SlotTypes.Campaign);
			}
			else if (snsType == Global.SNSType.Twitter)
			{
				twitterAndroidPostUpdate(Global.SlotTypes.Campaign);
			}
		}
		// 서바이벌 모드
		else if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
		{
			if (snsType == Global.SNSType.Facebook)
			{
				facebookAndroidShowDialog(Global.SlotTypes.Survival);
			}
			else if (snsType == Global.SNSType.Twitter)
			{
				twitterAndroidPostUpdate(Global.SlotTypes.Survival);
			}			
		}
	}
	
	private bool CheckFacebookPageLink()
	{
		// Returns true only when the first slot's stage index is a multiple of
		// facebookPageLinkInterval, no more than interval × facebookPageLinkMaxCount, and
		// isAchieved[0] is false; with interval 5 and max count 3 that is 0, 5, 10 and 15, while
		// 20 fails. The interval must not be 0, since integer modulo by 0 throws.
		if (Global.currentStageIdxs[0] % Global.facebookPageLinkInterval == 0)
		{
			// Max 초과
			if (Global.currentStageIdxs[0] > Global.facebookPageLinkInterval * Global.facebookPageLinkMaxCount)
			{
				return false;
			}
			// 이미 달성
			if (Global.isAchieved[0])
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	private void InitFacebookPageLinkPanel()
	{
		// Clearing the flag means a resume before Visit is pressed does nothing; the panel is
		// filled in and starts hidden.
		facebookPangeLinkClicked = false;
		
		facebookPageLinkVisitText.Text = Localize.textBattleSNSVisit;
		facebookPageLinkCancelText.Text = Localize.textBattleSNSLater;		
		// The description is formatted with the reward amount at index 0 of
		// achievementRewardAmountList.
		facebookPageLinkDescriptionText.Text = string.Format(Localize.textBattleFacebookPageLinkDescription, Global.achievementRewardAmountList[0]);
		
		facebookPageLinkPanel.SetActiveRecursively(false);
	}
	
	private void OpenFacebookPageLinkPanel()
	{
		facebookPageLinkPanel.SetActiveRecursively(true);
	}
	
	private void CloseFacebookPageLinkPanel()
	{
		facebookPageLinkPanel.SetActiveRecursively(false);
		// Closing the panel always leads on to the store scene.
		StartCoroutine(ToStoreScene());
	}
	
	protected override void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume (pauseStatus false) after Visit was pressed checks LikeFacebookPage; the
		// base handler runs after this in every case.
		if (pauseStatus == false)
		{
			if (facebookPangeLinkClicked)
			{
				bool isAchieved = CheckAchievement(Global.AchievementTypes.LikeFacebookPage);	
				StartCoroutine(GoToStoreScene(isAchieved));
			}
		}
		
		base.OnApplicationPause(pauseStatus);
	}
	
	public void OnFacebookPageLinkVisitButtonClicked()
	{
		// The flag is set before GoToFacebookPage so the resume that follows finds it; both
		// handlers also activate lockFilterButton.
		facebookPangeLinkClicked = true;
		lockFilterButton.SetActiveRecursively(true);
		GoToFacebookPage();
	}
	
	public void OnFacebookPageLinkCancelButtonClicked()
	{
		facebookPangeLinkClicked = false;
		lockFilterButton.SetActiveRecursively(true);
		CloseFacebookPageLinkPanel();
	}
	
	IEnumerator GoToStoreScene(bool achieved)
	{
		// It waits one frame first; if the achievement was granted, the panel is hidden and 3.7 s
		// pass before closing, otherwise it closes on the next frame.
		yield return null;
		
		if (achieved)
		{
			facebookPageLinkPanel.SetActiveRecursively(false);
			yield return new WaitForSeconds(3.7f);
		}
		
		CloseFacebookPageLinkPanel();
	}
}
