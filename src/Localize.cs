/*
 * Holds user-facing text as public static string fields, so any code can read them through the
 * class name without an instance. This holds even though the class derives from MonoBehaviour. The
 * fields are neither readonly nor const, so assigning one at runtime changes that text for every
 * later reader. Fields are grouped by screen: alerts, title, save slots, store, battle, tutorial
 * and ending. Two lists for tips and unit comments follow; they start empty, so indexing them
 * before entries are added throws.
 */
using UnityEngine;
using System.Collections.Generic;
using com.talmemex.global;
using com.talmemex.type;

public class Localize : MonoBehaviour {

  // alert
  public static string textAlertOK                                  = "OK" ;
  /// <summary>
  /// Labels for alert buttons. Besides OK they supply YES/NO and UPGRADE/CANCEL wording.
  /// </summary>
  public static string textAlertNo                                  = "NO" ;
  public static string textAlertYes                                 = "YES" ;
  public static string textAlertUpgrade                             = "UPGRADE" ;
  public static string textAlertCancel                              = "CANCEL" ;


  // etc
  public static string textAchieved                                 = "ACHIEVED" ;


  // title
  public static string textTitleTouchToStart                        = "TOUCH TO START" ;
  public static string textTitleAskQuit                             = "EXIT GAME?" ;


  // slot
  public static string textSlotChapter                              = "CHAPTER" ;
  /// <summary>
  /// None of these strings hold format placeholders, so any numbers or slot state must be appended
  /// by the caller rather than formatted in.
  /// </summary>
  public static string textSlotDay                                  = "DAY" ;
  public static string textSlotTime                                 = "On-Line" ;
  /// <summary>
  /// Text for a slot that holds no saved data.
  /// </summary>
  public static string textSlotNewGame                              = "No data" ;
  public static string textSlotAskDelete                            = "Delete your current game slot?" ;
  public static string textSlotSurvivalDesc                         = "Stand against the ghoul hordes and make a last stand. How long you are able to survive against their assaults depends only on your skill" ;
  /// <summary>
  /// States the unlock condition for Survival Mode; the ending texts further down announce each
  /// unlock in turn.
  /// </summary>
  public static string textSlotSurvivalUnlock                       = "Complete Normal and Hard Mode to unlock Survival Mode" ;
  public static string textSlotRestore                              = "Restore completed" ;


  // store
  public static string textSlotProgress                            = "GOULD PROGRESS" ;
  /// <summary>
  /// The slot-named progress field just above sits in the store group. Callers reach it by name, so
  /// its position in the file has no effect.
  /// </summary>
  public static string textStoreDamage                             = "Damage" ;
  public static string textStoreAccuracy                           = "Accuracy" ;
  public static string textStoreCapacity                           = "Capacity" ;
  public static string textStoreEquippedWeapon                     = "Equip" ;
  public static string textStoreUnEquippedWeapon                   = "Unequip" ;
  /// <summary>
  /// Tab titles repeat across the weapon, ammo and upgrade tab sets. Each set has its own field, so
  /// one set can be relabelled without touching the others.
  /// </summary>
  public static string textStoreWeaponTabTitle                     = "Weapons" ;
  public static string textStoreSupportTabTitle                    = "Skills" ;
  public static string textStoreMaintainTabTitle                   = "Mainten" ;
  public static string textStoreGetExtraTabTitle                   = "Extra" ;
  public static string textStoreWeaponAmmoTabTitle                 = "Weapons" ;
  public static string textStoreSupportAmmoTabTitle                = "Skills" ;
  public static string textStoreTrapAmmoTabTitle                   = "Traps" ;
  public static string textStoreWeaponUpgradeTabTitle              = "Weapons" ;
  public static string textStoreSupportUpgradeTabTitle             = "Skills" ;
  public static string textStoreTrapUpgradeTabTitle                = "Traps" ;
  public static string textStoreBuy                                = "BUY" ;
  public static string textStoreMax                                = "MAX" ;
  public static string textStoreRepairComment                      = "Repair the damage of the inprovement" ;
  public static string textStoreUpgradeComment                     = "Wanna get a powerful weapon, this is the right choice!" ;
  public static string textStoreAutoReloadComment                  = "Never charge the weapon again!" ;
  public static string textStoreNightVisionGogglesComment          = "See the ghouls hiding in the darkness!" ;
  /// <summary>
  /// Waiting text for an in-app purchase while it loads.
  /// </summary>
  public static string textStoreInAppLoading                       = "Please wait...." ;
  /// <summary>
  /// Alert text for the rule that at least one weapon must stay equipped.
  /// </summary>
  public static string textStoreAtLeastOneWeaponEquipAlert         = "At least one weapon should be equiped" ;
  /// <summary>
  /// These three trap names carry the same text as the battle fields below. They are separate
  /// fields, so editing a store label leaves the battle label unchanged.
  /// </summary>
  public static string textStoreMine                               = "ant-tank mine!" ;
  public static string textStoreBarrel                             = "flammable barrel!" ;
  public static string textStoreTnt                                = "more than ever!" ;
  public static string textStoreGambleLosingTicketComment          = "Great! You won!" ;
  public static string textStoreGambleTryAgainComment              = "Too bad! but try agian!" ;
  public static string textStoreGambleEarnedComment                = "You've got more ammo!" ;


  // battle
  public static string textBattleInstallTrapComment                = "Click to fix a trap" ;
  public static string textBattleMine                              = "ant-tank mine!" ;
  public static string textBattleBarrel                            = "flammable barrel!" ;
  public static string textBattleTnt                               = "more than ever!" ;
  public static string textBattleTrapNoteComment                   = "press to install a trap" ;
  public static string textBattleMineNoteComment                   = "press to use an ant-tank mine" ;
  public static string textBattleBarrelNoteComment                 = "press to use a flammable barrel" ;
  public static string textBattleTntNoteComment                    = "press to activate a explosive device" ;
  /// <summary>
  /// These four messages cover the trap installation outcomes: reinforcement damage, no traps left,
  /// no more installs and all done.
  /// </summary>
  public static string textBattleTrapDamage                        = "Oh My God! Reinforcement..." ;
  public static string textBattleTrapNoAmmo                        = "But there is no trap left... Tsk" ;
  public static string textBattleTrapNoMoreInstall                 = "Dang.. well, now select next weapon" ;
  public static string textBattleTrapCompleted                     = "All trap installation done!" ;
  public static string textBattleNotAllowedIndoors                 = "Only available at the outside of the base" ;
  public static string textBattleReady                             = "READY" ;
  public static string textBattleGo                                = "GO!" ;
  public static string textBattleNoAmmo                            = "No ammo, select reload or other weapon" ;
  public static string textBattleReload                            = "Press reload button" ;
  public static string textBattleHeadShot                          = "Oh~ Headshot!!" ;
  public static string textBattleCombo                             = "Combo Kill!" ;
  public static string textBattleLandMineDetected                  = "Ant-tank mine detected!" ;
  public static string textBattleNoTnt                             = "TNT bomb is not a toy" ;
  /// <summary>
  /// Defense-line messages come as first and second pairs, one pair for a broken line and one for
  /// success.
  /// </summary>
  public static string textBattleFirstDefenseLineBroken            = "The 1st defense line was broken!" ;
  public static string textBattleSecondDefenseLineBroken           = "The 2nd defense line was broken!" ;
  public static string textBattleFirstDefenseLineSuccess           = "1st defense line was successful" ;
  public static string textBattleSecondDefenseLineSuccess          = "2nd defense line was successful" ;
  public static string textBattleDropCoin                          = "Ghouls may have coin" ;
  public static string textBattleEarnedCoin                        = "You've got a coin!" ;
  /// <summary>
  /// Menu labels are kept in capitals, matching the alert buttons.
  /// </summary>
  public static string textBattleResume                            = "RESUME" ;
  public static string textBattleRestart                           = "RESTART" ;
  public static string textBattleContinue                          = "CONTINUE" ;
  public static string textBattleTryAgain                          = "TRY AGAIN" ;
  public static string textBattleExit                              = "EXIT" ;
  /// <summary>
  /// Result screen row labels. The counts shown beside them are supplied by the caller, since these
  /// strings carry no numbers.
  /// </summary>
  public static string textBattleKills                             = "KILLS" ;
  public static string textBattleCriticalHits                      = "SHOOTING SKILLS" ;
  public static string textBattleMaxComboCount                     = "COMBO" ;
  public static string textBattleCoinCount                         = "COIN" ;
  public static string textBattleDefenseLineBonus                  = "DEF.LINE BONUS" ;
  public static string textBattleTotalReward                       = "TOTAL REWARD" ;
  /// <summary>
  /// Reward texts for gaining a single mine or a single TNT bomb.
  /// </summary>
  public static string textBattleGetMine                           = "Get 1 ant-tank mine" ;
  public static string textBattleGetTnt                            = "Get 1 TNT bomb" ;
  /// <summary>
  /// Chapter and Day here use title case, unlike the capitalised slot labels, so the battle screen
  /// and the slot screen read separate fields.
  /// </summary>
  public static string textBattleChapter                           = "Chapter" ;
  public static string textBattleDay                               = "Day" ;
  public static string textBattleNightBattle                       = "Night battle" ;
  public static string textBattleBonusStage                        = "Bonus stage" ;
  /// <summary>
  /// Help overlay texts, one per on-screen control or indicator.
  /// </summary>
  public static string textBattleHelpPauseText                     = "To pause press the PAUSE button" ;
  public static string textBattleHelpTriggerText                   = "The rapid fire! To fire press the FIRE button" ;
  public static string textBattleHelpReloadAmmoText                = "Out of bullets? Press the RELOAD button to charge the weapon" ;
  public static string textBattleHelpChangeWeaponText              = "Do you want to use another weapon? Press the WEAPON button to change the weapon" ;
  public static string textBattleHelpAirSupportText                = "When the spaces act as the buttons to activate some special functions" ;
  public static string textBattleHelpAmmoCountText                 = "Check the current available ammo count" ;
  public static string textBattleHelpBaseHpText                    = "Protect your base from the invaders while repair it" ;
  public static string textBattleHelpTntText                       = "Get a TNT bomb, an explosive device you'll earn by surviving" ;
  public static string textBattleHelpAimingText                    = "Take the aiming to get a max damage effect" ;
  public static string textBattleHelpPlayerBaseText                = "?" ;
  public static string textBattleHelpEnemyBaseText                 = "?" ;
  /// <summary>
  /// Prompt and description for an external fan page offer; the two fields after them are its
  /// answer buttons.
  /// </summary>
  public static string textBattleSNSNotice                         = "WOULD YOU LIKE TO VISI OUR OFFICIAL FACEBOOK FAN PAGE FOR FUTURE UPDATES AND GIVEAWAYS?" ;
  public static string textBattleFacebookPageLinkDescription       = "Visit the 'Angry Minions' Facebook Fan Page for courteous giveaways, notifications on updates and new releases, direct interaction with our team and more." ;
  /// <summary>
  /// Button labels answering the fan page prompt above.
  /// </summary>
  public static string textBattleSNSVisit                          = "Visit Now"   ;
  public static string textBattleSNSLater                          = "Later"       ;


  // tutorial
  public static string textTutorialAimAndShotEnemyText             = "Aim and shoot at one of the ghouls" ;
  public static string textTutorialReloadAndShotEnemyText          = "Press reload and shoot other ghouls" ;
  public static string textTutorialTriggerTntText                  = "Press the BOMB button to use the energy bomb" ;
  public static string textTutorialCallBlockBusterText             = "Press the SKILL button to call blockbuster air support" ;
  public static string textTutorialChangeNextWeaponText            = "Auto matically aims at a target" ;
  public static string textTutorialChangePreviousWeaponText        = "Press the BACK button to use another weapon" ;
  public static string textTutorialUsePauseText                    = "Press the pause button to stop the battle" ;
  public static string textTutorialGoodLuckText                    = "Good Luck!" ;
  /// <summary>
  /// Ending texts, one per unlock: Normal unlocks Hard, Hard unlocks Survival, and Survival points
  /// to the store.
  /// </summary>
  public static string textEndingRewardNormalUnlocked              = "Hard Mode the next difficulty mode is unlocked" ;
  public static string textEndingRewardHardUnlocked                = "Survival Mode the new challenging mode is unlocked" ;
  public static string textEndingRewardSurvivalUnlocked            = "Another surprise is waiting – check it in the store" ;
  /// <summary>
  /// Comment texts for sharing, one for survival and one for campaign.
  /// </summary>
  public static string textSNSCommentSurvival                      = "Brutal enemies are attacking us without mercy!" ;
  public static string textSNSCommentCampaign                      = "The light at the end of the tunnel!" ;
  /// <summary>
  /// Hashtag text kept apart from the two share comments above.
  /// </summary>
  public static string textSNSCommentTwitterSharpTag               = "#WeAreAngry #wlbd #AngryMinions" ;

  //Tip
   public static List<string> textTipList	= new List<string>() ;
  
  //Unit Commnet
   public static List<string> textUnitCommentList	= new List<string>() ;
}
