/*
 * Prepares the battle scene and handles its on-screen controls. Start empties the shared Global
 * controller lists and hides or zeroes the UI effects. It then reads the stage bounds from tagged
 * scene objects and builds the stage background for the current stage type; the default type also
 * gets a grid of trap-install buttons and hidden trap marks. Last, it passes the current state's
 * name to NextState. The ChangeMaterialColorType overloads only write target colors and raise
 * isMaterialColorChanged, and most button handlers first check `state` and return early outside
 * the states they serve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleSceneController :  SceneController{
	#region Initialize
	/// <summary>
	/// Runs as a coroutine: all setup happens before the single yield at the end, so everything
	/// below is done in the first frame, in order, before NextState is reached.
	/// </summary>
	protected override IEnumerator Start ()
	{	
		base.Start();
		
		// Nominee and live controller lists live in Global and outlast the scene, so they are
		// emptied here before any new controller can register in this battle.
		Global.nomineeUnitControllerList.Clear();
		Global.nomineeWarheadControllerList.Clear();
		Global.nomineeFleshControllerList.Clear();
		Global.nomineeEffectControllerList.Clear();
		Global.nomineeFlyingTargetControllerList.Clear();
		Global.nomineeTargetBoardControllerList.Clear();
		Global.nomineeItemControllerList.Clear();
		
		Global.enemyUnitControllerList.Clear();
		Global.tntControllerList.Clear();
		Global.barrelControllerList.Clear();
		Global.mineFieldControllerList.Clear();
		Global.flyingTargetControllerList.Clear();
		Global.targetBoardControllerList.Clear();
		Global.itemControllerList.Clear();
		
		remainUnitSpawnTime = 0f;
		
		InitFacebookPageLinkPanel();
		loadingText.SetActiveRecursively(true);
		
		// tip
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		// Global.currentTipIdx must be a valid index into Localize.textTipList, or this line
		// throws.
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		// Only x and y are zeroed; z is kept so each panel's depth order against the others stays
		// as authored.
		pausePanel.transform.localPosition = new Vector3(0f, 0f, pausePanel.transform.localPosition.z);
		bonusPanel.transform.localPosition = new Vector3(0f, 0f, bonusPanel.transform.localPosition.z);
		scorePanel.transform.localPosition = new Vector3(0f, 0f, scorePanel.transform.localPosition.z);
		gameOverPanel.transform.localPosition = new Vector3(0f, 0f, gameOverPanel.transform.localPosition.z);
		alertPanel.transform.localPosition = new Vector3(0f, 0f, alertPanel.transform.localPosition.z);
		
		chapterNameLabel.Hide(true);
		stageNameLabel.Hide(true);
		
		bonusStageText.Hide(true);
		
		defenseLineBrokenText.Hide(true);
		
		// Running tweens are stopped before the zero-time fade to alpha 0, so no tween still in
		// flight overwrites the hidden state; scale 0 makes the background invisible until an
		// effect scales it up.
		criticalHitBackground.transform.localScale = Vector3.zero;
		iTween.Stop(criticalHitBackground, true);
		iTween.FadeTo(criticalHitBackground, iTween.Hash("alpha", 0, "time", 0));

		multiHitBackground.transform.localScale = Vector3.zero;
		iTween.Stop(multiHitBackground, true);
		iTween.FadeTo(multiHitBackground, iTween.Hash("alpha", 0, "time", 0));

		dropCoinText.Hide(true);
		earnedCoinText.Hide(true);
		
		// Exactly two combo slots are reset, so comboBackgrounds, comboTexts and comboCountLabels
		// each need at least two entries.
		for(int idx =  0 ; idx < 2 ; idx++){
			iTween.Stop(comboBackgrounds[idx]);
			comboBackgrounds[idx].transform.localScale = Vector3.zero;
			iTween.Stop(comboTexts[idx].gameObject);
			iTween.Stop(comboCountLabels[idx].gameObject);
			comboCountLabels[idx].transform.localScale = Vector3.zero;
		}

		landMineDetectedText.Hide(true);
		iTween.Stop(landMineDetectedText.gameObject);
		iTween.FadeTo(landMineDetectedText.gameObject, iTween.Hash("alpha", 0, "time", 0));
		
		noTntText.Hide(true);
		iTween.Stop(noTntText.gameObject);
		iTween.FadeTo(noTntText.gameObject, iTween.Hash("alpha", 0, "time", 0));
		
		notAllowedIndoorsBackground.SetActiveRecursively(false);
		
		currentPlayTime = 0f;
		
		// Hero position controller
		Global.stageOutUpperPositionY = GameObject.FindGameObjectWithTag("StageOutUpperPoint").transform.position.y;
		// Each tag must exist in the scene: FindGameObjectWithTag returns null when nothing
		// carries the tag, and reading .transform then throws.
		Global.stageOutBottomPositionY = GameObject.FindGameObjectWithTag("StageOutBottomPoint").transform.position.y;
		Global.stageOutForwardPositionZ = GameObject.FindGameObjectWithTag("StageOutForwardPoint").transform.position.z;
		Global.stageOutBackwardPositionZ = GameObject.FindGameObjectWithTag("StageOutBackwardPoint").transform.position.z;
		Global.stageOutLeftPositionX = GameObject.FindGameObjectWithTag("StageOutLeftPoint").transform.position.x;
		Global.stageOutRightPositionX = GameObject.FindGameObjectWithTag("StageOutRightPoint").transform.position.x;
		
		// starshell controller
		Global.starShellDeployBasePosition = GameObject.FindGameObjectWithTag("StarShellDeployBasePoint").transform.position;

		// nuke controller
		Global.nukeDeployPointTransform = GameObject.FindGameObjectWithTag("NukeDeployPoint").transform;
		
		// Stage type chooses lighting colors, whether the defense lines show, which background
		// prefab loads, the lightmap index and the camera zoom fields of view.
		if(Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting){
			ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			defenseLines[0].SetActiveRecursively(false);
			defenseLines[1].SetActiveRecursively(false);
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/TrapShootingStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			SetLightmap(stageBackground.transform, 1);
			// Stage index modulo 2 alternates between the first two field-of-view entries, for
			// example stage index 4 picks entry 0 and stage 5 picks entry 1.
			Global.zoomInMainCameraFieldOfView = Global.mainCameraBattleZoomInFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraBattleZoomOutFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
		}else if(Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange){
			// Shooting range turns fog off and never calls ChangeMaterialColorType, so unit and
			// background colors keep whatever target was set before.
			RenderSettings.fog = false;
			defenseLines[0].SetActiveRecursively(false);
			defenseLines[1].SetActiveRecursively(false);
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/ShootingRangeStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			SetLightmap(stageBackground.transform, 1);
			GameObject shootingRangeBlocks = (GameObject)Instantiate(Resources.Load("StageBackgrounds/ShootingRangeBlocks"));
			shootingRangeBlocks.transform.position = Vector3.zero;
			shootingRangeBlocks.transform.rotation = Quaternion.identity;
			Global.zoomInMainCameraFieldOfView = Global.mainCameraShootingRangeZoomInFieldOfView;
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraShootingRangeZoomOutFieldOfView;
		}else if(Global.currentStageInfo.stageType == Global.StageTypes.NightBattle){
			ChangeMaterialColorType(Global.MaterialColorTypes.Night);
			defenseLines[0].SetActiveRecursively(true);
			defenseLines[1].SetActiveRecursively(true);
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/BattleStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			SetLightmap(stageBackground.transform, 1);
			Global.zoomInMainCameraFieldOfView = Global.mainCameraBattleZoomInFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraBattleZoomOutFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
		}else{
			ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			defenseLines[0].SetActiveRecursively(true);
			defenseLines[1].SetActiveRecursively(true);
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/BattleStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			// Only the default branch alternates the lightmap by stage index parity; the other
			// branches always pass 1.
			SetLightmap(stageBackground.transform, Global.currentStageIdxs[Global.currentSlotIdx] % 2);
			Global.zoomInMainCameraFieldOfView = Global.mainCameraBattleZoomInFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraBattleZoomOutFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
		
			// Lays out a TrapRowCount by TrapColumnCount button grid 1.95 units apart, starting at
			// (-3, 4.45) and running right and down; row 1, column 2 sits at (0.9, 2.5).
			for(int rowIdx = 0 ; rowIdx < TrapRowCount ; rowIdx++){
				for(int colIdx = 0 ; colIdx < TrapColumnCount ; colIdx++){
					UIButton button = ((GameObject)Instantiate(trapInstallButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent("UIButton") as UIButton;
					button.renderCamera = uiCamera;
					button.transform.parent = fieldGrid.transform;
					button.transform.localPosition = new Vector3(1.95f * colIdx - 3f, -1.95f * rowIdx + 4.45f, -1f);
					// Cell index is stored row-major and decoded in OnTrapInstallButtonClicked;
					// with 4 columns, row 1 column 2 stores 6, which decodes as 6 / 4 = 1 and 6 %
					// 4 = 2.
					button.data = (rowIdx * TrapColumnCount) + colIdx;
					button.AddValueChangedDelegate(OnTrapInstallButtonClicked);
					trapInstallButtons[rowIdx, colIdx] = button;
				}
			}
		
			// One hidden mine sign is pooled per unit of maximum mine ammo, so the pool is as
			// large as the most mines that could be shown.
			for(int idx = 0 ; idx < Global.trapMaxAmmoCounts[(int)Global.TrapTypes.Mine] ; idx++){
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[(int)Global.TrapTypes.Mine], Vector3.zero, Quaternion.identity)).GetComponent("PackedSprite") as PackedSprite;
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0f, 0f, -1f);
				trapMark.Hide(true);
				trapMineInstallSigns.Add(trapMark);
			}
			// Same pooling for TNT signs, sized by the TNT maximum ammo count.
			for(int idx = 0 ; idx < Global.trapMaxAmmoCounts[(int)Global.TrapTypes.Tnt] ; idx++){
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[(int)Global.TrapTypes.Tnt], Vector3.zero, Quaternion.identity)).GetComponent("PackedSprite") as PackedSprite;
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0f, 0f, -1f);
				trapMark.Hide(true);
				trapTntInstallSigns.Add(trapMark);
			}
		}
		
		// Works with every background branch, so an obstacle root is optional; when it is found,
		// each direct child's Collider is added to the shared obstacle list.
		Transform stageObstacleRoot = stageBackground.transform.FindChild("StageObstacleRoot");
		if(stageObstacleRoot != null){
			foreach(Transform child in stageObstacleRoot){
				// A child without a Collider makes GetComponent return null, and that null is
				// added to the list.
				Global.stageObstacleColliderList.Add(child.GetComponent("Collider") as Collider);
			}
		}
		
		// Runs after the trap buttons and marks exist, so the relocation and rescaling also reach
		// them.
		RelocateAllUIs();
		ReScaleAllUIs();
		
		UnloadUnusedAssets();
		
		// Combo start positions are captured after the relocate and rescale, so they hold the
		// laid-out x values rather than the prefab values.
		initialComboMsgLocalPositionX = comboBackgrounds[0].transform.localPosition.x;
		initialComboCountLabelLocalPositionX = comboCountLabels[0].transform.localPosition.x;
		
		iTween.Stop(nukeFlash);
		nukeFlash.SetActiveRecursively(false);
		
		ShowFadeFilter(true);
		NextState(state.ToString());
		yield return null;
	}
	#endregion
	
	#region Material Color
	/// <summary>
	/// Sets only the target colors and raises isMaterialColorChanged; applying them to materials is
	/// left to whatever code reads the flag.
	/// </summary>
	public void ChangeMaterialColorType(Global.MaterialColorTypes colorType){
		switch(colorType){
		case Global.MaterialColorTypes.Day:
			toUnitColor = Global.unitDayColor;
			toBackgroundColor = Global.backgroundDayColor;
			break;
		case Global.MaterialColorTypes.Night:
			toUnitColor = Global.unitNightColor;
			toBackgroundColor = Global.backgroundNightColor;
			break;
		case Global.MaterialColorTypes.NightVision:
			toUnitColor = Global.nightVisionColor;
			toBackgroundColor = Global.nightVisionColor;
			break;
		case Global.MaterialColorTypes.NightStarShell:
			toUnitColor = Global.nightStarShellColor;
			toBackgroundColor = Global.nightStarShellColor;
			break;
		}
		isMaterialColorChanged = true;
	}
	
	/// <summary>
	/// Blends from one preset toward another: step 0 gives the from colors, 1 gives the target
	/// colors, and 0.5 gives the midpoint. Color.Lerp clamps step to the 0–1 range.
	/// </summary>
	public void ChangeMaterialColorType(Global.MaterialColorTypes fromColorType, Global.MaterialColorTypes toColorType, float step){
		// These stay transparent black if fromColorType matches none of the four cases, so a blend
		// would then start from black.
		Color32 fromUnitColor = new Color32(0, 0, 0, 0);
		Color32 fromBackgroundColor = new Color32(0, 0, 0, 0);
		
		switch(fromColorType){
		case Global.MaterialColorTypes.Day:
			fromUnitColor = Global.unitDayColor;
			fromBackgroundColor = Global.backgroundDayColor;
			break;
		case Global.MaterialColorTypes.Night:
			fromUnitColor = Global.unitNightColor;
			fromBackgroundColor = Global.backgroundNightColor;
			break;
		case Global.MaterialColorTypes.NightVision:
			fromUnitColor = Global.nightVisionColor;
			fromBackgroundColor = Global.nightVisionColor;
			break;
		case Global.MaterialColorTypes.NightStarShell:
			fromUnitColor = Global.nightStarShellColor;
			fromBackgroundColor = Global.nightStarShellColor;
			break;
		}
		
		switch(toColorType){
		case Global.MaterialColorTypes.Day:
			toUnitColor = (Color32)Color.Lerp(fromUnitColor, Global.unitDayColor, step);
			toBackgroundColor = (Color32)Color.Lerp(fromBackgroundColor, Global.backgroundDayColor, step);
			break;
		case Global.MaterialColorTypes.Night:
			toUnitColor = (Color32)Color.Lerp(fromUnitColor, Global.unitNightColor, step);
			toBackgroundColor = (Color32)Color.Lerp(fromBackgroundColor, Global.backgroundNightColor, step);
			break;
		case Global.MaterialColorTypes.NightVision:
			toUnitColor = (Color32)Color.Lerp(fromUnitColor, Global.nightVisionColor, step);
			toBackgroundColor = (Color32)Color.Lerp(fromBackgroundColor, Global.nightVisionColor, step);
			break;
		case Global.MaterialColorTypes.NightStarShell:
			toUnitColor = (Color32)Color.Lerp(fromUnitColor, Global.nightStarShellColor, step);
			toBackgroundColor = (Color32)Color.Lerp(fromBackgroundColor, Global.nightStarShellColor, step);
			break;
		}
		isMaterialColorChanged = true;
	}
	#endregion
	
	#region Play Panel
	/// <summary>
	/// Showing snaps each panel to local zero and then tweens it in from 10 units off-screen over
	/// one second; hiding moves it 10 units further out from wherever it is. A second hide call
	/// therefore pushes it another 10 units away.
	/// </summary>
	private void ShowPlayPanel(bool isShow){
		if(isShow){
			iTween.Stop(playPanelTop);
			playPanelTop.transform.localPosition = Vector3.zero;
			// MoveFrom animates from y = 10 back to the position just set, which is why the
			// position is reset first.
			iTween.MoveFrom(playPanelTop, iTween.Hash("y", 10, "islocal", true,	"easetype", iTween.EaseType.linear, "time", 1f));

			iTween.Stop(playPanelBottom);
			playPanelBottom.transform.localPosition = Vector3.zero;
			iTween.MoveFrom(playPanelBottom, iTween.Hash("y", -10, "islocal", true,	"easetype", iTween.EaseType.linear, "time", 1f));

			iTween.Stop(playPanelRight);
			playPanelRight.transform.localPosition = Vector3.zero;
			iTween.MoveFrom(playPanelRight, iTween.Hash("x", 10, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));
		}else{
			iTween.Stop(playPanelTop);
			iTween.MoveBy(playPanelTop, iTween.Hash("y", 10, "islocal", true,	"easetype", iTween.EaseType.linear, "time", 1f));

			iTween.Stop(playPanelBottom);
			// Bottom and right panels leave with easeInOutBack while the top panel leaves
			// linearly.
			iTween.MoveBy(playPanelBottom, iTween.Hash("y", -10, "islocal", true,	"easetype", iTween.EaseType.easeInOutBack, "time", 1f));

			iTween.Stop(playPanelRight);
			iTween.MoveBy(playPanelRight, iTween.Hash("x", 10, "islocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", 1f));
		}
	}
	#endregion

	#region Play Button handler
	/// <summary>
	/// Reads the toggle's state after the click: "On" means volume 1 and anything else means 0. The
	/// value is stored, saved and applied to the sound manager at once.
	/// </summary>
	public void OnBgmButtonClicked(){
		if(bgmButton.StateName == "On"){
			Global.bgmVolume = 1;
			Global.SaveBgmVolume();
			Global.soundManager.SetBgmVolume(1);
		}else{
			Global.bgmVolume = 0;
			Global.SaveBgmVolume();
			Global.soundManager.SetBgmVolume(0);
		}
	}
	
	/// <summary>
	/// FX volume is stored and saved only; nothing here pushes it to the sound manager.
	/// </summary>
	public void OnFxButtonClicked(){
		if(fxButton.StateName == "On"){
			Global.fxVolume = 1;
			Global.SaveFxVolume();
		}else{
			Global.fxVolume = 0;
			Global.SaveFxVolume();
		}
	}
	
	public void OnVibrateButtonClicked(){
		if(vibrateButton.StateName == "On"){
			Global.isVibrate = true;
			Global.SaveVibrate();
		}else{
			Global.isVibrate = false;
			Global.SaveVibrate();
		}
	}

	public void OnControlButtonClicked(){
	}
	
	#endregion
	
	#region Alert
	public void OnAlertOKButtonClicked(){
		alertPanel.SetActiveRecursively(false);
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	#endregion

	#region Ingame Button handler
	/// <summary>
	/// Weapon switching is allowed in Battle, TrapShooting, ShootingRange, Ready and
	/// BattleTutorial; the trigger and reload handlers below omit Ready.
	/// </summary>
	public void OnPrevWeaponButtonClicked(){		
		if(state != States.Battle && state != States.TrapShooting && state != States.ShootingRange && state != States.Ready && state != States.BattleTutorial){
			return;
		}
		
		// Stops at the first weapon rather than wrapping around.
		if(selectedIdxInEquippedWeaponList > 0){
			selectedIdxInEquippedWeaponList--;
			ChangeWeapon(equippedWeaponList[selectedIdxInEquippedWeaponList]);
		}
	}

	public void OnNextWeaponButtonClicked(){
		if(state != States.Battle && state != States.TrapShooting && state != States.ShootingRange && state != States.Ready && state != States.BattleTutorial){
			return;
		}
		
		// Stops at the last equipped weapon; an empty list never passes this check because the
		// bound becomes -1.
		if(selectedIdxInEquippedWeaponList < equippedWeaponList.Count - 1){
			selectedIdxInEquippedWeaponList++;
			ChangeWeapon(equippedWeaponList[selectedIdxInEquippedWeaponList]);
		}
	}
	
	/// <summary>
	/// The old weapon is kept in lastWeaponType before currentWeaponType changes, and both are set
	/// before heroController.ChangeWeapon runs.
	/// </summary>
	private void ChangeWeapon(Global.WeaponTypes weaponType){
		Global.lastWeaponType = Global.currentWeaponType;
		Global.currentWeaponType = weaponType;
		heroController.ChangeWeapon();
		
		RefreshWeaponIconsAndButtons(weaponType);
	}
	
	/// <summary>
	/// Opening the scope shows night vision at night and day colors otherwise. Closing it falls
	/// back to night vision if that assistance is owned, to plain night if no star shell exists,
	/// and otherwise leaves the current target color unchanged.
	/// </summary>
	public void ShowSniperScope(bool isShow){
		if(isShow){
			sniperGunScopePanel.SetActiveRecursively(true);
			if(Global.currentStageInfo.stageType == Global.StageTypes.NightBattle){
				ChangeMaterialColorType(Global.MaterialColorTypes.NightVision);
			}else{
				ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			}
		}else{
			sniperGunScopePanel.SetActiveRecursively(false);
			if(Global.currentStageInfo.stageType == Global.StageTypes.NightBattle){
				if(Global.haveAssistances[(int)Global.AssistanceTypes.NightVision]){
					ChangeMaterialColorType(Global.MaterialColorTypes.NightVision);
				}else{
					if(!Global.isStarShellExist){
						ChangeMaterialColorType(Global.MaterialColorTypes.Night);
					}
				}
			}else{
				ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			}
		}
	}

	public void OnTriggerButtonPressed(){
		// Pulling the trigger works only in the four shooting states, and the dontShoot flag can
		// suppress it even there.
		if(state == States.Battle || state == States.BattleTutorial || state == States.ShootingRange || state == States.TrapShooting){
			if(!dontShoot){
				heroController.OnTriggerPulled();
			}
		}
	}
	
	public void OnReloadAmmoButtonClicked(){
		if(state != States.Battle && state != States.BattleTutorial && state != States.TrapShooting && state != States.ShootingRange){
			return;
		}
		
		// Reserve ammo for the current weapon decides between showing the no-ammo message and
		// asking the hero to reload.
		if(Global.haveWeaponAmmoCounts[(int)Global.currentWeaponType] <= 0){
			ShowNoAmmoText();
		}else{
			heroController.ReloadAmmo();
		}
	}
	
	/// <summary>
	/// Each grid cell toggles: an occupied cell is cleared and its ammo refunded, and an empty cell
	/// gets the selected trap if ammo remains and that type is below its install cap. Otherwise an
	/// alert explains which limit stopped the install.
	/// </summary>
	public void OnTrapInstallButtonClicked(IUIObject obj){
		if(state != States.BoobyTrap){
			return;
		}
		
		UIButton button = (UIButton)obj;
		// Reverses the row-major index stored on the button when the grid was built.
		int rowIdx = (int)button.data / TrapColumnCount;
		int colIdx = (int)button.data % TrapColumnCount;
		
		Debug.Log("col : " + colIdx.ToString() + " row : " + rowIdx.ToString());
		
		if(trapInstallMap[rowIdx, colIdx]){
			// uninstall
			Global.haveTrapAmmoCounts[(int)trapInstallTypeMap[rowIdx, colIdx]]++;
			trapInstalledCounts[(int)trapInstallTypeMap[rowIdx, colIdx]]--;
			trapInstallMap[rowIdx, colIdx] = false;
			RefreshTrapAmmoInfos();
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
		}else if(Global.haveTrapAmmoCounts[(int)selectedTrapType] > 0){
			// install
			if(trapInstalledCounts[(int)selectedTrapType] < Global.trapMaxInstallCounts[(int)selectedTrapType]){
				Global.haveTrapAmmoCounts[(int)selectedTrapType]--;
				trapInstalledCounts[(int)selectedTrapType]++;
				trapInstallMap[rowIdx, colIdx] = true;
				trapInstallTypeMap[rowIdx, colIdx] = selectedTrapType;
				RefreshTrapAmmoInfos();
				Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
			}else{
				alertPanel.SetActiveRecursively(true);
				alertText.Text = Localize.textBattleTrapNoMoreInstall;
				alertOkText.Text = Localize.textAlertOK;
				Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
			}
		}else{
			alertPanel.SetActiveRecursively(true);
			alertText.Text = Localize.textBattleTrapNoAmmo;
			alertOkText.Text = Localize.textAlertOK;
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
	}

	/// <summary>
	/// Opens the info panel for the clicked enemy. The toggle's visual state is forced from whether
	/// that unit appears in this stage: 0 if it appears and 1 if not, overriding the click's own
	/// toggle.
	/// </summary>
	public void OnEnemyButtonClicked(IUIObject obj){
		if(state != States.BoobyTrap){
			return;
		}
		
		UIStateToggleBtn button = (UIStateToggleBtn)obj;
		int enemyIdx = (int)button.data;
		if(appearedUnitsInCurrentStage[enemyIdx]){
			button.SetState(0);
		}else{
			button.SetState(1);
		}
		
		enemyInfoPanel.SetActiveRecursively(true);
		
		enemyInfoPicture.StopAnim();
		enemyInfoPicture.PlayAnim(((Global.UnitTypes)enemyIdx).ToString());
		enemyCommentLabel.Text = Localize.textUnitCommentList[enemyIdx];
		
		// Displayed stats scale with difficulty and truncate to int. Easy halves HP (75 shows 37).
		// Hard multiplies HP by 1.35 (100 shows 135) and speed by 1.1 (7 shows 7, since 7.7
		// truncates). Attack is never scaled.
		if(Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Easy){
			enemyHpLabel.Text = ((int)(Global.unitHpRatings[enemyIdx] * 0.5f)).ToString();
			enemySpeedLabel.Text = Global.unitSpeedRatings[enemyIdx].ToString();
		}else if(Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Hard){
			enemyHpLabel.Text = ((int)(Global.unitHpRatings[enemyIdx] * 1.35f)).ToString();
			enemySpeedLabel.Text = ((int)(Global.unitSpeedRatings[enemyIdx] * 1.1f)).ToString() ;
		}else{
			enemyHpLabel.Text = Global.unitHpRatings[enemyIdx].ToString();
			enemySpeedLabel.Text = Global.unitSpeedRatings[enemyIdx].ToString();
		}
		enemyAttackLabel.Text = Global.unitAttackRatings[enemyIdx].ToString();
		
		// Moves the selection box one unit toward the camera in z, so it draws in front of the
		// chosen enemy button.
		enemySelectedBox.transform.position = (enemyButtons[enemyIdx].transform.position + new Vector3(0f, 0f, -1f));
		
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
	
	public void OnEnemyInfoExitButtonClicked(){
		enemyInfoPanel.SetActiveRecursively(false);
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}

	/// <summary>
	/// Calls a support strike when its cooldown is over and ammo remains. Each call spends one
	/// ammo, bumps a lifetime call count and persists it. Support ammo info is refreshed on every
	/// path past the state check, including failures.
	/// </summary>
	public void OnSupportButtonClicked(IUIObject obj){
		if(state != States.Battle && state != States.BattleTutorial){
			return;
		}
		
		UIButton button = (UIButton)obj;
		int supportIdx = (int)button.data;
		if(remainSupportCoolTimes[supportIdx] <= 0){
			if(Global.haveSupportAmmoCounts[supportIdx] > 0){
				Global.haveSupportAmmoCounts[supportIdx]--;
				Global.totalSupportCallCounts[supportIdx]++;
				// Key pads the index to two digits, so index 3 writes
				// "total_support_03_call_count".
				PlayerPrefs.SetInt("total_support_" + String.Format("{0:D2}", supportIdx) + "_call_count", Global.totalSupportCallCounts[supportIdx]);
				// Achievements count only in Battle, so tutorial calls raise the totals without
				// unlocking; indices 0 and 1 have thresholds of 20 and 10.
				if(state == States.Battle){
					if(Global.totalSupportCallCounts[0] >= 20){
						CheckAchievement(Global.AchievementTypes.TotalBombingCount20);
					}
					if(Global.totalSupportCallCounts[1] >= 10){
						CheckAchievement(Global.AchievementTypes.TotalBlockBusterCount10);
					}
				}
				// Disables the button, spawns the player-side executer and restarts the cooldown
				// gauge at frame 7; the cooldown timer is set to the full time for this support.
				supportButtons[supportIdx].SetControlState(UIButton.CONTROL_STATE.DISABLED);
				GameObject ammoClone = ((GameObject)Instantiate(supportExecuterPrefabs[supportIdx], Vector3.zero, Quaternion.identity));
				ammoClone.GetComponent<ExecuterController>().campType = Global.CampTypes.Player;
				remainSupportCoolTimes[supportIdx] = Global.supportCoolTimes[supportIdx];
				supportCoolTimeGauges[supportIdx].gameObject.SetActiveRecursively(true);
				supportCoolTimeGauges[supportIdx].Hide(false);
				supportCoolTimeGauges[supportIdx].StopAnim();
				supportCoolTimeGauges[supportIdx].PlayAnim(0);
				supportCoolTimeGauges[supportIdx].SetCurFrame(7);
				
				Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
			}else{
				Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
			}
		}else{
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
		RefreshSupportAmmoInfos();
	}
	
	/// <summary>
	/// No state check: every TNT currently listed is triggered together with one big camera shake,
	/// and the FirstUseTnt achievement counts only in Battle.
	/// </summary>
	public void OnTntButtonClicked(){
		if(Global.tntControllerList.Count > 0){
			foreach(TntController tntController in Global.tntControllerList){
				tntController.OnTriggered();
			}
			ShakeCamera(Global.ShakeTypes.Big);
			if(state == States.Battle){
				Global.sceneController.CheckAchievement(Global.AchievementTypes.FirstUseTnt);
			}
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
		}else{
			ShowNoTntMessage();
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
	}
	
	/// <summary>
	/// No state check either; only the star-shell cooldown gates it, and the shell is spawned as a
	/// player-side executer.
	/// </summary>
	public void OnStarShellButtonClicked(){
		if(remainStarShellCoolTime <= 0){
			GameObject starShellClone = ((GameObject)Instantiate(starShellExecuterPrefab, Vector3.zero, Quaternion.identity));
			starShellClone.GetComponent<ExecuterController>().campType = Global.CampTypes.Player;
			remainStarShellCoolTime = Global.starShellCoolTime;
			starShellButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(true);
			starShellCoolTimeGauge.Hide(false);
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.PlayAnim(0);
			starShellCoolTimeGauge.SetCurFrame(7);
			
			// Stops any tween on the button and restores scale 1, so it does not stay stuck at a
			// half-finished scale while disabled.
			iTween.Stop(starShellButton.gameObject);
			starShellButton.transform.localScale = new Vector3(1f, 1f, 1f);
			Global.soundManager.PlayFxSound(Global.soundManager.startShellShotSound);
		}else{
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
	}
	
	public void OnTrapSelectButtonClicked(IUIObject obj){
		if(state != States.BoobyTrap){
			return;
		}

		UIButton button = (UIButton)obj;
		// Button data holds the trap type as an int and is cast straight to TrapTypes.
		selectedTrapType = (Global.TrapTypes)(int)button.data;
		ShowSelectedTrap();
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
	
	/// <summary>
	/// Hides every trap picture, then shows only the selected one and moves the selection box in
	/// front of its button.
	/// </summary>
	private void ShowSelectedTrap(){
		foreach(PackedSprite trapPicture in trapPictures){
			trapPicture.Hide(true);
		}
		
		trapPictures[(int)selectedTrapType].Hide(false);
		trapSelectedBox.transform.position = (trapButtons[(int)selectedTrapType].transform.position + new Vector3(0f, 0f, -1f));
		
		// Only Mine and Tnt set the name and comment labels; any other type keeps the previous
		// text, while the damage label always updates.
		switch(selectedTrapType){
		case Global.TrapTypes.Mine:
			selectedTrapNameLabel.Text = Localize.textBattleMine;
			trapCommentLabel.Text = Localize.textBattleMineNoteComment;
			break;
		case Global.TrapTypes.Tnt:
			selectedTrapNameLabel.Text = Localize.textBattleTnt;
			trapCommentLabel.Text = Localize.textBattleTntNoteComment;
			break;
		}
		trapDamageLabel.Text = Global.trapDamageRatings[(int)selectedTrapType].ToString();
	}
	#endregion
}
