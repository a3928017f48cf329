/*
 * Handles the battle scene's button clicks, the gameplay event callbacks and the spawning of
 * units, traps, targets, items, warheads and gibs. The event callbacks check the shared `state`
 * field and record per-stage statistics such as kills, combos, critical hits, coins and target
 * hits. They then replay short iTween animations on HUD objects. Pause sets `Time.timeScale` to 0,
 * and resume or restart sets it back to 1. The `Deploy*` methods first take a matching object from
 * a Global "nominee" list and instantiate a prefab only when none matches. Each then sets the
 * object's type fields before calling its `Deploy`, so the object starts with the new values.
 */
using UnityEngine;
using System.Collections;

public partial class BattleSceneController : SceneController
{
    /// <summary>
    /// Turns the trap-placement grid into scene objects and ends the trap phase by moving to Ready.
    /// Cells with no install flag are skipped. Mine cells instantiate `mineFieldPrefab` directly
    /// with the forward spawn rotation. TNT cells go through `DeployTrap` as a player-camp trap
    /// with no rotation. For example, cell (2, 1) with TNT spawns at X 0 and Z equal to the
    /// backward point's Z plus 30.
    /// </summary>
    public void OnTrapCompletedButtonClicked()
    {
        // The grid is only committed during the BoobyTrap phase, so a repeated click after the
        // state changes does nothing.
        if (state != States.BoobyTrap)
            return;

        for (int i = 0; i < TrapRowCount; i++)
        {
            for (int j = 0; j < TrapColumnCount; j++)
            {
                if (trapInstallMap[i, j] == false)
                    continue;

                // Grid cell (i, j) maps to world X = i * 20 - 40 and Z = backward
                // spawn Z + j * 20 + 10.
                Vector3 spawnPos = new Vector3(i * 20 - 40, 0, unitSpawnBackwardPointTransform.position.z + j * 20 + 10f);
                switch (trapInstallTypeMap[i, j])
                {
                    case Global.TrapTypes.Mine:
                        Instantiate(mineFieldPrefab, spawnPos, unitSpawnForwardPointTransform.rotation);
                        break;
                    case Global.TrapTypes.Tnt:
                        DeployTrap(Global.TrapTypes.Tnt, Global.CampTypes.Player, spawnPos, Quaternion.identity);
                        break;
                }

            }//for (int j = 0; j < TrapColumnCount; j++)
        }//for (int i = 0; i < TrapRowCount; i++)

        // Moving to Ready after spawning stops a second click from spawning the same traps again.
        state = States.Ready;
        Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
    }

    /// <summary>
    /// Opens the pause menu and freezes gameplay. It does this only in the four playable states, so
    /// the menu can't open over the trap phase or a result screen.
    /// </summary>
    public void OnPauseButtonClicked()
    {
        if (state != States.Battle && state != States.BattleTutorial && state != States.TrapShooting && state != States.ShootingRange)
            return;
        
        pausePanel.SetActiveRecursively(true);
        // Shows the saved swipe sensitivity on the slider. `saveSwipeRateSensitivity` reads it
        // back on resume, exit, restart or device back.
        swipeRateSensitivitySlider.Value = Global.swipeRateSensitivity;

        // 게임 화면 안취 되도록
        panelFilter.Hide(false);
        panelFilter.gameObject.SetActiveRecursively(true);
        // The fade has zero duration and ignores the time scale. This lets the filter reach full
        // alpha even though `timeScale` is set to 0 a few lines later.
        iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));


        // Reloads the audio and vibration settings before the toggles are set from them, so the
        // toggles show the stored values.
        Global.LoadBgmVolume();
        Global.LoadFxVolume();
        Global.LoadVibrate();
        
        // Only a volume of exactly 1 shows "On". Any other value, such as 0.5, shows "Off".
        if (Global.bgmVolume == 1)
            bgmButton.SetToggleState("On");
        else
            bgmButton.SetToggleState("Off");

        if (Global.fxVolume == 1)
            fxButton.SetToggleState("On");
        else
            fxButton.SetToggleState("Off");

        if (Global.isVibrate == true)
            vibrateButton.SetToggleState("On");
        else
            vibrateButton.SetToggleState("Off");


        // A time scale of 0 stops scaled time, so physics, scaled tweens and time-scaled timers
        // halt until resume sets it back to 1.
        Time.timeScale = 0;


        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    /// <summary>
    /// Reverses the pause: it hides the filter and panel, saves the slider value and restores
    /// normal time. It has no state check, which lets the device back button call it whenever the
    /// panel is active.
    /// </summary>
    public void OnResumeButtonClicked()
    {
        panelFilter.Hide(true);
        panelFilter.gameObject.SetActiveRecursively(false);
        pausePanel.SetActiveRecursively(false);
        saveSwipeRateSensitivity();
        Time.timeScale = 1;

        Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
    }

    /// <summary>
    /// Picks the next scene in priority order. A cleared chapter goes to the ending. Otherwise
    /// survival mode goes back to slot selection. Otherwise, if `CheckFacebookPageLink` agrees, the
    /// link panel opens. Failing all of these, it goes to the store.
    /// </summary>
    public void OnContinueButtonClicked()
    {
        if (isChapterCleared)
            StartCoroutine(ToChapterEndingScene());
        else if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
            StartCoroutine(ToSlotScene());
        else if (CheckFacebookPageLink())
            OpenFacebookPageLinkPanel();
        else
            StartCoroutine(ToStoreScene());

        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    public void OnSurvivalRertyButtoonClicked()
    {
        StartCoroutine(ToBattleScene());

        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }
    
    public void OnExitButtonClicked()
    {
        StartCoroutine(ToSlotScene());
        saveSwipeRateSensitivity();

        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    /// <summary>
    /// Resets the time scale before reloading, because `Time.timeScale` is global in Unity and
    /// would stay at 0 after a restart from the pause menu.
    /// </summary>
    public void OnRestartButtonClicked()
    {
        Time.timeScale = 1;
        saveSwipeRateSensitivity();
        // Reloads the battle scene by name rather than through a transition coroutine.
        Application.LoadLevel("BattleScene");

        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    public void OnTryAgainButtonClicked()
    {
        StartCoroutine(ToStoreScene());

        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }    
    
    /// <summary>
    /// During trap placement the device back button leaves the scene at once. Even then, execution
    /// continues to the pause toggle below. With the pause panel hidden, `OnPauseButtonClicked`
    /// returns straight away because BoobyTrap fails its state check.
    /// </summary>
    public override void OnDeviceBackButtonClicked()
    {
        if (state == States.BoobyTrap)
        {
            // 함정깔기 취소 버튼 비활성화
            lockFilterButton.SetActiveRecursively(true);

            // 함정깔기씬에서 뒤로가기를 눌렀을 경우는 바로 나가기
            if (Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
                StartCoroutine(ToSlotScene());
            else
                StartCoroutine(ToStoreScene());
        }

        // Toggles pause. If the panel is active the button acts as resume, otherwise as pause.
        if (pausePanel.active == true)
        {
            OnResumeButtonClicked();
            saveSwipeRateSensitivity();
        }
        else
        {
            OnPauseButtonClicked();
        }
    }


    /// <summary>
    /// Only coins have an effect. Any other item type is ignored.
    /// </summary>
    public override void OnItemGet(Global.ItemTypes itemType)
    {
        switch (itemType)
        {
            case Global.ItemTypes.Coin:
                {
                    earnedCoinText.Hide(false);
                    // Stops any fade still running so that each coin restarts the 1.5-second
                    // fade-in from alpha 0 instead of stacking tweens.
                    iTween.Stop(earnedCoinText.gameObject);
                    iTween.FadeFrom(earnedCoinText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "easetype", iTween.EaseType.linear, "time", 1.5f));
                    gainedCoinCountInCurrentStage++;
                }
                break;
        }

    }

    /// <summary>
    /// Base HP drops only during the Battle state. The hit sign appears in every state.
    /// </summary>
    public override void OnDamaged(float damage)
    {
        // 적이 아군 본진에 미사일을 맞췄을때만
        if (state == States.Battle)
        {
            // 아군 본진 HP 갱신
            Global.remainBaseHp = Mathf.Clamp(Global.remainBaseHp - damage, 0, Global.remainBaseHp);
            // The clamp's upper bound is the current HP, so damage can only lower it. For example,
            // HP 50 with damage 80 gives 0, and damage -10 still gives 50.
            RefreshBaseHpInfos();
        }
        
        // 본진 hit 마크 보여주기
        baseHitSignPanel.SetActiveRecursively(true);
        // Starts a 0.1-second display time for the hit sign that has just been activated.
        remainHitSignShowTime = 0.1f;
    }

    public override void OnEnemyCriticalHitted()
    {
        if (state != States.Battle)
            return;

        criticalHitCountInCurrentStage++;
        ShowCriticalHitMessage();
    }

    /// <summary>
    /// Counts every kill outside the frame check, but counts each frame only once toward the combo.
    /// Kills in the same frame, for example from one explosion, all go into the per-type, per-level
    /// and total tallies. `killsCountsInCurrentStage` must be large enough for every unit type and
    /// level index.
    /// </summary>
    public override void OnEnemyKilled(Global.UnitTypes unitType, int unitLevel)
    {
        if (state != States.Battle)
            return;

        killsCountsInCurrentStage[(int)unitType, unitLevel]++;
        totalKillsCountInCurrentStage++;

        // 해당 프레임에 죽지 않았을때만
        if (lastKilledFrameCount != Time.frameCount)
        {
            // Example: with the combo timer expired, kills on frames 100, 100 and 105 (still
            // inside `ComboWaitTime`) give a combo of 1, then a skip for the second kill, then 2.
            // The combo message first appears on that third kill.
            lastKilledFrameCount = Time.frameCount;

            // 콤보 체크
            if (remainComboWaitTime > 0)
            {
                comboCount++;
                // The maximum only changes when a combo grows, so a stage whose kills never chain
                // keeps its starting maximum.
                maxComboCountInCurrentStage = Mathf.Max(comboCount, maxComboCountInCurrentStage);
            }
            else
            {
                comboCount = 1;
            }
            // Each counted kill resets the window to the full `ComboWaitTime`, so a chain
            // continues while kills keep coming within that time.
            remainComboWaitTime = ComboWaitTime;
            
            // 콤보 보여주기
            if (comboCount > 1)
            {
                ShowComboMessage();

                // The achievement checks run on every counted kill at or above the threshold, not
                // only on the kill that first reaches it.
                if (comboCount >= 10)
                {
                    Debug.LogWarning("MaxComboCount 10 !!!!!!!!!!");
                    CheckAchievement(Global.AchievementTypes.MaxComboCount10);

                    if (comboCount >= 40)
                        CheckAchievement(Global.AchievementTypes.MaxComboCount40);
                }
            }
        }
    }

    /// <summary>
    /// Flying targets and target boards add to the same normal and bonus hit counters. Only boards
    /// have a danger counter.
    /// </summary>
    public override void OnFlyingTargetHitted(Global.FlyingTargetTypes targetType)
    {
        switch (targetType)
        {
            case Global.FlyingTargetTypes.Normal: normalTargetHitCount++; break;
            case Global.FlyingTargetTypes.Bonus: bonusTargetHitCount++; break;
        }
    }

    public override void OnTargetBoardHitted(Global.TargetBoardTypes targetType)
    {
        switch (targetType)
        {
            case Global.TargetBoardTypes.Normal: normalTargetHitCount++; break;
            case Global.TargetBoardTypes.Bonus: bonusTargetHitCount++; break;
            case Global.TargetBoardTypes.Danger: dangerTargetHitCount++; break;
        }
    }

    public override void OnFlyingTargetMissed()
    {
        
    }
    
    /// <summary>
    /// Stops any running tweens on the background and its children, then resets its scale. Without
    /// the reset, a punch started mid-animation would begin from a distorted scale. After that it
    /// plays a 0.5-second punch, then a 0.6-second fade that starts after a 0.5-second delay.
    /// </summary>
    public override void ShowOneShotMultiHitMessage(int multiHitCount)
    {
        if (state != States.Battle)
            return;

        iTween.Stop(multiHitBackground, true);
        multiHitBackground.transform.localScale = new Vector3(1, 1, 1);

        iTween.PunchScale(multiHitBackground, iTween.Hash("amount", new Vector3(0.4f, 0.4f, 0), "time", 0.5f));
        iTween.FadeFrom(multiHitBackground, iTween.Hash("alpha", 0, "amount", 1, "includechildren", true, "delay", 0.5f, "time", 0.6f));
    }
    
    public override void ShowCriticalHitMessage()
    {
        if (state != States.Battle)
            return;

        iTween.Stop(criticalHitBackground, true);
        criticalHitBackground.transform.localScale = new Vector3(1, 1, 1);

        iTween.PunchScale(criticalHitBackground, iTween.Hash("amount", new Vector3(0.4f, 0.4f, 0), "time", 0.5f));
        iTween.FadeFrom(criticalHitBackground, iTween.Hash("alpha", 0, "amount", 1, "includechildren", true, "delay", 0.5f, "time", 0.6f));
    }

    /// <summary>
    /// Uses two message slots in turn. Only a new chain at combo 2 (the first combo shown from
    /// `OnEnemyKilled`) moves to the other slot, toggling the index 0 → 1 → 0. It then slides in
    /// from local X -25 over 0.1 seconds. A chain of 3 or more stays in the current slot and only
    /// restarts its punch.
    /// </summary>
    public override void ShowComboMessage()
    {
        if (state != States.Battle)
            return;

        if (comboCount < 3)
        {
            currentComboMsgIdx++;
            if (currentComboMsgIdx >= 2)
                currentComboMsgIdx = 0;

            // Stops the slot's earlier tweens before resetting its scale and position, so an
            // unfinished move or punch can't override the new values.
            iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
            comboBackgrounds[currentComboMsgIdx].transform.localScale = new Vector3(1, 1, 1);

            comboBackgrounds[currentComboMsgIdx].transform.localPosition = new Vector3(-25, comboBackgrounds[currentComboMsgIdx].transform.localPosition.y, comboBackgrounds[currentComboMsgIdx].transform.localPosition.z);
            iTween.MoveTo(comboBackgrounds[currentComboMsgIdx], iTween.Hash("x", initialComboMsgLocalPositionX, "islocal", true, "time", 0.1f));
        }
        else
        {
            iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
            comboBackgrounds[currentComboMsgIdx].transform.localScale = new Vector3(1, 1, 1);
        }

        iTween.PunchScale(comboBackgrounds[currentComboMsgIdx], iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 0.5f));

        // Stopping the label's tweens cancels a pending collapse from an earlier kill. Without
        // this, that collapse could shrink the newly updated count.
        iTween.Stop(comboCountLabels[currentComboMsgIdx].gameObject);
        // Puts the label at local X 2 so the 0.1-second `MoveTo` below slides it back to its
        // original X.
        comboCountLabels[currentComboMsgIdx].transform.localPosition = new Vector3(2, comboCountLabels[currentComboMsgIdx].transform.localPosition.y, comboCountLabels[currentComboMsgIdx].transform.localPosition.z);
        // The label starts scaled by 1.5 and collapses to zero height after 1.2 s, so it
        // disappears unless a new kill restarts it.
        comboCountLabels[currentComboMsgIdx].transform.localScale = new Vector3(1.5f, 1.5f, 1);
        comboCountLabels[currentComboMsgIdx].Text = comboCount.ToString();
        iTween.MoveTo(comboCountLabels[currentComboMsgIdx].gameObject, iTween.Hash("x", initialComboCountLabelLocalPositionX, "islocal", true, "time", 0.1f));
        // The Y scale alone goes to 0 over 0.2 seconds after a 1.2-second delay, so the count
        // stays readable for about 1.2 seconds after the last counted kill.
        iTween.ScaleTo(comboCountLabels[currentComboMsgIdx].gameObject, iTween.Hash("y", 0, "easetype", iTween.EaseType.linear, "delay", 1.2f, "time", 0.2f));
    }

    /// <summary>
    /// Like the coin text, it restarts a 1-second fade-in on each call, but only during the Battle
    /// state.
    /// </summary>
    public override void ShowLandmineDetectedMessage()
    {
        if (state != States.Battle)
            return;

        landMineDetectedText.Hide(false);
        iTween.Stop(landMineDetectedText.gameObject);

        iTween.FadeFrom(landMineDetectedText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1f));
    }

    public override void ShowNoTntMessage()
    {
        if (state != States.Battle)
            return;

        noTntText.Hide(false);
        iTween.Stop(noTntText.gameObject);

        iTween.FadeFrom(noTntText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1f));
    }

    public override void OnShowDamage(float damage)
    {
        damageText.text = "damage : " + damage.ToString();
    }

    /// <summary>
    /// Runs the flash as a coroutine so its timed end doesn't block the caller.
    /// </summary>
    public override void OnShowNukeFlash()
    {
        StartCoroutine(ShowNukeFlash());
    }

    IEnumerator ShowNukeFlash()
    {
        nukeFlash.SetActiveRecursively(true);
        iTween.Stop(nukeFlash);

        // The flash jumps to full alpha and fades over 1 second. A second tween starts fading it
        // out after 2.5 seconds and takes 1.5 seconds, so it is transparent about 4 seconds in.
        iTween.FadeFrom(nukeFlash, iTween.Hash("alpha", 1, "amount", 0, "time", 1));
        iTween.FadeTo(nukeFlash, iTween.Hash("alpha", 0, "delay", 2.5f, "time", 1.5f));

        // `WaitForSeconds` counts scaled time, so pausing delays the deactivation. The 5-second
        // wait outlasts both fades before the object is hidden.
        yield return new WaitForSeconds(5.0f);

        iTween.Stop(nukeFlash);
        nukeFlash.SetActiveRecursively(false);
    }

    public void RefreshWeaponAmmoCounts()
    {
        // D3 pads to at least three digits: 7 becomes "007", while 1234 stays "1234".
        remainAmmoCountLabel.Text = string.Format("{0:D3}", Global.remainWeaponAmmoCount);
        totalAmmoCountLabel.Text = "/" + string.Format("{0:D3}", Global.haveWeaponAmmoCounts[(int)Global.currentWeaponType]);

        // The count turns red at or below 20% of the equipped weapon's magazine size. For a
        // 30-round magazine the threshold is 6, so 6 shows red and 7 shows white.
        if (Global.remainWeaponAmmoCount <= Global.weaponMaxAmmoCountInMagazines[(int)Global.currentWeaponType, Global.equippedWeaponLevels[(int)Global.currentWeaponType]] * 0.2f)
            remainAmmoCountLabel.SetColor(new Color32(255, 0, 0, 255));
        else
            remainAmmoCountLabel.SetColor(new Color32(255, 255, 255, 255));
    }

    public void RefreshWeaponIconsAndButtons(Global.WeaponTypes selectedWeaponType)
    {
        weaponIcon.StopAnim();
        // The animation name joins the weapon type index and its equipped level. Type 2 at level 1
        // plays the animation "21".
        weaponIcon.PlayAnim(string.Format("{0}{1}", (int)selectedWeaponType, Global.equippedWeaponLevels[(int)selectedWeaponType]));
        weaponNameLabel.Text = Global.GetWeaponName(selectedWeaponType, Global.equippedWeaponLevels[(int)selectedWeaponType]);

        // 탄막연습일때는 그레네이트나 로켓 무기 사용할수 없게 표시
        if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange)
        {
            if (Global.currentWeaponType == Global.WeaponTypes.GrenadeLauncher || Global.currentWeaponType == Global.WeaponTypes.RocketLauncher)
                notAllowedIndoorsBackground.SetActiveRecursively(true);
            else
                notAllowedIndoorsBackground.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Updates the trap count labels, then moves the install markers onto the grid. The label loop
    /// is bounded by `trapButtons.Length`, so each label array and each Global trap count array
    /// must have at least that many entries.
    /// </summary>
    public void RefreshTrapAmmoInfos()
    {
        // 레이블 수량 갱신
        for (int i = 0; i < trapButtons.Length; ++i)
        {
            remainTrapCountLabels[i].Text = Global.haveTrapAmmoCounts[i].ToString();
            totalTrapCountLabels[i].Text = "/" + Global.trapMaxAmmoCounts[i].ToString();

            // Uses the same 20% low-stock rule as the weapon ammo, but against each trap type's
            // maximum count.
            if (Global.haveTrapAmmoCounts[i] <= Global.trapMaxAmmoCounts[i] * 0.2f)
                remainTrapCountLabels[i].SetColor(new Color32(255, 0, 0, 255));
            else
                remainTrapCountLabels[i].SetColor(new Color32(255, 255, 255, 255));
        }

        // 모든 표시 끄기
        foreach (PackedSprite sign in trapMineInstallSigns)
        {
            // Every marker is hidden first, so markers for cells that are no longer selected don't
            // remain on screen.
            sign.Hide(true);
        }

        foreach (PackedSprite sign in trapTntInstallSigns)
        {
            sign.Hide(true);
        }

        // 선택한 칸에만 표시
        int nPlaceIndex_mine = 0;
        // Markers come from each pool in order of the grid scan. A pool needs at least as many
        // markers as there are installed cells of its type.
        int nPlaceIndex_tnt = 0;
        for (int i = 0; i < TrapRowCount; i++)
        {
            for (int j = 0; j < TrapColumnCount; j++)
            {
                if (trapInstallMap[i, j] == false)
                    continue;

                if (trapInstallTypeMap[i, j] == Global.TrapTypes.Mine)
                {
                    PackedSprite sign = trapMineInstallSigns[nPlaceIndex_mine];
                    sign.Hide(false);
                    // The marker sits 1 unit lower on Z than its grid button.
                    sign.transform.position = trapInstallButtons[i, j].transform.position + new Vector3(0, 0, -1f);
                    ++nPlaceIndex_mine;
                }
                else if (trapInstallTypeMap[i, j] == Global.TrapTypes.Tnt)
                {
                    PackedSprite sign = trapTntInstallSigns[nPlaceIndex_tnt];
                    sign.Hide(false);
                    sign.transform.position = trapInstallButtons[i, j].transform.position + new Vector3(0, 0, -1f);
                    ++nPlaceIndex_tnt;
                }
            }//for (int j = 0; j < TrapColumnCount; j++)
        }//for (int i = 0; i < TrapRowCount; i++)
    }//public void RefreshTrapAmmoInfos()

    /// <summary>
    /// `SupportTypes.Count` acts as the number of support types, so each support label and count
    /// array needs that many entries.
    /// </summary>
    public void RefreshSupportAmmoInfos()
    {
        // 레이블 수량 갱신
        for (int i = 0; i < (int)Global.SupportTypes.Count; ++i)
        {
            supportCountLabels[i].Text = Global.haveSupportAmmoCounts[i].ToString();

            if (Global.haveSupportAmmoCounts[i] <= Global.supportMaxAmmoCounts[i] * 0.2f)
                supportCountLabels[i].SetColor(new Color32(255, 0, 0, 255));
            else
                supportCountLabels[i].SetColor(new Color32(255, 255, 255, 255));
        }//for(int i=0; i<(int)Global.SupportTypes.Count; ++i)
    }//public void RefreshSupportAmmoInfos()

    public void RefreshBaseHpInfos()
    {
        // The bar's X is the minimum point plus the HP fraction of the bar length. For example, HP
        // 75 out of 100 with a length of 200 puts it 150 to the right of the minimum point, and 0
        // HP puts it exactly on that point. The max HP for the current level must be nonzero.
        baseHpBarTransform.position = new Vector3(Global.remainBaseHp * baseHpBarLength / Global.maxBaseHps[Global.currentBaseHpLevel] + minBaseHpPointTransform.position.x, baseHpBarTransform.position.y, baseHpBarTransform.position.z);
        // Truncates the HP for display, so 12.9 shows as "12".
        remainBaseHpLabel.Text = ((int)Global.remainBaseHp).ToString();
        maxBaseHpLabel.Text = "/ " + Global.maxBaseHps[Global.currentBaseHpLevel].ToString();
    }//public void RefreshBaseHpInfos()

    /// <summary>
    /// Restarts the reload text's fade-in and punches the reload button's scale by 1.1. The
    /// button's scale is reset first so repeated calls start from 1.
    /// </summary>
    public void ShowReloadText()
    {
        reloadText.gameObject.SetActiveRecursively(true);
        iTween.Stop(reloadText.gameObject);
        iTween.FadeFrom(reloadText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1));
        
        iTween.Stop(reloadButton.gameObject);
        reloadButton.transform.localScale = new Vector3(1, 1, 1);
        iTween.PunchScale(reloadButton.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f));
    }

    public void ShowNoAmmoText()
    {
        noAmmoText.gameObject.SetActiveRecursively(true);
        iTween.Stop(noAmmoText.gameObject);
        iTween.FadeFrom(noAmmoText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1));
    }

    /// <summary>
    /// Returns null for any unit type that has no prefab case here, and `DeployUnit` then deploys
    /// nothing.
    /// </summary>
    GameObject InstantiateUnit(Global.UnitTypes unitType, Vector3 position, Quaternion rotation)
    {
        GameObject newObj = null;
        switch (unitType)
        {
            case Global.UnitTypes.Warrior: newObj = (GameObject)Instantiate(warriorPrefab, position, rotation); break;
            case Global.UnitTypes.Wizard: newObj = (GameObject)Instantiate(wizardPrefab, position, rotation); break;
            case Global.UnitTypes.Spider: newObj = (GameObject)Instantiate(spiderPrefab, position, rotation); break;
            case Global.UnitTypes.AirCarrier: newObj = (GameObject)Instantiate(airCarrierPrefab, position, rotation); break;
            case Global.UnitTypes.Bomberman: newObj = (GameObject)Instantiate(bombermanPrefab, position, rotation); break;
            case Global.UnitTypes.Mole: newObj = (GameObject)Instantiate(molePrefab, position, rotation); break;
            case Global.UnitTypes.Tron: newObj = (GameObject)Instantiate(tronPrefab, position, rotation); break;
            case Global.UnitTypes.Ghoul: newObj = (GameObject)Instantiate(ghoulPrefab, position, rotation); break;
            case Global.UnitTypes.Bat: newObj = (GameObject)Instantiate(batPrefab, position, rotation); break;
            case Global.UnitTypes.Scorpion: newObj = (GameObject)Instantiate(scorpionPrefab, position, rotation); break;
        }

        return newObj;
    }

    GameObject InstantiateFlesh(Global.FleshTypes fleshType, Vector3 position, Quaternion rotation)
    {
        GameObject newObj = null;
        switch (fleshType)
        {
            case Global.FleshTypes.Hand00: newObj = (GameObject)Instantiate(fleshHand00Prefab, position, rotation); break;
            case Global.FleshTypes.Hand01: newObj = (GameObject)Instantiate(fleshHand01Prefab, position, rotation); break;
            case Global.FleshTypes.Leg00: newObj = (GameObject)Instantiate(fleshLeg00Prefab, position, rotation); break;
            case Global.FleshTypes.Leg01: newObj = (GameObject)Instantiate(fleshLeg01Prefab, position, rotation); break;
        }

        return newObj;
    }

    /// <summary>
    /// Reuses the first pooled controller of the same unit type, removing it from the nominee list.
    /// It instantiates a new unit only when none is pooled. Then it writes camp, level, elite flag
    /// and material before `Deploy`, so a reused unit drops its previous settings. It returns null
    /// when the type has neither a pooled object nor a prefab.
    /// </summary>
    public override UnitController DeployUnit(Global.UnitTypes unitType, int level, Global.CampTypes campType, bool isElite, Vector3 position, Quaternion rotation)
    {
        UnitController newObj = null;
        int nomineeIdx = 0;
        foreach (UnitController nomineeObj in Global.nomineeUnitControllerList)
        {
            if (unitType == nomineeObj.unitType)
            {
                newObj = nomineeObj;
                // Removing by the counted index is followed at once by `break`. Continuing a
                // `foreach` over a List after it has been modified would throw.
                Global.nomineeUnitControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            tempObj = InstantiateUnit(unitType, position, rotation);
            
            if (tempObj != null)
                newObj = tempObj.GetComponent<UnitController>();
        }

        if (newObj != null)
        {
            newObj.entityType = Global.EntityTypes.Unit;
            newObj.unitType = unitType;
            newObj.level = level;
            newObj.campType = campType;
            newObj.isElite = isElite;

            // The elite flag decides which material the unit keeps as its original material.
            if (isElite == true)
                newObj.orgMaterial = eliteUnitMaterial;
            else
                newObj.orgMaterial = unitMaterial;

            newObj.Deploy(position, rotation);
        }

        return newObj;
    }

    /// <summary>
    /// Traps are not pooled: every call instantiates a prefab. Trap types other than Mine and TNT
    /// create nothing.
    /// </summary>
    public override void DeployTrap(Global.TrapTypes trapType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
    {
        GameObject newObj = null;
        switch (trapType)
        {
            case Global.TrapTypes.Mine: newObj = (GameObject)Instantiate(minePrefab, position, rotation); break;
            case Global.TrapTypes.Tnt: newObj = (GameObject)Instantiate(tntPrefab, position, rotation); break;
        }

        if (newObj != null)
        {
            TrapController trapController = newObj.GetComponent<TrapController>();
            trapController.trapType = trapType;
            trapController.campType = campType;
            trapController.Deploy(position, rotation);
        }
    }

    /// <summary>
    /// Uses the same pool-then-instantiate pattern as `DeployUnit`, keyed by flying target type.
    /// </summary>
    public override void DeployFlyingTarget(Global.FlyingTargetTypes targetType, Vector3 position, Quaternion rotation)
    {
        FlyingTargetController newObj = null;
        int nomineeIdx = 0;
        foreach (FlyingTargetController nomineeObj in Global.nomineeFlyingTargetControllerList)
        {
            if (targetType == nomineeObj.flyingTargetType)
            {
                newObj = nomineeObj;
                Global.nomineeFlyingTargetControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            switch (targetType)
            {
                case Global.FlyingTargetTypes.Normal: tempObj = (GameObject)Instantiate(normalFlyingTargetPrefab, position, rotation); break;
                case Global.FlyingTargetTypes.Bonus: tempObj = (GameObject)Instantiate(bonusFlyingTargetPrefab, position, rotation); break;
            }

            if (tempObj != null)
                newObj = tempObj.GetComponent<FlyingTargetController>();
        }

        if (newObj != null)
        {
            newObj.flyingTargetType = targetType;
            newObj.Deploy(position, rotation);
        }
    }

    /// <summary>
    /// Uses the same pooling pattern. The board's movement settings (action type, move amount,
    /// duration and loop count) are all rewritten before `Deploy`, so a reused board doesn't keep
    /// its old motion.
    /// </summary>
    public override void DeployTargetBoard(Global.TargetBoardTypes targetType, Global.TargetBoardActionTypes actionType, float moveAmount, float actionTime, int loopCount, Vector3 position, Quaternion rotation)
    {
        TargetBoardController newObj = null;
        int nomineeIdx = 0;
        foreach (TargetBoardController nomineeObj in Global.nomineeTargetBoardControllerList)
        {
            if (targetType == nomineeObj.targetBoardType)
            {
                newObj = nomineeObj;
                Global.nomineeTargetBoardControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            switch (targetType)
            {
                case Global.TargetBoardTypes.Normal: tempObj = (GameObject)Instantiate(normalTargetBoardPrefab, position, rotation); break;
                case Global.TargetBoardTypes.Bonus: tempObj = (GameObject)Instantiate(bonusTargetBoardPrefab, position, rotation); break;
                case Global.TargetBoardTypes.Danger: tempObj = (GameObject)Instantiate(dangerTargetBoardPrefab, position, rotation); break;
            }

            if (tempObj != null)
                newObj = tempObj.GetComponent<TargetBoardController>();
        }

        if (newObj != null)
        {
            newObj.targetBoardType = targetType;
            newObj.actionType = actionType;
            newObj.moveAmount = moveAmount;
            newObj.actionTime = actionTime;
            newObj.loopCount = loopCount;
            newObj.Deploy(position, rotation);
        }
    }

    /// <summary>
    /// Uses the same pooling pattern. Only coins have a prefab, so other item types deploy only if
    /// a pooled match exists.
    /// </summary>
    public override void DeployItem(Global.ItemTypes itemType, Vector3 position, Quaternion rotation)
    {
        ItemController newObj = null;
        int nomineeIdx = 0;
        foreach (ItemController nomineeObj in Global.nomineeItemControllerList)
        {
            if (itemType == nomineeObj.itemType)
            {
                newObj = nomineeObj;
                Global.nomineeItemControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            switch (itemType)
            {
                case Global.ItemTypes.Coin: tempObj = (GameObject)Instantiate(coinItemPrefab, position, rotation); break;
            }

            if (tempObj != null)
                newObj = tempObj.GetComponent<ItemController>();
        }

        if (newObj != null)
        {
            newObj.itemType = itemType;
            newObj.Deploy(position, rotation);
        }
    }

    /// <summary>
    /// Uses the same pooling pattern keyed by warhead type. It also sets the camp and returns the
    /// deployed warhead's game object to the caller.
    /// </summary>
    public override GameObject DeployWarhead(Global.WarheadTypes warheadType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
    {
        WarheadController newObj = null;
        int nomineeIdx = 0;
        foreach (WarheadController nomineeObj in Global.nomineeWarheadControllerList)
        {
            if (warheadType == nomineeObj.warheadType)
            {
                newObj = nomineeObj;
                Global.nomineeWarheadControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            switch (warheadType)
            {
                case Global.WarheadTypes.GrenadeWarhead: tempObj = (GameObject)Instantiate(grenadeWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.RocketLauncherWarhead: tempObj = (GameObject)Instantiate(rocketLauncherWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.BombingWarhead: tempObj = (GameObject)Instantiate(bombingWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.NukeWarhead: tempObj = (GameObject)Instantiate(nukeWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.FireballWarhead: tempObj = (GameObject)Instantiate(fireballWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.StarShellWarhead: tempObj = (GameObject)Instantiate(starShellWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.ScorpionWarhead: tempObj = (GameObject)Instantiate(scorpionWarheadPrefab, position, rotation); break;
                case Global.WarheadTypes.BombermanWarhead: tempObj = (GameObject)Instantiate(bombermanWarheadPrefab, position, rotation); break;
            }

            if (tempObj != null)
                newObj = tempObj.GetComponent<WarheadController>();
        }

        if (newObj != null)
        {
            newObj.warheadType = warheadType;
            newObj.campType = campType;
            newObj.Deploy(position, rotation);
        }

        return newObj.gameObject;
    }

    /// <summary>
    /// Uses the same pooling pattern for gib pieces. It passes the launch direction and force to
    /// `Deploy` so that each piece, reused or new, flies off with the values for this call.
    /// </summary>
    public override void DeployFlesh(Global.FleshTypes fleshType, Vector3 position, Quaternion rotation, Vector3 moveAngle, float moveForce)
    {
        FleshController newObj = null;
        int nomineeIdx = 0;
        foreach (FleshController nomineeObj in Global.nomineeFleshControllerList)
        {
            if (fleshType == nomineeObj.fleshType)
            {
                newObj = nomineeObj;
                Global.nomineeFleshControllerList.RemoveAt(nomineeIdx);
                break;
            }
            ++nomineeIdx;
        }

        if (newObj == null)
        {
            GameObject tempObj = null;
            tempObj = InstantiateFlesh(fleshType, position, rotation);

            if (tempObj != null)
                newObj = tempObj.GetComponent<FleshController>();
        }

        if (newObj != null)
        {
            newObj.fleshType = fleshType;
            newObj.Deploy(position, rotation, moveAngle, moveForce);
        }
    }

}//public partial class BattleSceneController : SceneController
