/*
 * Runs the save-slot selection screen. Start builds one achievement row per achievement type,
 * wires each slot and delete button to its slot index, sets localized labels and then fades in.
 * RefreshUI reads each slot's saved progress from PlayerPrefs into the Global arrays. For each
 * slot it shows or hides labels, the delete button and the new-game text, depending on whether the
 * slot's current_stage key exists. It also re-syncs achievement locks and progress text and the
 * survival purchase panel. A slot click either loads that slot's saved state into Global or writes
 * a fresh starting state, and ToNextScene then picks the battle or store scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds on SceneController, which supplies the fade coroutines, the tip objects, ShowFadeFilter
/// and CheckAchievement used below. Every per-slot array is indexed by Global.SlotTypes and needs
/// at least Global.SlotTypes.Count entries.
/// </summary>
public class SlotSceneController : SceneController
{
	public FadeEffectManager	fadeEffectManager;
	public Camera				uiCamera;
	public SpriteText			totalGoldBarCountLabel;
	public GameObject			askDeletePanel;
	public GameObject			loadingText;
	public GameObject			lockFilterButton;
	
	/// <summary>
	/// Per-slot panels. RefreshUI turns a slot's panel on before changing its children and turns it
	/// off again for empty slots.
	/// </summary>
	public GameObject[]			slotInformationPanels;
	public PackedSprite[]		toBeContinuedTexts;
	public SpriteText[]			chapterNumberLabels;
	public SpriteText[]			stageNumberLabels;
	public SpriteText[]			timeTexts;
	public SpriteText[]			timeLabels;
	public SpriteText			difficultyLabel;
	public SpriteText			bestKillsCountLabel;
	public UIButton[]			slotButtons;
	public UIButton[]			deleteButtons;
	public SpriteText[]			deleteButtonLabels;

	public GameObject			purchaseSurvivalUnlockPanel;
	public SpriteText			purchaseSurvivalUnlockLabel;
	public SpriteText			survivalDescription;
	public SpriteText			restoreLabel;
	
	/// <summary>
	/// Highlight for the chosen slot. RefreshUI hides every one, so the click handler shows the
	/// chosen one only after its RefreshUI call.
	/// </summary>
	public PackedSprite[]		slotGemLightSelecteds;
	
	public SpriteText[]			newGameTexts;
	public SpriteText[]			stageTexts;

	/// <summary>
	/// A mode title moves to its top anchor when the slot has saved data and to its middle anchor
	/// when the slot is empty.
	/// </summary>
	public Transform[]			modeTitleTopTransforms;
	public Transform[]			modeTitleMiddleTransforms;
	public PackedSprite[]		modeTitle;

	/// <summary>
	/// One shared label, not per slot. Only the campaign branch of RefreshUI shows it.
	/// </summary>
	public SpriteText			allMissionCompletedText;
	
	public UIButton[]			difficultyButtons;

	public SpriteText			alertNoText;
	public SpriteText			alertYesText;
	public SpriteText			askDeleteText;
	
	public SpriteText[]			totalMoneyLabels;
	public SpriteText[]			goldBarCountLabels;

	/// <summary>
	/// Set by both the slot and the delete button handlers. OnDeleteYesButtonClicked deletes
	/// whichever slot the last delete click stored here.
	/// </summary>
	protected int				selectedSlotIdx;
	
	public GameObject			achievementPanel;
	public UIButton				achievementBackButton;
	public UIScrollList		achievementScrollList;
	public GameObject			achievementListItemContainerPrefab;
	public GameObject			achievementBackgroundPrefab;
	/// <summary>
	/// Indexed by achievement enum value and filled in Start. RefreshUI restarts these animations
	/// and so needs Start to have filled the array first.
	/// </summary>
	private PackedSprite[]		achievementAchievedPackedSprites = new PackedSprite[(int)Global.AchievementTypes.Count];
	public GameObject			achievementTitleLabelPrefab;
	public GameObject			achievementDescriptionLabelPrefab;
	public GameObject			achievementProgressLabelPrefab;
	/// <summary>
	/// Only achievements whose to-do amount is not 1 get an entry. The rest stay null, so every use
	/// repeats the same != 1 test.
	/// </summary>
	private SpriteText[]		achievementProgressSpriteTextes = new SpriteText[(int)Global.AchievementTypes.Count];
	public GameObject			achievementGoldIconPrefab;
	public GameObject			achievementGoldValueLabelPrefab;
	public GameObject			achievementLockPrefab;

	/// <summary>
	/// Shown while a purchase or restore is pending. While it is active, the device back button is
	/// ignored.
	/// </summary>
	public GameObject			inAppLockFilter;

	public GameObject			facebookPageLinkPanel;
	public SpriteText			facebookPageLinkVisitText;
	public SpriteText			facebookPageLinkCancelText;
	public SpriteText			facebookPageLinkDescriptionText;
	/// <summary>
	/// True only between pressing Visit and the app resuming. OnApplicationPause uses it to award
	/// the page-link achievement once per visit.
	/// </summary>
	private bool				facebookPangeLinkClicked;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override IEnumerator Start()
	{
		base.Start();

		InitFacebookPageLinkPanel();
		
		inAppLockFilter.SetActiveRecursively(false);
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.SlotMusic);
		
		lockFilterButton.SetActiveRecursively(false);

		// One list row per achievement. Row i carries the enum value i as its data, so the enum
		// order and the Global achievement lists must agree.
		for(int i=0; i<(int)Global.AchievementTypes.Count; ++i)
		{

			// Each part is created at the origin and then parented to the row container, so the
			// localPosition values below are offsets within the row.
			UIListItemContainer				container				= ((GameObject)Instantiate(achievementListItemContainerPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIListItemContainer>();
			Global.AchievementTypes		achievementType			= (Global.AchievementTypes)i;
			container.data	= achievementType;

			PackedSprite						achievementBackground	= ((GameObject)Instantiate(achievementBackgroundPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
			achievementBackground.renderCamera	= uiCamera;
			achievementBackground.transform.parent	= container.transform;
			achievementBackground.transform.localPosition	= Vector3.zero;

			PackedSprite						achievementAchieved		= ((GameObject)Instantiate(achievementLockPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
			achievementAchieved.renderCamera	= uiCamera;
			achievementAchieved.transform.parent	= container.transform;
			achievementAchieved.transform.localPosition	= new Vector3(85.0f, -1.7f, -0.1f);

			// Stopping first makes the lock animation restart in the state that matches
			// Global.isAchieved. RefreshUI repeats this same pair later.
			achievementAchieved.StopAnim();
			achievementAchieved.PlayAnim(Global.isAchieved[i] ? "UnLock" : "Lock");
			// Keeping the sprite lets RefreshUI change its animation later without searching the
			// scroll list.
			achievementAchievedPackedSprites[i] = achievementAchieved;

			SpriteText						achievementTitleLabel	= ((GameObject)Instantiate(achievementTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			achievementTitleLabel.renderCamera					= uiCamera;
			achievementTitleLabel.Text							= Global.achievementTitleList[i];
			achievementTitleLabel.transform.parent				= container.transform;
			achievementTitleLabel.transform.localPosition		= new Vector3(-95.0f, 5.3f, -0.1f);

			SpriteText						achievementDescriptionLabel	= ((GameObject)Instantiate(achievementDescriptionLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			achievementDescriptionLabel.renderCamera			= uiCamera;
			achievementDescriptionLabel.Text					= Global.achievementDescList[i];
			achievementDescriptionLabel.transform.parent		= container.transform;
			achievementDescriptionLabel.transform.localPosition	= new Vector3(-95.0f, -7.1f, -0.1f);
			
			
			// One-step achievements (to-do amount 1) get no progress label. For a target of 5000
			// with 1234 kills so far, the label reads "<textSlotProgress> : 1234 / 5000".
			if(Global.achievementToDoAmountList[i] != 1)
			{
				SpriteText					achievementProgressLabel	= ((GameObject)Instantiate(achievementProgressLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
				achievementProgressLabel.renderCamera					= uiCamera;
				achievementProgressLabel.Text							= getProgressString(achievementType);
				achievementProgressLabel.transform.parent				= container.transform;
				achievementProgressLabel.transform.localPosition		= new Vector3(68.0f, 5.4f, -0.1f);
				achievementProgressSpriteTextes[i]						= achievementProgressLabel;
			}
			
			// The CompleteAllMissions achievement, which unlocks survival, shows no gold reward icon or
			// amount. Every other row shows "+ " followed by its reward.
			if(i != (int)Global.AchievementTypes.CompleteAllMissions)
			{
				PackedSprite				achievementGoldIcon			= ((GameObject)Instantiate(achievementGoldIconPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				achievementGoldIcon.renderCamera					= uiCamera;
				achievementGoldIcon.transform.parent				= container.transform;
				achievementGoldIcon.transform.localPosition			= new Vector3(50.0f, -6.9f, -0.1f);

				SpriteText					achievementGoldValueLabel	= ((GameObject)Instantiate(achievementGoldValueLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
				achievementGoldValueLabel.renderCamera				= uiCamera;
				achievementGoldValueLabel.Text						= "+ " + Global.achievementRewardAmountList[i];
				achievementGoldValueLabel.transform.parent			= container.transform;
				achievementGoldValueLabel.transform.localPosition	= new Vector3(58.0f, -3.0f, -0.1f);
			}
			
			
			achievementScrollList.AddItem(container);
			// Keeps the x and y that AddItem gave the row and sets only its depth to 1.0.
			container.transform.localPosition	= new Vector3(container.transform.localPosition.x, container.transform.localPosition.y, 1.0f);
		}
		// The panel stays hidden until OnAchievementsButtonClicked opens it.
		achievementPanel.SetActiveRecursively(false);
		
		// Fills the slot labels before the fade-in so the screen already shows saved data when it
		// becomes visible.
		RefreshUI();
		
		for(int i=0; i<(int)Global.SlotTypes.Count; ++i)
		{
			UIButton		button	= slotButtons[i];
			// The slot index is stored as the button's data, and the click handlers cast it back
			// to int to learn which slot was pressed.
			button.data				= i;
			button.AddValueChangedDelegate(OnSlotButtonClicked);

			
			UIButton		_deleteButton	= deleteButtons[i];
			_deleteButton.data				= i;
			_deleteButton.AddValueChangedDelegate(OnDeleteButtonClicked);
			deleteButtonLabels[i].Text		= Localize.textSlotNewGame;

			newGameTexts[i].Text			= Localize.textSlotNewGame;
		}

		loadingText.SetActiveRecursively(false);
		
		// The tip objects from the base class stay hidden until ToNextScene shows them during
		// loading.
		tipBackground.gameObject.SetActiveRecursively(false);
		tipText.gameObject.SetActiveRecursively(false);

		
		purchaseSurvivalUnlockLabel.Text			= Localize.textSlotSurvivalUnlock;
		restoreLabel.Text							= Localize.textSlotRestore;
		survivalDescription.Text					= Localize.textSlotSurvivalDesc;

		// Hidden first, then shown again by setSurvivalUnlockPanelAppear unless survival is
		// already unlocked.
		purchaseSurvivalUnlockPanel.SetActiveRecursively(false);
		setSurvivalUnlockPanelAppear();


		alertNoText.Text			= Localize.textAlertNo;
		alertYesText.Text			= Localize.textAlertYes;
		askDeleteText.Text			= Localize.textSlotAskDelete;
		
		askDeletePanel.SetActiveRecursively(false);

		RelocateAllUIs();
		ReScaleAllUIs();

		// Start pauses here until the fade-in coroutine finishes.
		yield return StartCoroutine(FadeInScene());
		
		RefreshUI();

		// Achievemnt

		if(!Global.isAchieved[(int)Global.AchievementTypes.LikeFacebookPage] && Global.LikeFacebookPage)
		{
			// Awards the achievement when Global.LikeFacebookPage is already set but the
			// achievement is not yet recorded.
			CheckAchievement(Global.AchievementTypes.LikeFacebookPage);
		}
	}


	/// <summary>
	/// Shows the purchase panel unless the survival_mode_unlocked key exists with value 1. A
	/// missing key, 0 or any other value leaves the panel visible. RefreshUI reads the same key to
	/// enable the survival slot button.
	/// </summary>
	private void setSurvivalUnlockPanelAppear()
	{
		if(PlayerPrefs.HasKey("survival_mode_unlocked"))
		{
			if(PlayerPrefs.GetInt("survival_mode_unlocked") == 1)
			{
				purchaseSurvivalUnlockPanel.SetActiveRecursively(false);
			}
			else
			{
				purchaseSurvivalUnlockPanel.SetActiveRecursively(true);
			}
		}
		else
		{
			purchaseSurvivalUnlockPanel.SetActiveRecursively(true);
		}
	}
	
	void OnDisable()
	{
		// Runs whenever this component is disabled, including when the scene unloads, and sets the
		// flag.
		Global.doUnloadUnusedAssets	= true;
	}
	
	/// <summary>
	/// Copies the account gold total and each saved slot's values from PlayerPrefs into Global,
	/// then sets each slot's visibility. It ends by briefly activating the achievement panel to
	/// update the lock sprites and progress texts. It deactivates the panel afterwards, so the
	/// panel is hidden after every call, even if it was open.
	/// </summary>
	private void RefreshUI()
	{
		// Slot Info 갱신. - verified 02.2014
		
		Global.totalGoldBarCount	= PlayerPrefs.GetInt("total_gold_bar_count", 0);
		Debug.Log("Total Gold Bar Count : " + Global.totalGoldBarCount);
		totalGoldBarCountLabel.Text	= "" + Global.totalGoldBarCount;
		
		// Clears every highlight. The click handlers show the chosen one again after this call.
		for(int i=0; i<(int)Global.SlotTypes.Count; ++i)
		{
			slotGemLightSelecteds[i].Hide(true);
		}
		
		for(int i=0; i<(int)Global.SlotTypes.Count; ++i)
		{
			// Activated first so the Hide calls below reach its children. Empty slots turn it off
			// again further down.
			slotInformationPanels[i].SetActiveRecursively(true);

			// A slot counts as saved only if its current_stage key exists. Keys carry the slot
			// index as two digits, so slot 1 uses "current_stage_idx_in_slot_01". Deleting this
			// one key is enough to make the slot look empty.
			if(PlayerPrefs.HasKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", i)))
			{
				modeTitle[i].transform.localPosition	= modeTitleTopTransforms[i].transform.localPosition;
				
				// These GetInt and GetFloat calls have no default argument, so a missing key reads
				// as 0.
				Global.currentChapterIdxs[i]	= PlayerPrefs.GetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", i));
				Global.currentStageIdxs[i]		= PlayerPrefs.GetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", i));
				Global.totalPlayTimes[i]		= PlayerPrefs.GetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", i));
				Global.bestKillsCount[i]		= PlayerPrefs.GetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", i));
				Global.totalMoneys[i]			= PlayerPrefs.GetInt("total_money_in_slot_" + string.Format("{0:D2}", i));
				Global.totalScores[i]			= PlayerPrefs.GetInt("total_score_in_slot_" + string.Format("{0:D2}", i));

				chapterNumberLabels[i].Hide(false);
				stageNumberLabels[i].Hide(false);
				goldBarCountLabels[i].Hide(false);
				stageTexts[i].Hide(false);
				timeTexts[i].Hide(false);
				timeLabels[i].Hide(false);
				
				// Indexes are stored from zero and shown from one. Chapter 0, stage 2 shows
				// "<textSlotChapter> 1" and "<textSlotDay>-3".
				chapterNumberLabels[i].Text			= Localize.textSlotChapter + " " + (Global.currentChapterIdxs[i] + 1);
				stageNumberLabels[i].Text			= Localize.textSlotDay + "-" + (Global.currentStageIdxs[i] + 1);
				timeTexts[i].Text					= Localize.textSlotTime;
				
				int		totalPlayTimeInSeconds		= (int)Global.totalPlayTimes[i];
				// Splits the slot's kept play time into h:m:s. For example, 3725 seconds
				// becomes "01:02:05". A missing key shows 00:00:00.
				timeLabels[i].Text					= string.Format("{0:D2}", totalPlayTimeInSeconds / 60 / 60) + ":" + string.Format("{0:D2}", (totalPlayTimeInSeconds / 60) % 60) + ":" + string.Format("{0:D2}", totalPlayTimeInSeconds % 60);

				deleteButtons[i].Hide(false);
				deleteButtonLabels[i].Hide(false);
				
				if(i == (int)Global.SlotTypes.Campaign)
				{
					// Any campaign chapter index above 0 counts as all missions done. The stage
					// and time labels hide, the shared completed text shows, and
					// OnSlotButtonClicked refuses this slot.
					if(Global.currentChapterIdxs[i] > 0)
					{
						stageNumberLabels[i].Text		= "All Missions Completed.";

						allMissionCompletedText.Hide(false);
						stageNumberLabels[i].Hide(true);
						timeTexts[i].Hide(true);
						timeLabels[i].Hide(true);
					}
					
					else
					{
						allMissionCompletedText.Hide(true);
						stageNumberLabels[i].Hide(false);
						timeTexts[i].Hide(false);
						timeLabels[i].Hide(false);
					}
				}
				else
				{
					// Survival
					bestKillsCountLabel.Text		= Global.bestKillsCount[i] + " Kills";
					modeTitle[i].StopAnim();
					modeTitle[i].PlayAnim(1);
				}
				
				
				// When the chapter index is at or past chapterInfoList.Count, the slot shows only
				// the to-be-continued text and its button is hidden. This keeps ToNextScene from
				// indexing chapterInfoList with that value.
				if(Global.currentChapterIdxs[i] >= Global.chapterInfoList.Count)
				{
					toBeContinuedTexts[i].Hide(false);
					
					chapterNumberLabels[i].Hide(true);
					stageNumberLabels[i].Hide(true);
					goldBarCountLabels[i].Hide(true);
					
					timeLabels[i].Hide(true);
					stageTexts[i].Hide(true);
					timeTexts[i].Hide(true);
				
					slotButtons[i].Hide(true);
					slotGemLightSelecteds[i].Hide(true);
				}
				else
				{
					toBeContinuedTexts[i].Hide(true);
					// Shows the account-wide gold bar total, which is the same in every slot.
					goldBarCountLabels[i].Text				= "" + Global.totalGoldBarCount;
					
					slotButtons[i].Hide(false);
					slotGemLightSelecteds[i].Hide(true);
				}
				
				newGameTexts[i].Hide(true);
				
			}
			
			else
			{
				// Empty slot: title centered, details hidden, new-game text shown.
				modeTitle[i].transform.localPosition	= modeTitleMiddleTransforms[i].transform.localPosition;
				
				if(i == (int)Global.SlotTypes.Survival)
				{
					// A value of 0 or a missing key means locked and the button is disabled. The
					// same 0 or 1 also picks the mode title animation.
					int		isSurvivalWarmUpMode		= PlayerPrefs.GetInt("survival_mode_unlocked", 0);
					Global.survivalModeUnLocked			= (isSurvivalWarmUpMode == 0 ? false : true);

					modeTitle[i].StopAnim();
					modeTitle[i].PlayAnim(isSurvivalWarmUpMode);
					
					if(Global.survivalModeUnLocked)
					{
						slotButtons[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					else
					{
						slotButtons[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
					}

				}
				else
				{
					// Resets the shared completed text for an empty campaign slot. Otherwise a
					// deleted finished save would leave it showing.
					allMissionCompletedText.Hide(true);
					stageNumberLabels[i].Hide(false);
					timeTexts[i].Hide(false);
					timeLabels[i].Hide(false);
				}
				
				slotInformationPanels[i].SetActiveRecursively(false);

				chapterNumberLabels[i].Hide(true);
				toBeContinuedTexts[i].Hide(true);
				stageNumberLabels[i].Hide(true);
				goldBarCountLabels[i].Hide(true);
					
				timeLabels[i].Hide(true);
				stageTexts[i].Hide(true);
				timeTexts[i].Hide(true);
				
				deleteButtons[i].Hide(true);
				deleteButtonLabels[i].Hide(true);

				newGameTexts[i].Hide(false);
			}
		}
		
		achievementPanel.SetActiveRecursively(true);
		
		// Uses the same != 1 test as Start so that null progress entries are skipped.
		for(int i=0; i<(int)Global.AchievementTypes.Count; ++i)
		{
			achievementAchievedPackedSprites[i].StopAnim();
			achievementAchievedPackedSprites[i].PlayAnim(Global.isAchieved[i] ? "UnLock" : "Lock");
			
			if(Global.achievementToDoAmountList[i] != 1)
			{
				achievementProgressSpriteTextes[i].Text		= getProgressString((Global.AchievementTypes)i);
			}

		}
		achievementPanel.SetActiveRecursively(false);

		// Runs again at the end because a purchase or restore that triggered this refresh may have
		// changed the unlock key.
		setSurvivalUnlockPanelAppear();

	}
	
	/// <summary>
	/// Deletes only the current_stage key of the slot stored by OnDeleteButtonClicked. The slot's
	/// other keys stay, but RefreshUI and OnSlotButtonClicked ignore them until a new game
	/// overwrites them.
	/// </summary>
	public void OnDeleteYesButtonClicked()
	{
		// Delete Slot - verified 02.2014
		
		PlayerPrefs.DeleteKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));

		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		
		RefreshUI();
		
		askDeletePanel.SetActiveRecursively(false);

		ShowFadeFilter(false);
	}
	
	public void OnDeleteNoButtonClicked()
	{
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		
		askDeletePanel.SetActiveRecursively(false);

		ShowFadeFilter(false);
	}
	
	/// <summary>
	/// Locks input, records the slot, then takes one of three paths. A saved slot reloads its state
	/// from PlayerPrefs. An empty survival slot and an empty campaign slot each write a fresh
	/// starting state. Each path then starts ToNextScene. The lock filter stays on so no second
	/// click can start another transition.
	/// </summary>
	public void OnSlotButtonClicked(IUIObject obj)
	{
		// Load Game Info - verified 02.2014
		
		lockFilterButton.SetActiveRecursively(true);
		
		UIButton			button		= (UIButton)obj;
		selectedSlotIdx					= (int)button.data;
		Global.currentSlotIdx			= selectedSlotIdx;

		// Written before any check, so it is also saved when the click is refused below.
		PlayerPrefs.SetInt("last_played_slot_idx", selectedSlotIdx);
		
		if(PlayerPrefs.HasKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx)))
		{
			// A completed campaign is refused with the error sound. The lock is released and no
			// scene change starts.
			if((Global.currentSlotIdx == (int)Global.SlotTypes.Campaign) && (Global.currentChapterIdxs[Global.currentSlotIdx] > 0))
			{
				lockFilterButton.SetActiveRecursively(false);
				Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
				return;
			}
			Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
			
			Global.currentChapterIdxs[selectedSlotIdx]		= PlayerPrefs.GetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.currentStageIdxs[selectedSlotIdx]		= PlayerPrefs.GetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.totalPlayTimes[selectedSlotIdx]			= PlayerPrefs.GetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.totalMoneys[selectedSlotIdx]				= PlayerPrefs.GetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.totalScores[selectedSlotIdx]				= PlayerPrefs.GetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.totalSpinTokenCounts[selectedSlotIdx]	= PlayerPrefs.GetInt("total_spin_coin_count_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			
			// Rebuilds weapon ownership for every type and level. Nonzero means owned, and a
			// missing key reads as 0, which means not owned.
			for(int i=0; i<(int)Global.WeaponTypes.Count; ++i)								// Weapons of player.
			{
				for(int j=0; j<Global.MaxWeaponLevelCount; ++j)
				{
					if(PlayerPrefs.GetInt("have_weapon_" + string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) != 0)
						Global.haveWeapons[i, j]					= true;
					else
						Global.haveWeapons[i, j]					= false;
				}
				
				Global.equippedWeaponLevels[i]						= PlayerPrefs.GetInt("equip_weapon_level_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
				Global.haveWeaponAmmoCounts[i]						= PlayerPrefs.GetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			for(int i=0; i<(int)Global.SupportTypes.Count; ++i)										// Supports of player.
			{
				Global.haveSupportAmmoCounts[i]		= PlayerPrefs.GetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			for(int i=0; i<(int)Global.TrapTypes.Count; ++i)											// Traps of player.
			{
				Global.haveTrapAmmoCounts[i]		= PlayerPrefs.GetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			for(int i=0; i<(int)Global.AssistanceTypes.Count; ++i)								// Have assistances.
			{
				Global.haveAssistances[i]			= (PlayerPrefs.GetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) == 0 ? false : true);
			}

			Global.currentBaseHpLevel				= PlayerPrefs.GetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			Global.remainBaseHp						= PlayerPrefs.GetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			
			
			// UI 갱신.
			RefreshUI();

			// RefreshUI has just hidden every highlight, so the chosen one is shown again after
			// it.
			slotGemLightSelecteds[selectedSlotIdx].Hide(false);
			
			// Not awaited. The coroutine carries on over the following frames while the lock
			// filter keeps blocking input.
			StartCoroutine(ToNextScene());
		}
		else
		{
			if(selectedSlotIdx == (int)Global.SlotTypes.Survival)		// Survival
			{
				lockFilterButton.SetActiveRecursively(true);
				Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
				// 새로운 게임 정보 입력 및 슬롯에 저장. - verified 02.2014
				Global.currentChapterIdxs[selectedSlotIdx]		= 0;
				Global.currentStageIdxs[selectedSlotIdx]		= 0;
				Global.totalPlayTimes[selectedSlotIdx]			= 0;
				Global.totalMoneys[selectedSlotIdx]				= Global.initialSurvivalMoney;
				Global.totalScores[selectedSlotIdx]				= 0;
				Global.lastWeaponType							= Global.WeaponTypes.Rifle;
				Global.currentWeaponType						= Global.WeaponTypes.Rifle;
				Global.bestKillsCount[selectedSlotIdx]			= 0;
				
				PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentChapterIdxs[selectedSlotIdx]);
				PlayerPrefs.SetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentStageIdxs[selectedSlotIdx]);
				PlayerPrefs.SetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalPlayTimes[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalMoneys[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalScores[selectedSlotIdx]);
				PlayerPrefs.SetInt("last_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int)Global.lastWeaponType);
				PlayerPrefs.SetInt("current_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int)Global.currentWeaponType);
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.bestKillsCount[selectedSlotIdx]);
				
				// Marks every level below weaponLevelCounts[i] as owned. Ammo and equipped level
				// end up from the last level: a count of 3 gives level 2's max ammo and equipped
				// level 2.
				for(int i=0; i<(int)Global.WeaponTypes.Count; ++i)
				{
					for(int j=0; j<Global.weaponLevelCounts[i]; ++j)
					{
						Global.haveWeapons[i, j]					= true;
						Global.haveWeaponAmmoCounts[i]				= Global.weaponMaxAmmoCounts[i, j];
						Global.equippedWeaponLevels[i]				= j;
					}
					
					PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[i]);
					
					// Saves the ownership flag for every level up to MaxWeaponLevelCount, and the
					// equipped level each time through.
					for(int j=0; j<Global.MaxWeaponLevelCount; ++j)
					{
						// 무기 정보 저장.
						PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (Global.haveWeapons[i, j] ? 1 : 0));
						PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.equippedWeaponLevels[i]);
					}
				}
				
				for(int i=0; i<(int)Global.SupportTypes.Count; ++i)
				{
					// Survival starts with no support ammo, the initial trap counts and no
					// assistances.
					Global.haveSupportAmmoCounts[i]		= 0;
					PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[i]);
					
				}
				
				for(int i=0; i<(int)Global.TrapTypes.Count; ++i)
				{
					Global.haveTrapAmmoCounts[i]		= Global.trapInitialCounts[i];
					PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[i]);
				}
				
				for(int i=0; i<(int)Global.AssistanceTypes.Count; ++i)
				{
					Global.haveAssistances[i]			= false;
					PlayerPrefs.SetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (Global.haveAssistances[i] ? 1 : 0));
				}
				
				Global.currentBaseHpLevel			= 0;		// 베이스 체력 레벨.
				// Base level 0 starts at full health, maxBaseHps[0].
				Global.remainBaseHp					= Global.maxBaseHps[Global.currentBaseHpLevel];
				
				PlayerPrefs.SetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentBaseHpLevel);
				PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
				
				
				// UI 갱신.
				RefreshUI();

				ShowFadeFilter(false);
				
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				
				StartCoroutine(ToNextScene());
			}
			else
			{
				// Create New Game
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				lockFilterButton.SetActiveRecursively(true);
				
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				
				// The empty campaign slot uses the menu sound where the survival path uses
				// buttonCompleted.
				Global.soundManager.PlayFxSound(Global.soundManager.menuSound);

				// 새로운 게임 정보 입력 및 슬롯에 저장. - verified 02.2014
				Global.currentChapterIdxs[selectedSlotIdx]		= 0;
				Global.currentStageIdxs[selectedSlotIdx]		= 0;
				Global.totalPlayTimes[selectedSlotIdx]			= 0;
				// Campaign money starts at 0, unlike survival.
				Global.totalMoneys[selectedSlotIdx]				= 0;
				Global.totalScores[selectedSlotIdx]				= 0;
				Global.lastWeaponType							= Global.WeaponTypes.Rifle;
				Global.currentWeaponType						= Global.WeaponTypes.Rifle;
				Global.bestKillsCount[selectedSlotIdx]			= 0;
				
				PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentChapterIdxs[selectedSlotIdx]);
				PlayerPrefs.SetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentStageIdxs[selectedSlotIdx]);
				PlayerPrefs.SetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalPlayTimes[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalMoneys[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalScores[selectedSlotIdx]);
				PlayerPrefs.SetInt("last_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int)Global.lastWeaponType);
				PlayerPrefs.SetInt("current_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int)Global.currentWeaponType);
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.bestKillsCount[selectedSlotIdx]);
				
				for(int i=0; i<(int)Global.WeaponTypes.Count; ++i)
				{
					// Clears every level first, so only the defaults set below remain owned.
					for(int j=0; j<Global.MaxWeaponLevelCount; ++j)
					{
						Global.haveWeapons[i, j]					= false;
					}
					
					// 1, 2 번 무기는 기본적으로 장전되어 있음.
					if(i == 0 || i == 1)
					{
						Global.haveWeapons[i, 0]					= true;
						
						Global.haveWeaponAmmoCounts[i]				= Global.weaponMaxAmmoCounts[i, 0];
						
						Global.equippedWeaponLevels[i]				= 0;
					}
					else
					{
						Global.haveWeaponAmmoCounts[i]				= 0;
						// An equipped level of -1 marks a weapon as not owned yet, and it starts
						// with 0 ammo.
						Global.equippedWeaponLevels[i]				= -1;
					}
					
					PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[i]);
					
					for(int j=0; j<Global.MaxWeaponLevelCount; ++j)
					{
						// 무기 정보 저장.
						PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j)	+ "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeapons[i, j] ? 1 : 0);
						PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx),	Global.equippedWeaponLevels[i]);
					}
				}
				
				for(int i=0; i<(int)Global.SupportTypes.Count; ++i)
				{
					// Campaign supports start at their maximum ammo.
					Global.haveSupportAmmoCounts[i]		= Global.supportMaxAmmoCounts[i];
					PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[i]);
					
				}
				
				for(int i=0; i<(int)Global.TrapTypes.Count; ++i)
				{
					Global.haveTrapAmmoCounts[i]		= Global.trapInitialCounts[i];
					
					PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[i]);
				}
				
				for(int i=0; i<(int)Global.AssistanceTypes.Count; ++i)
				{
					Global.haveAssistances[i]			= false;
					PlayerPrefs.SetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (Global.haveAssistances[i] ? 1 : 0));
				}
				
				Global.currentBaseHpLevel			= 0;		// 베이스 체력 레벨.
				Global.remainBaseHp					= Global.maxBaseHps[Global.currentBaseHpLevel];
				
				PlayerPrefs.SetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentBaseHpLevel);
				PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
				
				
				// UI 갱신.
				RefreshUI();

				ShowFadeFilter(false);
				
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				
				StartCoroutine(ToNextScene());
			}
			
		}
		
	}
	
	/// <summary>
	/// Opens the delete confirmation and dims the screen. The slot index is saved here so the Yes
	/// handler knows which slot to clear, while No only closes the panel.
	/// </summary>
	public void OnDeleteButtonClicked(IUIObject obj)
	{
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		askDeletePanel.SetActiveRecursively(true);
		
		ShowFadeFilter(true);
		
		UIButton				button	= (UIButton)obj;
		selectedSlotIdx					= (int)button.data;
	}
	
	public override void OnDeviceBackButtonClicked()
	{
		// Ignored while a purchase or restore is pending, so the scene cannot change under it.
		if(inAppLockFilter.gameObject.active == true)
		{
			return;
		}
		
		StartCoroutine(ToTitleScene());
	}
	
	/// <summary>
	/// Waits 0.6 s, fades out, shows the loading text and a tip, then picks the scene. Survival
	/// always goes to BattleScene. A campaign goes to BattleScene for a trap-shooting stage or for
	/// chapter 0, stage 0, and to StoreScene otherwise. Chapter 0, stage 1 with a normal stage
	/// loads StoreScene.
	/// </summary>
	private IEnumerator ToNextScene()
	{
		yield return new WaitForSeconds(0.6f);
		yield return StartCoroutine(FadeOutScene());
		
		loadingText.SetActiveRecursively(true);
		
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		
		// Random.Range with int arguments excludes the upper bound, so the index stays inside
		// textTipList. The list needs at least one tip.
		Global.currentTipIdx			= Random.Range(0, Localize.textTipList.Count);
		tipText.Text					= Localize.textTipList[Global.currentTipIdx];
		
		
		if(Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
		{
			Application.LoadLevel("BattleScene");
		}
		else if(Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]].stageInfoList[Global.currentStageIdxs[Global.currentSlotIdx]].stageType == Global.StageTypes.TrapShooting)
		{
			Application.LoadLevel("BattleScene");
		}
		else if(Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0)
		{
			Application.LoadLevel("BattleScene");
		}
		else
		{
			Application.LoadLevel("StoreScene");
		}
		
	}


	private IEnumerator ToTitleScene()
	{
		yield return StartCoroutine(FadeOutScene());

		// The sound plays after the fade, just before the title scene loads.
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		
		Application.LoadLevel("TitleScene");
	}
	
	public void OnToTitleButtonClicked()
	{
		StartCoroutine(ToTitleScene());
	}
	
	/// <summary>
	/// Erases every PlayerPrefs key, including all slots, the gold total and the survival unlock,
	/// then quits. Application.Quit does nothing inside the editor.
	/// </summary>
	public void OnResetButtonClicked()
	{
		//debug
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
	
	public override void ShowAchievement(Global.AchievementTypes achievementType)
	{
		base.ShowAchievement(achievementType);

		// Refreshes so the lock animations and progress texts include the achievement just shown.
		RefreshUI();

	}

	public override void OnAchievementsButtonClicked()
	{
		achievementPanel.SetActiveRecursively(true);
	}
	
	public void OnAchievementBackButtonClicked()
	{
		achievementPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Returns an empty string for an achieved entry. Otherwise it returns
	/// "&lt;textSlotProgress&gt; : current / target", with the target taken from
	/// achievementToDoAmountList. Entries not in the switch show a current value of 0. With 37
	/// headshots against a target of 100, it reads "&lt;textSlotProgress&gt; : 37 / 100".
	/// </summary>
	private string getProgressString(Global.AchievementTypes achievement)
	{
		if(Global.isAchieved[(int)achievement] == true)
		{
			return string.Empty;
		}
		
		int		currentStatus			= 0;
		
		switch(achievement)
		{
		case Global.AchievementTypes.TotalKills5000:
		case Global.AchievementTypes.TotalKills10000:
		case Global.AchievementTypes.TotalKills50000:
		case Global.AchievementTypes.TotalKills100000:
			currentStatus				= Global.totalKillsCount;
			break;
			
		case Global.AchievementTypes.TotalHeadShot100:
		case Global.AchievementTypes.TotalHeadShot1000:
		case Global.AchievementTypes.TotalHeadShot5000:
			currentStatus				= Global.totalHeadShotCount;
			break;
			
		case Global.AchievementTypes.TotalLandMineKills100:
		case Global.AchievementTypes.TotalLandMineKills1000:
			// The switch maps both land-mine achievements to index 0 of totalTrapKillsCounts, and
			// the two support achievements to indexes 0 and 1 of totalSupportCallCounts.
			currentStatus				= Global.totalTrapKillsCounts[0];
			break;
			
		case Global.AchievementTypes.TotalBombingCount20:
			currentStatus				= Global.totalSupportCallCounts[0];
			break;
			
		case Global.AchievementTypes.TotalBlockBusterCount10:
			currentStatus				= Global.totalSupportCallCounts[1];
			break;
		}
		
		return string.Format("{0} : {1} / {2}", Localize.textSlotProgress, currentStatus, Global.achievementToDoAmountList[(int)achievement]);
	}
	
	public void OnPurchaseSurvivalUnlockButtonClicked()
	{	
		if(Global.InAppBillingSupported)
		{
			// The lock filter goes up before the purchase call. PurchaseInAppItemSucceeded or
			// CloseLoading takes it down again.
			inAppLockFilter.SetActiveRecursively(true);
			
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
			IABAndroid.purchaseProduct(Global.inAppBillingItemIDs[(int)Global.InAppItemTypes.SurvivalUnlock]);
		}
		else
		{
			// Without billing support only the sound plays, and no lock or purchase happens.
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
		}
	}

	public override void PurchaseInAppItemSucceeded(string p_id)
	{
		base.PurchaseInAppItemSucceeded(p_id);
		
		// Refreshes after the base handler so the slot buttons and the purchase panel show any
		// prefs the base changed.
		RefreshUI();
		
		inAppLockFilter.SetActiveRecursively(false);
	}
	
	public override void CloseLoading()
	{
		// Only lifts the lock and does not refresh the slots.
		inAppLockFilter.SetActiveRecursively(false);
	}
	
	public void OnRestoreButtonClicked()
	{
		// Locks input until a purchase callback or CloseLoading arrives.
		inAppLockFilter.SetActiveRecursively(true);
		
		IABAndroid.restoreTransactions();
	}
	
	public void OnFacebookLinkButtonClicked()
	{
		// Once the achievement is recorded, the button opens the page directly. Before that it
		// opens the panel that offers the reward.
		if(Global.isAchieved[(int)Global.AchievementTypes.LikeFacebookPage])
		{
			GoToFacebookPage();
		}
		else
		{
			OpenFacebookPageLinkPanel();
		}
	}

	private void InitFacebookPageLinkPanel()
	{
		facebookPangeLinkClicked		= false;
		
		facebookPageLinkVisitText.Text						= Localize.textBattleSNSVisit;
		facebookPageLinkCancelText.Text						= Localize.textBattleSNSLater;
		// The reward amount fills placeholder {0} of the localized description.
		facebookPageLinkDescriptionText.Text				= string.Format(Localize.textBattleFacebookPageLinkDescription, Global.achievementRewardAmountList[(int)Global.AchievementTypes.LikeFacebookPage]);
		
		facebookPageLinkPanel.SetActiveRecursively(false);
	}
	
	private void OpenFacebookPageLinkPanel()
	{
		facebookPageLinkPanel.SetActiveRecursively(true);
	}
	
	private void CloseFacebookPageLinkPanel()
	{
		facebookPageLinkPanel.SetActiveRecursively(false);
	}

	
	protected override void OnApplicationPause(bool pauseStatus)
	{
		base.OnApplicationPause(pauseStatus);
		
		// On resume after Visit, checks the achievement and closes the panel. Clearing the flag
		// means a later pause and resume without a new Visit checks nothing.
		if(pauseStatus == false)
		{
			if(facebookPangeLinkClicked == true)
			{
				CheckAchievement(Global.AchievementTypes.LikeFacebookPage);
				
				facebookPageLinkPanel.SetActiveRecursively(false);
				
				facebookPangeLinkClicked	= false;
			}
		}
	}
	
	public void OnFacebookPageLinkVisitButtonClicked()
	{
		// Set before leaving the app, because opening the page may pause the app and
		// OnApplicationPause looks for this flag on resume.
		facebookPangeLinkClicked	= true;

		GoToFacebookPage();
	}
	
	public void OnFacebookPageLinkCancelButtonClicked()
	{
		// Cleared so a later resume does not check the achievement.
		facebookPangeLinkClicked	= false;
		
		CloseFacebookPageLinkPanel();
	}
}
