/*
 * Runs the startup loading screen as one coroutine. It shows a splash sprite, fades in and applies
 * saved sound settings. It then decodes five JSON text resources (localization, stage order, game
 * tuning, units, achievements) into static fields on Global and Localize, and restores saved
 * counters from PlayerPrefs. Finally it fades out and loads TitleScene. Everything between the
 * second yield and the language check runs inside one frame, and the splash timing depends on
 * whether the current language type is KR.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Startup scene controller; it inherits Awake, Start and the FadeInScene and FadeOutScene
/// coroutines from SceneController, and Start waits on each fade before moving to its next step.
/// </summary>
public class LoadingSceneController : SceneController {
    public GameObject global;
    /// <summary>
    /// Shown first when the current language type is KR, and hidden from the start for every other
    /// language type.
    /// </summary>
    public PackedSprite ratingBackground;
    /// <summary>
    /// Shown from the start for non-KR language types; for KR it replaces the rating sprite only
    /// after that sprite's minimum display time has passed.
    /// </summary>
    public PackedSprite logoBackground;

    /// <summary>
    /// Only forwards to the base Awake, so whatever SceneController sets up there still runs before
    /// Start begins.
    /// </summary>
    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Returning IEnumerator makes Unity run Start as a coroutine. Each yield hands control back to
    /// the engine and execution resumes on a later frame, so the fades, waits and the whole data
    /// load all run in sequence inside this one method.
    /// </summary>
    protected override IEnumerator Start() {
        // Both sprites get CalcSize before the visibility choice, so the sprite hidden now is
        // already prepared when the KR path reveals it later without calling CalcSize again.
        this.ratingBackground.CalcSize();
        this.logoBackground.CalcSize();

        // Hide(true) hides a sprite and Hide(false) shows it. KR starts on the rating sprite with
        // the logo hidden; any other language type starts directly on the logo.
        if (Global.currentLanguageType == Global.LanguageTypes.KR) {
            this.ratingBackground.Hide(false);
            this.logoBackground.Hide(true);
        }
        else {
            this.ratingBackground.Hide(true);
            this.logoBackground.Hide(false);
        }

        // Captured before the first fade, so the KR minimum display time checked near the end
        // counts the fade-in and all the parsing, not just the later wait.
        float startTime = Time.time;
        // Waits for the inherited fade-in to finish before touching sound or data, so the first
        // sprite is fully visible while the blocking parse below runs.
        yield return StartCoroutine(this.FadeInScene());

        // An object tagged SoundManager must exist when this line runs. FindGameObjectWithTag
        // returns null when none is found, and GetComponent on null throws, which ends the
        // coroutine before any data is loaded.
        Global.soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
        // The three Load calls come first because SetBgmVolume below reads Global.bgmVolume, so
        // the music volume applied is whatever those calls leave in that field.
        Global.LoadFxVolume();
        Global.LoadBgmVolume();
        Global.LoadVibrate();
        Global.soundManager.SetBgmVolume(Global.bgmVolume);

        // Yields one frame after the fade and the sound setup. No yield follows until the language
        // check near the end, so all the file parsing below happens inside a single long frame.
        yield return null;

        // Resources.Load takes a path under a Resources folder without the file extension. The
        // decoded JSON is navigated as nested Hashtable objects and ArrayList arrays, so the top
        // level must decode to a Hashtable for the lookups below.
        TextAsset allDataText = Resources.Load("GameInfos/localization_info") as TextAsset;
        Hashtable allDataHash = MiniJSON.JsonDecode(allDataText.text) as Hashtable;

        // Picks the text table for the current language by lowercasing the enum name, so KR
        // selects localize_texts_kr. Every string in this block comes from that one table, so each
        // language's table needs the full key set.
        Hashtable textDataHash = allDataHash["localize_texts_" + Global.currentLanguageType.ToString().ToLower()] as Hashtable;

        // Every key read below must be present. The Hashtable indexer returns null for a missing
        // key, and ToString on null throws, which stops this coroutine so the scene never reaches
        // TitleScene.
        Localize.textAlertOK = textDataHash["alert_ok"].ToString();
        Localize.textAlertNo = textDataHash["alert_no"].ToString();
        Localize.textAlertYes = textDataHash["alert_yes"].ToString();
        Localize.textAlertUpgrade = textDataHash["alert_upgrade"].ToString();
        Localize.textAlertCancel = textDataHash["alert_cancel"].ToString();
        Localize.textAchieved = textDataHash["achieved"].ToString();
        Localize.textTitleTouchToStart = textDataHash["title_touch_to_start"].ToString();
        Localize.textTitleAskQuit = textDataHash["title_ask_quit"].ToString();
        Localize.textSlotChapter = textDataHash["slot_chapter"].ToString();
        Localize.textSlotDay = textDataHash["slot_day"].ToString();
        Localize.textSlotTime = textDataHash["slot_time"].ToString();
        Localize.textSlotNewGame = textDataHash["slot_new_game"].ToString();
        Localize.textSlotAskDelete = textDataHash["slot_ask_delete"].ToString();
        Localize.textSlotProgress = textDataHash["slot_progress"].ToString();
        Localize.textSlotSurvivalDesc = textDataHash["slot_survival_desc"].ToString();
        Localize.textSlotSurvivalUnlock = textDataHash["slot_survival_unlock"].ToString();
        Localize.textSlotRestore = textDataHash["slot_restore"].ToString();
        // Store labels follow the general alert and slot strings, then battle labels; each field
        // takes the stored string as is, with no formatting applied here.
        Localize.textStoreDamage = textDataHash["store_damage"].ToString();
        Localize.textStoreAccuracy = textDataHash["store_accuracy"].ToString();
        Localize.textStoreCapacity = textDataHash["store_capacity"].ToString();
        Localize.textStoreEquippedWeapon = textDataHash["store_equipped_weapon"].ToString();
        Localize.textStoreUnEquippedWeapon = textDataHash["store_unequipped_weapon"].ToString();
        Localize.textStoreWeaponTabTitle = textDataHash["store_weapon_tab_title"].ToString();
        Localize.textStoreSupportTabTitle = textDataHash["store_support_tab_title"].ToString();
        Localize.textStoreMaintainTabTitle = textDataHash["store_maintain_tab_title"].ToString();
        Localize.textStoreGetExtraTabTitle = textDataHash["store_get_extra_tab_title"].ToString();
        Localize.textStoreWeaponAmmoTabTitle = textDataHash["store_weapon_ammo_tab_title"].ToString();
        Localize.textStoreSupportAmmoTabTitle = textDataHash["store_support_ammo_tab_title"].ToString();
        Localize.textStoreTrapAmmoTabTitle = textDataHash["store_trap_ammo_tab_title"].ToString();
        Localize.textStoreWeaponUpgradeTabTitle = textDataHash["store_weapon_upgrade_tab_title"].ToString();
        Localize.textStoreSupportUpgradeTabTitle = textDataHash["store_support_upgrade_tab_title"].ToString();
        Localize.textStoreTrapUpgradeTabTitle = textDataHash["store_trap_upgrade_tab_title"].ToString();
        Localize.textStoreBuy = textDataHash["store_buy"].ToString();
        Localize.textStoreMax = textDataHash["store_max"].ToString();
        Localize.textStoreRepairComment = textDataHash["store_repair_comment"].ToString();
        Localize.textStoreUpgradeComment = textDataHash["store_upgrade_comment"].ToString();
        Localize.textStoreAutoReloadComment = textDataHash["store_auto_reload_comment"].ToString();
        Localize.textStoreNightVisionGogglesComment = textDataHash["store_night_vision_goggles_comment"].ToString();
        Localize.textStoreInAppLoading = textDataHash["store_in_app_loading"].ToString();
        Localize.textStoreAtLeastOneWeaponEquipAlert = textDataHash["store_at_least_one_weapon_equip_alert"].ToString();
        Localize.textStoreMine = textDataHash["store_mine"].ToString();
        Localize.textStoreBarrel = textDataHash["store_barrel"].ToString();
        Localize.textStoreTnt = textDataHash["store_tnt"].ToString();
        Localize.textStoreGambleLosingTicketComment = textDataHash["store_gamble_losing_ticket_comment"].ToString();
        Localize.textStoreGambleTryAgainComment = textDataHash["store_gamble_try_again_comment"].ToString();
        Localize.textStoreGambleEarnedComment = textDataHash["store_gamble_earned_comment"].ToString();
        Localize.textBattleMine = textDataHash["battle_mine"].ToString();
        Localize.textBattleBarrel = textDataHash["battle_barrel"].ToString();
        Localize.textBattleTnt = textDataHash["battle_tnt"].ToString();
        Localize.textBattleTrapNoteComment = textDataHash["battle_trap_note_comment"].ToString();
        Localize.textBattleMineNoteComment = textDataHash["battle_mine_note_comment"].ToString();
        Localize.textBattleBarrelNoteComment = textDataHash["battle_barrel_note_comment"].ToString();
        Localize.textBattleTntNoteComment = textDataHash["battle_tnt_note_comment"].ToString();
        Localize.textBattleTrapDamage = textDataHash["battle_trap_damage"].ToString();
        Localize.textBattleTrapNoAmmo = textDataHash["battle_trap_no_ammo"].ToString();
        Localize.textBattleTrapNoMoreInstall = textDataHash["battle_trap_no_more_install"].ToString();
        Localize.textBattleTrapCompleted = textDataHash["battle_trap_completed"].ToString();
        Localize.textBattleNotAllowedIndoors = textDataHash["battle_not_allowed_indoors"].ToString();
        Localize.textBattleReady = textDataHash["battle_ready"].ToString();
        Localize.textBattleGo = textDataHash["battle_go"].ToString();
        Localize.textBattleNoAmmo = textDataHash["battle_no_ammo"].ToString();
        Localize.textBattleReload = textDataHash["battle_reload"].ToString();
        Localize.textBattleHeadShot = textDataHash["battle_head_shot"].ToString();
        Localize.textBattleCombo = textDataHash["battle_combo"].ToString();
        Localize.textBattleLandMineDetected = textDataHash["battle_land_mine_detected"].ToString();
        Localize.textBattleNoTnt = textDataHash["battle_no_tnt"].ToString();
        Localize.textBattleFirstDefenseLineBroken = textDataHash["battle_first_defense_line_broken"].ToString();
        Localize.textBattleSecondDefenseLineBroken = textDataHash["battle_second_defense_line_broken"].ToString();
        Localize.textBattleFirstDefenseLineSuccess = textDataHash["battle_first_defense_line_success"].ToString();
        Localize.textBattleSecondDefenseLineSuccess = textDataHash["battle_second_defense_line_success"].ToString();
        Localize.textBattleDropCoin = textDataHash["battle_drop_coin"].ToString();
        Localize.textBattleEarnedCoin = textDataHash["battle_earned_coin"].ToString();
        Localize.textBattleResume = textDataHash["battle_resume"].ToString();
        Localize.textBattleRestart = textDataHash["battle_restart"].ToString();
        Localize.textBattleContinue = textDataHash["battle_continue"].ToString();
        Localize.textBattleTryAgain = textDataHash["battle_try_again"].ToString();
        Localize.textBattleExit = textDataHash["battle_exit"].ToString();
        Localize.textBattleKills = textDataHash["battle_kills"].ToString();
        Localize.textBattleCriticalHits = textDataHash["battle_critical_hits"].ToString();
        Localize.textBattleMaxComboCount = textDataHash["battle_max_combo_count"].ToString();
        Localize.textBattleCoinCount = textDataHash["battle_coin_count"].ToString();
        Localize.textBattleDefenseLineBonus = textDataHash["battle_defense_line_bonus"].ToString();
        Localize.textBattleTotalReward = textDataHash["battle_total_reward"].ToString();
        Localize.textBattleGetMine = textDataHash["battle_get_mine"].ToString();
        Localize.textBattleGetTnt = textDataHash["battle_get_tnt"].ToString();
        Localize.textBattleChapter = textDataHash["battle_chapter"].ToString();
        Localize.textBattleDay = textDataHash["battle_day"].ToString();
        Localize.textBattleNightBattle = textDataHash["battle_night_battle"].ToString();
        Localize.textBattleBonusStage = textDataHash["battle_bonus_stage"].ToString();
        // The help fields read keys with the battle_help_ prefix; the field names drop that prefix
        // and add a Text suffix.
        Localize.textBattleHelpPauseText = textDataHash["battle_help_pause"].ToString();
        Localize.textBattleHelpTriggerText = textDataHash["battle_help_trigger"].ToString();
        Localize.textBattleHelpReloadAmmoText = textDataHash["battle_help_reload_ammo"].ToString();
        Localize.textBattleHelpChangeWeaponText = textDataHash["battle_help_change_weapon"].ToString();
        Localize.textBattleHelpAirSupportText = textDataHash["battle_help_air_support"].ToString();
        Localize.textBattleHelpAmmoCountText = textDataHash["battle_help_ammo_count"].ToString();
        Localize.textBattleHelpBaseHpText = textDataHash["battle_help_base_hp"].ToString();
        Localize.textBattleHelpTntText = textDataHash["battle_help_tnt"].ToString();
        Localize.textBattleHelpAimingText = textDataHash["battle_help_aiming"].ToString();
        Localize.textBattleHelpPlayerBaseText = textDataHash["battle_help_player_base"].ToString();
        Localize.textBattleHelpEnemyBaseText = textDataHash["battle_help_enemy_base"].ToString();
        Localize.textBattleSNSNotice = textDataHash["battle_sns_notice"].ToString();
        Localize.textBattleFacebookPageLinkDescription = textDataHash["battle_facebook_page_link_description"].ToString();
        Localize.textBattleSNSVisit = textDataHash["battle_sns_visit"].ToString();
        Localize.textBattleSNSLater = textDataHash["battle_sns_later"].ToString();
        // The textTutorial fields are also filled from battle_help_ keys, so the link between a
        // tutorial field and its JSON key exists only in this mapping.
        Localize.textTutorialAimAndShotEnemyText = textDataHash["battle_help_aim_and_shot_enemy"].ToString();
        Localize.textTutorialReloadAndShotEnemyText = textDataHash["battle_help_reload_and_shot_enemy"].ToString();
        Localize.textTutorialTriggerTntText = textDataHash["battle_help_trigger_tnt"].ToString();
        Localize.textTutorialCallBlockBusterText = textDataHash["battle_help_call_block_buster"].ToString();
        Localize.textTutorialChangeNextWeaponText = textDataHash["battle_help_change_next_weapon"].ToString();
        Localize.textTutorialChangePreviousWeaponText = textDataHash["battle_help_change_previous_weapon"].ToString();
        Localize.textTutorialUsePauseText = textDataHash["battle_help_use_pause"].ToString();
        Localize.textTutorialGoodLuckText = textDataHash["battle_help_good_luck"].ToString();
        Localize.textEndingRewardNormalUnlocked = textDataHash["ending_reward_normal_unlocked"].ToString();
        Localize.textEndingRewardHardUnlocked = textDataHash["ending_reward_hard_unlocked"].ToString();
        Localize.textEndingRewardSurvivalUnlocked = textDataHash["ending_reward_survival_unlocked"].ToString();

        // Tips are an array of objects, each holding its string under tip. They are appended in
        // array order to Localize.textTipList, which is not cleared here, so any entries already
        // in the list stay ahead of these.
        ArrayList tipDataList = textDataHash["tips"] as ArrayList;
        for (int tipIdx = 0; tipIdx < tipDataList.Count; tipIdx++) {
            Hashtable tipDataHash = tipDataList[tipIdx] as Hashtable;
            Localize.textTipList.Add(tipDataHash["tip"].ToString());
        }

        // Same pattern as the tips, with each object's text under comment; the order in
        // unit_comments becomes the order in textUnitCommentList.
        ArrayList unitCommentDataList = textDataHash["unit_comments"] as ArrayList;
        for (int idx = 0; idx < unitCommentDataList.Count; idx++) {
            Hashtable commentDataHash = unitCommentDataList[idx] as Hashtable;
            Localize.textUnitCommentList.Add(commentDataHash["comment"].ToString());
        }

        // sns_comment is a nested object rather than flat keys, so its three strings are read from
        // this inner table.
        Hashtable snsDataHash = textDataHash["sns_comment"] as Hashtable;
        Localize.textSNSCommentSurvival = snsDataHash["survival"].ToString();
        Localize.textSNSCommentCampaign = snsDataHash["campaign"].ToString();
        Localize.textSNSCommentTwitterSharpTag = snsDataHash["twitter_sharp_tag"].ToString();

        // Stage order comes from a separate resource. Each entry in its chapters array becomes one
        // ChapterInfo appended to Global.chapterInfoList in file order; the list is not cleared
        // first.
        TextAsset allStageDataText = Resources.Load("GameInfos/stage_order") as TextAsset;
        Hashtable allStageDataHash = MiniJSON.JsonDecode(allStageDataText.text) as Hashtable;

        ArrayList chapterDataList = allStageDataHash["chapters"] as ArrayList;

        for (int chapterIdx = 0; chapterIdx < chapterDataList.Count; chapterIdx++) {
            // Each chapter entry is cast to Hashtable twice, once for its stages and once for its
            // title, so both reads need the entry to be a JSON object.
            ArrayList stageDataList = (chapterDataList[chapterIdx] as Hashtable)["stages"] as ArrayList;

            ChapterInfo chapterInfo = new ChapterInfo();
            chapterInfo.title = (chapterDataList[chapterIdx] as Hashtable)["title"].ToString();
            List<StageInfo> stageInfoList = new List<StageInfo>();

            // Stages keep their JSON order inside the chapter, and each stage's type decides which
            // further keys it must carry.
            for (int stageIdx = 0; stageIdx < stageDataList.Count; stageIdx++) {
                Hashtable stageDataHash = stageDataList[stageIdx] as Hashtable;
                StageInfo stageInfo = new StageInfo();

                // The type and difficulty strings are mapped to enums through Global's translate
                // helpers before the branch below compares stageType.
                stageInfo.stageType = Global.TranslateStageType(stageDataHash["stage_type"].ToString());
                stageInfo.stageDifficultyType = Global.TranslateStageDifficultyType(stageDataHash["stage_difficulty_type"].ToString());
                stageInfo.title = stageDataHash["title"].ToString();

                // Trap shooting stages carry only rounds; no defense line, barrel or wave data is
                // read for them.
                if (stageInfo.stageType == Global.StageTypes.TrapShooting) {
                    ArrayList roundInfoList = stageDataHash["rounds"] as ArrayList;

                    for (int roundIdx = 0; roundIdx < roundInfoList.Count; roundIdx++) {
                        TrapShootingRoundInfo roundInfo = new TrapShootingRoundInfo();

                        Hashtable roundInfoHash = roundInfoList[roundIdx] as Hashtable;

                        roundInfo.targetCountAtOnce = int.Parse(roundInfoHash["target_count_at_once"].ToString());
                        roundInfo.interval = float.Parse(roundInfoHash["interval"].ToString());
                        roundInfo.numberOfTimes = int.Parse(roundInfoHash["number_of_times"].ToString());

                        // A round shows targetCountAtOnce targets numberOfTimes times, so the
                        // product is the whole target pool. Example: 3 at once and 4 times gives
                        // 12; with total_bonus_target_count 2, the list becomes 2 Bonus entries
                        // followed by 10 Normal entries, 12 in all.
                        int totalTargetCount = roundInfo.targetCountAtOnce * roundInfo.numberOfTimes;
                        int bonusTargetCount = int.Parse(roundInfoHash["total_bonus_target_count"].ToString());

                        // Bonus entries go in first, then Normal entries fill the rest. If the
                        // bonus count exceeds the product, the second loop's bound is negative and
                        // it adds nothing, so the list holds only the bonus entries.
                        for (int idx = 0; idx < bonusTargetCount; idx++) {
                            roundInfo.nomineeTargetTypeList.Add(Global.FlyingTargetTypes.Bonus);
                        }

                        for (int idx = 0; idx < totalTargetCount - bonusTargetCount; idx++) {
                            roundInfo.nomineeTargetTypeList.Add(Global.FlyingTargetTypes.Normal);
                        }

                        // Rounds are appended in array order, so a round's index in
                        // trapShootingRoundInfoList matches its position in the JSON rounds array.
                        stageInfo.trapShootingRoundInfoList.Add(roundInfo);
                    }
                }
                else if (stageInfo.stageType == Global.StageTypes.ShootingRange) {
                    // Shooting range rounds keep the raw counts instead of building a target list;
                    // the total, bonus and danger counts and the interval are stored as read.
                    ArrayList roundInfoList = stageDataHash["rounds"] as ArrayList;

                    for (int roundIdx = 0; roundIdx < roundInfoList.Count; roundIdx++) {
                        ShootingRangeRoundInfo roundInfo = new ShootingRangeRoundInfo();

                        Hashtable roundInfoHash = roundInfoList[roundIdx] as Hashtable;

                        roundInfo.totalTargetCount = int.Parse(roundInfoHash["total_target_count"].ToString());
                        roundInfo.bonusTargetCount = int.Parse(roundInfoHash["total_bonus_target_count"].ToString());
                        roundInfo.dangerTargetCount = int.Parse(roundInfoHash["total_danger_target_count"].ToString());
                        roundInfo.interval = float.Parse(roundInfoHash["interval"].ToString());
                        stageInfo.shootingRangeRoundInfoList.Add(roundInfo);
                    }
                }
                else {
                    // Any stage type other than the two handled above is read as a wave stage, so
                    // such a stage must carry defense_line_step, barrel_count and enemy_counts.
                    stageInfo.defenseLineStep = float.Parse(stageDataHash["defense_line_step"].ToString());
                    stageInfo.barrelCount = int.Parse(stageDataHash["barrel_count"].ToString());

                    ArrayList enemyCountList = stageDataHash["enemy_counts"] as ArrayList;

                    // The foreach casts each element to Hashtable directly, unlike the as casts
                    // elsewhere, so a non-object element throws InvalidCastException instead of
                    // giving null. Each entry becomes one WaveInfo with a unit type, level and
                    // count, kept in file order.
                    foreach (Hashtable enemyCountHash in enemyCountList) {
                        WaveInfo waveInfo = new WaveInfo();

                        waveInfo.unitType = Global.TranslateUnitType(enemyCountHash["enemy_type"].ToString());
                        waveInfo.unitLevel = int.Parse(enemyCountHash["level"].ToString());
                        waveInfo.unitCount = int.Parse(enemyCountHash["count"].ToString());
                        stageInfo.waveInfoList.Add(waveInfo);
                    }
                }

                stageInfoList.Add(stageInfo);
            }

            // The stage list is attached only after every stage in the chapter is built, and the
            // chapter is then appended after the chapters read before it.
            chapterInfo.stageInfoList = stageInfoList;

            Global.chapterInfoList.Add(chapterInfo);
        }

        // game_info holds global tuning values. Each scalar goes through ToString and is parsed
        // again, so int fields need whole-number text, and float.Parse follows the current
        // culture's number format.
        TextAsset gameInfoText = Resources.Load("GameInfos/game_info") as TextAsset;
        Hashtable gameInfoHash = MiniJSON.JsonDecode(gameInfoText.text) as Hashtable;

        Global.facebookPageLinkInterval = int.Parse(gameInfoHash["facebook_page_link_interval"].ToString());
        Global.facebookPageLinkMaxCount = int.Parse(gameInfoHash["facebook_page_link_max_count"].ToString());

        // The four swipe rates are read only from the keys ending in _android; no other key set is
        // read for these fields.
        Global.swipeSpeedClassifyPixelDistance = float.Parse(gameInfoHash["swipe_speed_classify_pixel_distance"].ToString());
        Global.maxSlowSwipeRate = float.Parse(gameInfoHash["max_slow_swipe_rate_android"].ToString());
        Global.maxFastSwipeRate = float.Parse(gameInfoHash["max_fast_swipe_rate_android"].ToString());
        Global.minSlowSwipeRate = float.Parse(gameInfoHash["min_slow_swipe_rate_android"].ToString());
        Global.minFastSwipeRate = float.Parse(gameInfoHash["min_fast_swipe_rate_android"].ToString());

        Global.sniperSwipeReduceRate = float.Parse(gameInfoHash["sniper_swipe_reduce_rate"].ToString());

        // Index 0 and index 1 of each camera limit array hold the two battle types, read from the
        // battle_type_00 and battle_type_01 keys, so each array needs at least two slots.
        Global.battleCameraLeftLimitAngles[0] = float.Parse(gameInfoHash["battle_type_00_camera_left_limit_angle"].ToString());
        Global.battleCameraRightLimitAngles[0] = float.Parse(gameInfoHash["battle_type_00_camera_right_limit_angle"].ToString());
        Global.battleCameraUpLimitAngles[0] = float.Parse(gameInfoHash["battle_type_00_camera_up_limit_angle"].ToString());
        Global.battleCameraDownLimitAngles[0] = float.Parse(gameInfoHash["battle_type_00_camera_down_limit_angle"].ToString());

        Global.battleCameraLeftLimitAngles[1] = float.Parse(gameInfoHash["battle_type_01_camera_left_limit_angle"].ToString());
        Global.battleCameraRightLimitAngles[1] = float.Parse(gameInfoHash["battle_type_01_camera_right_limit_angle"].ToString());
        Global.battleCameraUpLimitAngles[1] = float.Parse(gameInfoHash["battle_type_01_camera_up_limit_angle"].ToString());
        Global.battleCameraDownLimitAngles[1] = float.Parse(gameInfoHash["battle_type_01_camera_down_limit_angle"].ToString());

        // Shooting range and trap shooting each have a single set of four camera limits rather
        // than a per-type array.
        Global.shootingRangeCameraLeftLimitAngle = float.Parse(gameInfoHash["shooting_range_camera_left_limit_angle"].ToString());
        Global.shootingRangeCameraRightLimitAngle = float.Parse(gameInfoHash["shooting_range_camera_right_limit_angle"].ToString());
        Global.shootingRangeCameraUpLimitAngle = float.Parse(gameInfoHash["shooting_range_camera_up_limit_angle"].ToString());
        Global.shootingRangeCameraDownLimitAngle = float.Parse(gameInfoHash["shooting_range_camera_down_limit_angle"].ToString());

        Global.trapShootingCameraLeftLimitAngle = float.Parse(gameInfoHash["trap_shooting_camera_left_limit_angle"].ToString());
        Global.trapShootingCameraRightLimitAngle = float.Parse(gameInfoHash["trap_shooting_camera_right_limit_angle"].ToString());
        Global.trapShootingCameraUpLimitAngle = float.Parse(gameInfoHash["trap_shooting_camera_up_limit_angle"].ToString());
        Global.trapShootingCameraDownLimitAngle = float.Parse(gameInfoHash["trap_shooting_camera_down_limit_angle"].ToString());

        Global.zoomOutSwipeRate = float.Parse(gameInfoHash["zoom_out_swipe_rate"].ToString());
        Global.zoomInSwipeRate = float.Parse(gameInfoHash["zoom_in_swipe_rate"].ToString());
        Global.sniperSwipeRate = float.Parse(gameInfoHash["sniper_swipe_rate"].ToString());

        Global.zoomOutJoyStickSpeed = float.Parse(gameInfoHash["zoom_out_joystick_speed"].ToString());
        Global.zoomInJoyStickSpeed = float.Parse(gameInfoHash["zoom_in_joystick_speed"].ToString());
        Global.verticalMoveRatePerHorizontal = float.Parse(gameInfoHash["vertical_move_rate_per_horizontal"].ToString());
        Global.quickMoveRate = float.Parse(gameInfoHash["quick_move_rate"].ToString());
        Global.sniperGunMainCameraFieldOfView = float.Parse(gameInfoHash["sniper_gun_main_camera_field_of_view"].ToString());

        // The zoom field-of-view arrays use the same 0 and 1 battle type indexing as the camera
        // limits above.
        Global.mainCameraBattleZoomInFieldOfViews[0] = float.Parse(gameInfoHash["main_camera_battle_type_00_zoom_in_field_of_view"].ToString());
        Global.mainCameraBattleZoomOutFieldOfViews[0] = float.Parse(gameInfoHash["main_camera_battle_type_00_zoom_out_field_of_view"].ToString());

        Global.mainCameraBattleZoomInFieldOfViews[1] = float.Parse(gameInfoHash["main_camera_battle_type_01_zoom_in_field_of_view"].ToString());
        Global.mainCameraBattleZoomOutFieldOfViews[1] = float.Parse(gameInfoHash["main_camera_battle_type_01_zoom_out_field_of_view"].ToString());

        Global.mainCameraShootingRangeZoomInFieldOfView = float.Parse(gameInfoHash["main_camera_shooting_range_zoom_in_field_of_view"].ToString());
        Global.mainCameraShootingRangeZoomOutFieldOfView = float.Parse(gameInfoHash["main_camera_shooting_range_zoom_out_field_of_view"].ToString());

        // Only small devices get this value; otherwise additionalFieldOfViewForDevice keeps
        // whatever it already held, because nothing else here writes it.
        if (Global.isSmallDevice) {
            Global.additionalFieldOfViewForDevice = float.Parse(gameInfoHash["additional_field_of_view_for_small_device_android"].ToString());
        }

        // Picks a fixed density per resolution type and stores it as a ratio through getPPIRate.
        // Res_480x320, Res_960x640 and any value without its own case share the default branch.
        // Example: Res_1024x768 passes 200, giving 200 / 325.92554, about 0.614.
        switch (Global.deviceResolutionType) {
            case Global.DeviceResolutionTypes.Res_480x320:
            case Global.DeviceResolutionTypes.Res_960x640:
            default:
                Global.ppiRate = this.getPPIRate(233.23808f); break;
            case Global.DeviceResolutionTypes.Res_960x540:
                Global.ppiRate = this.getPPIRate(213.45999f); break;
            case Global.DeviceResolutionTypes.Res_1024x600:
                Global.ppiRate = this.getPPIRate(132.4592f); break;
            case Global.DeviceResolutionTypes.Res_1024x768:
                Global.ppiRate = this.getPPIRate(200); break;
            case Global.DeviceResolutionTypes.Res_1280x720:
                Global.ppiRate = this.getPPIRate(191.22458f); break;
            case Global.DeviceResolutionTypes.Res_1280x752:
                Global.ppiRate = this.getPPIRate(91.866035f); break;
            case Global.DeviceResolutionTypes.Res_1280x800:
                Global.ppiRate = this.getPPIRate(177.99965f); break;
        }

        Global.waveAreaWidth = float.Parse(gameInfoHash["wave_area_width"].ToString());
        Global.maxAimPointDistance = float.Parse(gameInfoHash["max_aim_point_distance"].ToString());
        Global.sniperSlowTimeRate = float.Parse(gameInfoHash["sniper_slow_time_rate"].ToString());
        // Starting balances and reward amounts are read as whole numbers; int.Parse throws
        // FormatException on text such as 2.5.
        Global.initialCampaignGoldBarCount = int.Parse(gameInfoHash["initial_campaign_gold_bar_count"].ToString());
        Global.initialSurvivalMoney = int.Parse(gameInfoHash["initial_survival_money"].ToString());
        Global.initialSurvivalGoldBarCount = int.Parse(gameInfoHash["initial_survival_gold_bar_count"].ToString());
        Global.gameOverRewardMoney = int.Parse(gameInfoHash["game_over_reward_money"].ToString());
        Global.starShellCoolTime = float.Parse(gameInfoHash["star_shell_cool_time"].ToString());
        Global.criticalHitRewardMoney = int.Parse(gameInfoHash["critical_hit_reward_money"].ToString());
        Global.criticalHitRewardScore = int.Parse(gameInfoHash["critical_hit_reward_score"].ToString());
        Global.maxComboCountRewardMoneyPerOneCombo = int.Parse(gameInfoHash["max_combo_count_reward_money_per_one_combo"].ToString());
        Global.maxComboCountRewardScorePerOneCombo = int.Parse(gameInfoHash["max_combo_count_reward_score_per_one_combo"].ToString());

        Global.unitLevelCount = int.Parse(gameInfoHash["unit_level_count"].ToString());
        Global.unitAdditionalHpRatePerLevel = float.Parse(gameInfoHash["unit_additional_hp_rate_per_level"].ToString());
        Global.unitAdditionalRewardRatePerLevel = float.Parse(gameInfoHash["unit_additional_reward_rate_per_level"].ToString());
        Global.unitAdditionalSpeedRatePerLevel = float.Parse(gameInfoHash["unit_additional_speed_rate_per_level"].ToString());

        Global.DefenseLineStartPositionX = float.Parse(gameInfoHash["defense_line_start_position_x"].ToString());
        Global.DefenseLineInterval = float.Parse(gameInfoHash["defense_line_interval"].ToString());
        Global.coinAppearRatePerWave = float.Parse(gameInfoHash["coin_appear_rate_per_wave"].ToString());
        Global.firstDefenseLineSuccessReward = int.Parse(gameInfoHash["first_defense_line_success_reward"].ToString());
        Global.secondDefenseLineSuccessReward = int.Parse(gameInfoHash["second_defense_line_success_reward"].ToString());
        Global.baseRepairAmount = int.Parse(gameInfoHash["base_repair_amount"].ToString());
        Global.baseRepairPrice = int.Parse(gameInfoHash["base_repair_price"].ToString());

        // The loop bound is Global.maxBaseHps.Length, not the JSON list size. base_hp_upgrades
        // therefore needs at least that many entries, or the ArrayList indexer throws; extra
        // entries are ignored. baseHpUpgradePrices shares the index, so it must be at least as
        // long.
        ArrayList baseHpUpgradeDataList = gameInfoHash["base_hp_upgrades"] as ArrayList;

        for (int idx = 0; idx < Global.maxBaseHps.Length; idx++) {
            Hashtable baseHpUpgradeDataHash = baseHpUpgradeDataList[idx] as Hashtable;

            Global.maxBaseHps[idx] = int.Parse(baseHpUpgradeDataHash["hp"].ToString());
            Global.baseHpUpgradePrices[idx] = int.Parse(baseHpUpgradeDataHash["price"].ToString());
        }

        // Each weapon id is translated to a WeaponTypes value whose integer form indexes every
        // weapon array, so the order of weapons in the JSON does not matter; two entries with the
        // same id leave the later entry's values.
        ArrayList weaponDataList = gameInfoHash["weapons"] as ArrayList;

        for (int idx = 0; idx < weaponDataList.Count; idx++) {
            Hashtable weaponDataHash = weaponDataList[idx] as Hashtable;

            Global.WeaponTypes weaponType = Global.TranslateWeaponType(weaponDataHash["id"].ToString());
            Global.weaponAmmoPrices[(int)weaponType] = int.Parse(weaponDataHash["ammo_price"].ToString());
            Global.weaponAmmoUnitCounts[(int)weaponType] = int.Parse(weaponDataHash["ammo_unit_count"].ToString());

            ArrayList weaponLevelDataList = weaponDataHash["levels"] as ArrayList;

            // The stored level count equals the number of level entries and also bounds the loop
            // below. It must not exceed the second dimension of the [type, level] arrays, or the
            // writes throw IndexOutOfRangeException.
            Global.weaponLevelCounts[(int)weaponType] = weaponLevelDataList.Count;

            for (int level = 0; level < Global.weaponLevelCounts[(int)weaponType]; level++) {
                Hashtable weaponLevelDataHash = weaponLevelDataList[level] as Hashtable;

                // All these [type, level] tables share one index pair, so level 0 is the first
                // object in the weapon's levels array.
                Global.weaponNames[(int)weaponType, level] = weaponLevelDataHash["name"].ToString();
                Global.weaponDamages[(int)weaponType, level] = float.Parse(weaponLevelDataHash["damage"].ToString());
                Global.weaponShotIntervalTimes[(int)weaponType, level] = float.Parse(weaponLevelDataHash["shot_interval_time"].ToString());
                Global.weaponBunchIntervalTimes[(int)weaponType, level] = float.Parse(weaponLevelDataHash["bunch_interval_time"].ToString());
                Global.weaponReloadTimes[(int)weaponType, level] = float.Parse(weaponLevelDataHash["reload_time"].ToString());
                Global.weaponMaxBunchCounts[(int)weaponType, level] = int.Parse(weaponLevelDataHash["max_bunch_count"].ToString());
                Global.weaponPrices[(int)weaponType, level] = int.Parse(weaponLevelDataHash["price"].ToString());
                // The currency string goes through Global.TranslateCurrencyType, so each level can
                // be priced in its own currency type.
                Global.weaponBuyCurrencyTypes[(int)weaponType, level] = Global.TranslateCurrencyType(weaponLevelDataHash["buy_currency_type"].ToString());
                Global.weaponMaxAmmoCounts[(int)weaponType, level] = int.Parse(weaponLevelDataHash["max_ammo_count"].ToString());
                Global.weaponMaxAmmoCountInMagazines[(int)weaponType, level] = int.Parse(weaponLevelDataHash["max_ammo_count_in_magazine"].ToString());
                Global.weaponDamageRatings[(int)weaponType, level] = int.Parse(weaponLevelDataHash["damage_rating"].ToString());
                Global.weaponAccuracyRatings[(int)weaponType, level] = int.Parse(weaponLevelDataHash["accuracy_rating"].ToString());
                Global.weaponCapacityRatings[(int)weaponType, level] = int.Parse(weaponLevelDataHash["capacity_rating"].ToString());
                Global.weaponMinDiffuseRanges[(int)weaponType, level] = float.Parse(weaponLevelDataHash["min_diffuse_range"].ToString());
                Global.weaponMaxDiffuseRanges[(int)weaponType, level] = float.Parse(weaponLevelDataHash["max_diffuse_range"].ToString());
                Global.weaponDiffuseSpeeds[(int)weaponType, level] = float.Parse(weaponLevelDataHash["diffuse_speed"].ToString());
            }
        }

        // Warheads are keyed by name, while weapons, supports and traps are keyed by id.
        ArrayList warheadDataList = gameInfoHash["warheads"] as ArrayList;

        for (int idx = 0; idx < warheadDataList.Count; idx++) {
            Hashtable warheadDataHash = warheadDataList[idx] as Hashtable;

            Global.WarheadTypes warheadType = Global.TranslateWarheadType(warheadDataHash["name"].ToString());
            Global.warheadDamages[(int)warheadType] = float.Parse(warheadDataHash["warhead_damage"].ToString());
            Global.warheadMoveForces[(int)warheadType] = float.Parse(warheadDataHash["move_force"].ToString());
        }

        ArrayList supportDataList = gameInfoHash["supports"] as ArrayList;

        for (int idx = 0; idx < supportDataList.Count; idx++) {
            Hashtable supportDataHash = supportDataList[idx] as Hashtable;

            Global.SupportTypes supportType = Global.TranslateSupportType(supportDataHash["id"].ToString());
            // Display names are per language: KR reads name_kr, so every support entry needs a
            // name key for each language type that can be current.
            Global.supportNames[(int)supportType] = supportDataHash["name_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.supportMaxAmmoCounts[(int)supportType] = int.Parse(supportDataHash["max_ammo_count"].ToString());
            Global.supportAmmoPrices[(int)supportType] = int.Parse(supportDataHash["ammo_price"].ToString());
            Global.supportAmmoUnitCounts[(int)supportType] = int.Parse(supportDataHash["ammo_unit_count"].ToString());
            Global.supportCoolTimes[(int)supportType] = float.Parse(supportDataHash["cool_time"].ToString());

            // The number of support levels is not stored, unlike weapons; only each level's price
            // and damage rating are written, indexed by [type, level].
            ArrayList supportLevelDataList = supportDataHash["levels"] as ArrayList;

            for (int level = 0; level < supportLevelDataList.Count; level++) {
                Hashtable supportLevelDataHash = supportLevelDataList[level] as Hashtable;

                Global.supportUpgradePrices[(int)supportType, level] = int.Parse(supportLevelDataHash["price"].ToString());
                Global.supportDamageRatings[(int)supportType, level] = int.Parse(supportLevelDataHash["damage_rating"].ToString());
            }
        }

        // Each trap has one flat value set with no levels, and its name follows the same name_
        // plus lowercased language rule.
        ArrayList trapDataList = gameInfoHash["traps"] as ArrayList;

        for (int idx = 0; idx < trapDataList.Count; idx++) {
            Hashtable trapDataHash = trapDataList[idx] as Hashtable;

            Global.TrapTypes trapType = Global.TranslateTrapType(trapDataHash["id"].ToString());
            Global.trapNames[(int)trapType] = trapDataHash["name_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.trapMaxAmmoCounts[(int)trapType] = int.Parse(trapDataHash["max_ammo_count"].ToString());
            Global.trapMaxInstallCounts[(int)trapType] = int.Parse(trapDataHash["max_install_count"].ToString());
            Global.trapInitialCounts[(int)trapType] = int.Parse(trapDataHash["initial_count"].ToString());
            Global.trapAmmoPrices[(int)trapType] = int.Parse(trapDataHash["ammo_price"].ToString());
            Global.trapAmmoUnitCounts[(int)trapType] = int.Parse(trapDataHash["ammo_unit_count"].ToString());
            Global.trapDamages[(int)trapType] = float.Parse(trapDataHash["damage"].ToString());
            Global.trapDamageRatings[(int)trapType] = int.Parse(trapDataHash["damage_rating"].ToString());
        }

        // Assistance entries store a localized name and a price; maintain entries below store only
        // a localized name.
        ArrayList assistanceDataList = gameInfoHash["assistances"] as ArrayList;

        for (int idx = 0; idx < assistanceDataList.Count; idx++) {
            Hashtable assistanceDataHash = assistanceDataList[idx] as Hashtable;

            Global.AssistanceTypes assistanceType = Global.TranslateAssistanceType(assistanceDataHash["id"].ToString());
            Global.assistanceNames[(int)assistanceType] = assistanceDataHash["name_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.assistancePrices[(int)assistanceType] = int.Parse(assistanceDataHash["price"].ToString());
        }

        ArrayList maintainDataList = gameInfoHash["maintains"] as ArrayList;

        for (int idx = 0; idx < maintainDataList.Count; idx++) {
            Hashtable maintainDataHash = maintainDataList[idx] as Hashtable;

            Global.MaintainTypes maintainType = Global.TranslateMainTainType(maintainDataHash["id"].ToString());
            Global.maintainNames[(int)maintainType] = maintainDataHash["name_" + Global.currentLanguageType.ToString().ToLower()].ToString();
        }

        // Flying targets are keyed by name. Their move_force is parsed with int.Parse, while
        // warhead move forces above use float.Parse, so a fractional value in this list throws
        // FormatException.
        ArrayList targetDataList = gameInfoHash["flying_targets"] as ArrayList;

        for (int idx = 0; idx < targetDataList.Count; idx++) {
            Hashtable targetDataHash = targetDataList[idx] as Hashtable;

            Global.FlyingTargetTypes targetType = Global.TranslateFlyingTargetType(targetDataHash["name"].ToString());
            Global.flyingTargetRewardGoldBarCount[(int)targetType] = int.Parse(targetDataHash["reward_gold_bar_count"].ToString());
            Global.flyingTargetMoveForces[(int)targetType] = int.Parse(targetDataHash["move_force"].ToString());
        }

        // targetDataList is reused for the target_boards array once the flying targets are stored.
        targetDataList = gameInfoHash["target_boards"] as ArrayList;

        for (int idx = 0; idx < targetDataList.Count; idx++) {
            Hashtable targetDataHash = targetDataList[idx] as Hashtable;

            Global.TargetBoardTypes targetType = Global.TranslateTargetBoardType(targetDataHash["name"].ToString());
            Global.targetBoardRewardMoneys[(int)targetType] = int.Parse(targetDataHash["reward_money"].ToString());
        }

        Global.shotGunSlugCount = int.Parse(gameInfoHash["shot_gun_slug_count"].ToString());
        Global.barrelDamage = int.Parse(gameInfoHash["barrel_damage"].ToString());

        // Items are keyed by name and store only an effect amount per type.
        ArrayList itemDataList = gameInfoHash["items"] as ArrayList;

        for (int idx = 0; idx < itemDataList.Count; idx++) {
            Hashtable itemDataHash = itemDataList[idx] as Hashtable;
            Global.ItemTypes itemType = Global.TranslateItemType(itemDataHash["name"].ToString());
            Global.itemEffectAmounts[(int)itemType] = int.Parse(itemDataHash["effect_amount"].ToString());
        }

        // Spin items store an amount and a count per type, plus a name chosen by the current
        // language.
        ArrayList spinItemDataList = gameInfoHash["spin_items"] as ArrayList;

        for (int idx = 0; idx < spinItemDataList.Count; idx++) {
            Hashtable spinItemDataHash = spinItemDataList[idx] as Hashtable;
            Global.SpinItemTypes itemType = Global.TranslateSpinItemType(spinItemDataHash["id"].ToString());
            Global.spinItemNames[(int)itemType] = spinItemDataHash["name_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.spinItemAmounts[(int)itemType] = int.Parse(spinItemDataHash["amount"].ToString());
            Global.spinItemCounts[(int)itemType] = int.Parse(spinItemDataHash["count"].ToString());
        }

        // In-app items keep their billing id and price exactly as written; the price is stored as
        // display text and is not parsed.
        ArrayList inAppItemDataList = gameInfoHash["in_app_items"] as ArrayList;

        for (int idx = 0; idx < inAppItemDataList.Count; idx++) {
            Hashtable inAppItemDataHash = inAppItemDataList[idx] as Hashtable;
            Global.InAppItemTypes itemType = Global.TranslateInAppItemType(inAppItemDataHash["id"].ToString());
            Global.inAppItemNames[(int)itemType] = inAppItemDataHash["name"].ToString();
            Global.inAppItemAmounts[(int)itemType] = int.Parse(inAppItemDataHash["item_count"].ToString());
            Global.inAppItemDescription[(int)itemType] = inAppItemDataHash["description"].ToString();
            Global.inAppBillingItemIDs[(int)itemType] = inAppItemDataHash["billing_id"].ToString();
            Global.inAppBillingItemPrices[(int)itemType] = inAppItemDataHash["billing_price_text"].ToString();
        }

        // Unit stats come from their own resource and are indexed by the unit type translated from
        // each entry's name, the same translation that stage waves use for enemy_type, so both
        // files must spell unit names the same way.
        TextAsset allUnitDataText = Resources.Load("GameInfos/unit_info") as TextAsset;
        Hashtable allUnitDataHash = MiniJSON.JsonDecode(allUnitDataText.text) as Hashtable;
        ArrayList unitDataList = allUnitDataHash["units"] as ArrayList;

        for (int unitIdx = 0; unitIdx < unitDataList.Count; unitIdx++) {
            Hashtable unitDataHash = unitDataList[unitIdx] as Hashtable;

            Global.UnitTypes unitType = Global.TranslateUnitType(unitDataHash["name"].ToString());
            Global.unitHps[(int)unitType] = float.Parse(unitDataHash["hp"].ToString());
            Global.unitMarchSpeeds[(int)unitType] = float.Parse(unitDataHash["march_speed"].ToString());
            Global.unitRushSpeeds[(int)unitType] = float.Parse(unitDataHash["rush_speed"].ToString());
            // max_bullet_count is parsed and stored as a float.
            Global.unitMaxBulletCounts[(int)unitType] = float.Parse(unitDataHash["max_bullet_count"].ToString());
            Global.unitAttackPowers[(int)unitType] = float.Parse(unitDataHash["attack_power"].ToString());
            Global.unitAttackTimes[(int)unitType] = float.Parse(unitDataHash["attack_time"].ToString());
            Global.unitAttackReloadTimes[(int)unitType] = float.Parse(unitDataHash["attack_reload_time"].ToString());
            Global.unitHitTimes[(int)unitType] = float.Parse(unitDataHash["hit_time"].ToString());
            Global.unitMaxSummonChildCounts[(int)unitType] = int.Parse(unitDataHash["max_summon_child_count"].ToString());
            Global.unitTargetDistanceFromFrontLines[(int)unitType] = float.Parse(unitDataHash["target_distance_from_frontline"].ToString());
            Global.unitAdditionalTargetDistanceFromFrontLines[(int)unitType] = float.Parse(unitDataHash["additional_target_distance_from_frontline"].ToString());
            Global.unitKillRewardMoneys[(int)unitType] = int.Parse(unitDataHash["reward_money"].ToString());
            Global.unitKillRewardScores[(int)unitType] = int.Parse(unitDataHash["reward_score"].ToString());
            Global.unitMinFleshCounts[(int)unitType] = int.Parse(unitDataHash["min_flesh_count"].ToString());
            Global.unitMaxFleshCounts[(int)unitType] = int.Parse(unitDataHash["max_flesh_count"].ToString());
            Global.unitHpRatings[(int)unitType] = int.Parse(unitDataHash["hp_rating"].ToString());
            Global.unitAttackRatings[(int)unitType] = int.Parse(unitDataHash["attack_rating"].ToString());
            Global.unitSpeedRatings[(int)unitType] = int.Parse(unitDataHash["speed_rating"].ToString());
        }

        // Achievements come from a fifth resource and are indexed by the translated id, so their
        // JSON order does not matter.
        TextAsset allAchievementDataText = Resources.Load("GameInfos/achievements_info") as TextAsset;
        Hashtable allAchievementDataHash = MiniJSON.JsonDecode(allAchievementDataText.text) as Hashtable;
        ArrayList achievementDataList = allAchievementDataHash["achievements"] as ArrayList;

        for (int idx = 0; idx < achievementDataList.Count; idx++) {
            Hashtable achievementDataHash = achievementDataList[idx] as Hashtable;
            Global.AchievementTypes acheivementType = Global.TranslateAchievementType(achievementDataHash["id"].ToString());
            // Title and description keys take the lowercased language suffix, as the names above
            // do; KR reads title_kr and desc_kr.
            Global.achievementTitleList[(int)acheivementType] = achievementDataHash["title_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.achievementDescList[(int)acheivementType] = achievementDataHash["desc_" + Global.currentLanguageType.ToString().ToLower()].ToString();
            Global.achievementToDoAmountList[(int)acheivementType] = int.Parse(achievementDataHash["todo_amount"].ToString());
            Global.achievementRewardAmountList[(int)acheivementType] = int.Parse(achievementDataHash["reward_amount"].ToString());
        }

        // Loops over every index below AchievementTypes.Count, not over the JSON entries. Keys are
        // zero-padded to two digits, so index 3 reads is_achieved_03. Only a stored 1 counts as
        // achieved; a missing key returns GetInt's default of 0, which gives false.
        for (int idx = 0; idx < (int)Global.AchievementTypes.Count; idx++) {
            Global.isAchieved[idx] = PlayerPrefs.GetInt("is_achieved_" + string.Format("{0:D2}", idx)) == 1 ? true : false;
        }

        // Indices 0 and 1 read total_support_00_call_count and total_support_01_call_count; a
        // missing key reads as 0.
        for (int idx = 0; idx <= 1; idx++) {
            Global.totalSupportCallCounts[idx] = PlayerPrefs.GetInt("total_support_" + string.Format("{0:D2}", idx) + "_call_count", 0);
        }

        // Same two-slot pattern for trap kill totals, reading total_trap_00_kills_count and
        // total_trap_01_kills_count.
        for (int idx = 0; idx <= 1; idx++) {
            Global.totalTrapKillsCounts[idx] = PlayerPrefs.GetInt("total_trap_" + string.Format("{0:D2}", idx) + "_kills_count", 0);
        }

        // Lifetime counters default to 0 when no value has been saved yet.
        Global.totalKillsCount = PlayerPrefs.GetInt("total_kills_count", 0);
        Global.totalHeadShotCount = PlayerPrefs.GetInt("total_head_shot_count", 0);

        // The KR path keeps the rating sprite up for at least four seconds after startTime.
        // Example: if the fade-in and loading took 1.5 seconds, it waits 2.5 more; if they took 5
        // seconds, it skips the wait and moves straight to the swap.
        if (Global.currentLanguageType == Global.LanguageTypes.KR) {
            float passedTime = Time.time - startTime;

            if (passedTime < 4.0f) {
                yield return new WaitForSeconds(4.0f - passedTime);
            }

            // The rating sprite is hidden and the logo shown between a fade-out and a fade-in, so
            // the swap happens while the scene is faded out.
            yield return StartCoroutine(this.FadeOutScene());

            this.ratingBackground.Hide(true);
            this.logoBackground.Hide(false);

            yield return StartCoroutine(this.FadeInScene());
        }

        // Both language paths arrive here with the logo visible, and it stays for two seconds
        // before the final fade.
        yield return new WaitForSeconds(2.0f);

        yield return StartCoroutine(this.FadeOutScene());

        // Loads the title scene only after the final fade finishes; Application.LoadLevel replaces
        // the current scene with the one named.
        Application.LoadLevel("TitleScene");
    }

    /// <summary>
    /// Divides a device density by the fixed value held in retinaPPI to give a ratio: passing that
    /// same value gives exactly 1, and smaller values give ratios below 1.
    /// </summary>
    private float getPPIRate(float ppi) {
        float retinaPPI = 325.92554f;
        return ppi / retinaPPI;
    }

    /// <summary>
    /// Goes to TitleScene directly, with none of the waits or fades that end Start.
    /// </summary>
    public override void SuccessConnectARMService() {
        Application.LoadLevel("TitleScene");
    }
}
